/*
 * Queues asset bundle loads and runs them one at a time in a coroutine on a game object that
 * survives scene loads. load appends a request and starts action only when the queue had been
 * empty. action keeps taking the head item, loads each bundle listed in its resource entry's
 * require (and their own requirements) before the main bundle, hands the main asset to the item's
 * callback, and then removes the head. Requests whose url is a shader name that Shader.Find
 * resolves, or that have no resource entry, are dropped without a callback.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class AssetBundleLoaderItem {
    ///请求名称
    public string name;
    ///请求地址
    public string url;
    ///内存回调
    public onLoaded cb;
    ///加载完成后自动清理主内存
    public bool auto_clean;
}

public class AssetBundleLoader : MonoBehaviour {
    /// <summary>
    /// Pending requests in arrival order. Index 0 is the one action is working on, and it is
    /// removed only after its load finishes, so a nonzero Count means a coroutine is already
    /// running.
    /// </summary>
    public List<AssetBundleLoaderItem> items = new List<AssetBundleLoaderItem>();

    void Start() {
        // Keeps the loader alive across scene changes, so a running queue and the per-frame
        // loadAll call survive.
        DontDestroyOnLoad(gameObject);
    }

    // Update is called once per frame
    void Update() {
        // The same object also drives the shared ResourceLoader once per frame.
        ResourceLoader.getInstance().loadAll();
    }

    public static bool IsShader(string name) {
        return Shader.Find(name) != null;
    }

    IEnumerator action() {
        while (items.Count > 0) {
            // The head stays in the list while it loads, so load sees Count above 1 and does not
            // start a second coroutine.
            AssetBundleLoaderItem item = items[0];
            string name = item.name;
            string url = item.url;
            onLoaded cb = item.cb;
            ObjResource ui_www = null;
            Schemas.resourceVersionFilter main_res = ResourceConfig.findResource(url);

            if (IsShader(url)) {
                items.RemoveAt(0);
                continue;
            }
            // A url with no resource entry is dropped too, so the rest of the queue still loads.
            if (main_res == null) {
                items.RemoveAt(0);
                continue;
            }

            string relativeAssetBundles = main_res.require;
            Debug.Log("WANT LOAD:" + url + ",NEED:" + relativeAssetBundles);
            string[] relative_paths = null;
            if (!string.IsNullOrEmpty(relativeAssetBundles)) {
                // require is a semicolon-separated list: "a;b" gives two dependency bundles,
                // loaded in that order, each awaited before the next starts.
                relative_paths = relativeAssetBundles.Split(';');
                for (int i = 0; i < relative_paths.Length; i++) {
                    Schemas.resourceVersionFilter required_res = ResourceConfig.findResource(relative_paths[i]);
                    Boolean isMat = false;
                    Material mat = null;
                    string shaderName = string.Empty;
                    if (required_res != null && !string.IsNullOrEmpty(required_res.require)) {
                        // A dependency whose url contains "_mat" is treated as a material. Its own
                        // require entries are shader names rather than bundles, so only the last
                        // name is kept and set on the material once it has downloaded.
                        if (required_res.url.Contains("_mat")) {
                            isMat = true;
                        }
                        string[] relative_sub_paths = required_res.require.Split(';');
                        for (int j = 0; j < relative_sub_paths.Length; j++) {
                            if (isMat) {
                                shaderName = relative_sub_paths[j];
                            } else {
                                ObjResource relative_sub_www = ResourceHelper.LoadObj(relative_sub_paths[j], relative_sub_paths[j]);
                                // Each yield waits for that download to finish, and LoadAll runs
                                // only when a bundle came back.
                                yield return relative_sub_www.www;
                                if (relative_sub_www.www.assetBundle != null) relative_sub_www.www.assetBundle.LoadAll();
                            }
                        }
                    }
                    ObjResource relative_www = ResourceHelper.LoadObj(relative_paths[i], relative_paths[i]);
                    yield return relative_www.www;
                    if (relative_www.www.assetBundle != null) relative_www.www.assetBundle.LoadAll();
                    if (isMat) {
                        mat = relative_www.obj as Material;
                        if (mat != null) {
                            // Shader.Find resolves the shader by name among those already loaded.
                            mat.shader = Shader.Find(shaderName);
                        }
                    }
                }
            }

            // The main bundle loads last, after all its dependencies, and only then does the
            // callback get its main asset; a failed download calls no callback.
            ui_www = ResourceHelper.LoadObj(name, url);
            yield return ui_www.www;
            if (ui_www.www.assetBundle != null) ui_www.www.assetBundle.LoadAll();
            if (cb != null && ui_www.obj != null) {
                cb(name, ui_www.obj);
            }
            if (!string.IsNullOrEmpty(relativeAssetBundles)) {
                for (int i = 0; i < relative_paths.Length; i++) {
                    Schemas.resourceVersionFilter required_res = ResourceConfig.findResource(relative_paths[i]);
                    if (required_res != null && !string.IsNullOrEmpty(required_res.require)) {
                        string[] relative_sub_paths = required_res.require.Split(';');
                        for (int j = 0; j < relative_sub_paths.Length; j++) {
                        }
                    }
                }

            }

            items.RemoveAt(0);
        }
    }

    public void load(string name, string url, onLoaded cb, Boolean auto_clean = false) {
        AssetBundleLoaderItem item = new AssetBundleLoaderItem();
        item.name = name;
        item.url = url;
        item.cb = cb;
        item.auto_clean = auto_clean;
        items.Add(item);
        if (items.Count == 1) {
            StartCoroutine(action());
        }

    }

    public static AssetBundleLoader prepare() {
        GameObject bundleLoader = GameObject.Find("AssetBundleLoader");
        if (bundleLoader == null) {
            bundleLoader = new GameObject("AssetBundleLoader");
            bundleLoader.AddComponent<AssetBundleLoader>();
        }
        return bundleLoader.GetComponent<AssetBundleLoader>();
    }
}
