/*
 * Starts loading one asset bundle over WWW as soon as it is constructed. Once the download
 * succeeds, it takes the bundle's main asset as obj, passes the bundle to the parse hook and gives
 * obj to each waiting callback. The callback list is cleared even when the download failed. clean
 * unloads the bundle without destroying objects already loaded from it, then disposes the request.
 */
using System;
using UnityEngine;

/**
 * 资源对象(基本结构) load之后需要将得到的资源不清理unity的主内存
 */
public class ObjResource : Resource {
    protected int version;
    public Boolean needUnload;
    public UnityEngine.Object obj;
    public ObjResource(string name, string url, int version = 1, Boolean needUnload = true) :
        base(name, url) {
        this.needUnload = needUnload;
        this.load();
    }

    protected override WWW getWWW() {
        return new WWW(url);
    }

    public override Boolean implement() {
        if (base.implement()) {
            if (this.www.error == null) {
                Debug.Log("LOAD:" + url);
                obj = www.assetBundle.mainAsset;
                parse(this.www.assetBundle);
                foreach (onLoaded cb in onLoadeds) {
                    notifyLoaded(cb);
                }
            }
            onLoadeds.Clear();
            return true;
        }
        return false;
    }
    public virtual void parse(AssetBundle assetBundle) {

    }

    public override void notifyLoaded(onLoaded cb) {
        cb(name, obj);
    }

    public override void clean() {
        if (www != null) {
            if (www.assetBundle != null) {
                Debug.Log("UNLOAD:" + url);
                www.assetBundle.Unload(false);
            }
            www.Dispose();
            www = null;
        }
    }

}
