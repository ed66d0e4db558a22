using System;
using UnityEngine;

public class OggResource : Resource {
    protected Boolean threeD;
    protected Boolean stream;
    private AudioClip clip;

    /// <summary>
    /// url is relative to ResourceLoader's raw base path, and loading starts at once.
    /// </summary>
    public OggResource(string name, string url, Boolean threeD = false, Boolean stream = false) {
        this.threeD = threeD;
        this.stream = stream;
        this.name = name;
        this.url = ResourceLoader.getRawBasePath() + "/" + url;
        status = ResourceStatus.RS_INIT;
        this.load();
    }

    public override Boolean implement() {
        if (base.implement()) {
            // threeD chooses a 3D clip and stream a streamed one. Every waiting callback gets the
            // clip, and the list is then emptied so none runs twice.
            clip = www.GetAudioClip(threeD, stream);
            parse(clip);

            foreach (onLoaded cb in onLoadeds) {
                notifyLoaded(cb);
            }
            onLoadeds.Clear();
            return true;
        }
        return false;
    }

    public virtual void parse(AudioClip audio) {

    }

    public override void notifyLoaded(onLoaded cb) {
        cb(name, clip);
    }

    public override void clean() {
        www.Dispose();
    }
}
