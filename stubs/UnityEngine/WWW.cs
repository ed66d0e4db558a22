// Stand-in for Unity 4's WWW (UnityEngine): reads file:// urls for real, at once; any other url, or a file that
// can't be read, gives an error and no bytes (there is no network here).
using System;
using System.IO;

namespace UnityEngine {
	public class WWW : IDisposable {
		readonly string url, path;
		byte[] data;
		readonly string err;
		AssetBundle bundle;
		bool bundleRead;

		public WWW(string url) {
			this.url = url;
			if (url != null && url.StartsWith("file://")) {
				path = url.Substring("file://".Length);
				try { data = File.ReadAllBytes(path); }
				catch (Exception) { err = "Couldn't open file " + path; }
			} else {
				err = "Couldn't resolve host: " + url;
			}
		}

		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public string error { get { return err; } }
		public byte[] bytes { get { return data; } }
		public int bytesDownloaded { get { return data == null ? 0 : data.Length; } }
		public int size { get { return bytesDownloaded; } }

		// The bytes read as a view file; the same bundle on every read; null when they are none.
		public AssetBundle assetBundle {
			get {
				if (!bundleRead) {
					bundleRead = true;
					if (data != null) bundle = AssetBundle.fromBytes(data, url);
				}
				return bundle;
			}
		}

		// A blank texture named after the file.
		public Texture2D texture {
			get { return data == null ? null : new Texture2D { objName = Path.GetFileNameWithoutExtension(path) }; }
		}

		// A silent clip named after the file.
		public AudioClip GetAudioClip(bool threeD, bool stream) {
			return data == null ? null : new AudioClip { objName = Path.GetFileNameWithoutExtension(path) };
		}

		public void Dispose() {
			data = null;
			bundle = null;
			bundleRead = true;
		}
	}
}
