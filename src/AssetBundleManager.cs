/*
 * Holds two coroutine helpers. The first downloads a zip with WWW while reporting progress, writes
 * it to the temporary cache, unpacks it into the persistent data path and deletes the zip. The
 * second reads a bundle file from disk, creates it from memory and passes it to a callback, giving
 * up after 1000 frames.
 */
using System.IO;
using System.Collections;
using UnityEngine;

public class AssetBundleManager {

    public delegate void ProgressUpdate(float progress, int downloadedSize, int totalSize);
	public static IEnumerator downloadAndUnzip (string url, ProgressUpdate listener = null)
    {

        WWW www = new WWW(url);
        while (false == www.isDone)
        {
            if (listener != null)
            {
                // Progress is scaled by 0.99 so it stays below 1 while unzipping is still to come,
                // and the final 1.0 report marks completion.
                listener(www.progress * 0.99f, www.bytesDownloaded, www.size);
            }
            yield return 0;
        }
        // A failed download is neither unpacked nor reported as done.
        if (www.error != null)
        {
            yield break;
        }

        // The sizes are read before Dispose so the final report can still pass them on.
        int downloaded = www.bytesDownloaded;
        int size = www.size;


        string path = Application.temporaryCachePath + "/update.zip";

        FileStream fs = File.Create(path);
        fs.Write(www.bytes, 0, www.bytes.Length);
        fs.Flush();
        fs.Close();

        www.Dispose();
        www = null;

        Debug.Log("unzip:" + Application.persistentDataPath);

        ZipUtil.Unzip(path, Application.persistentDataPath);
        File.Delete(path);

        if (listener != null)
        {
            listener(1.0f, downloaded, size);
        }
    }

	public delegate void LoadAssetBundleFromMemoryCallBack (AssetBundle bundle);

	public static IEnumerator loadAssetBundleFromMemory (string url, LoadAssetBundleFromMemoryCallBack callback)
	{
		byte[] bs = File.ReadAllBytes (url);
		AssetBundleCreateRequest request = AssetBundle.CreateFromMemory (bs);
		int count = 0;
		while (!request.isDone) {
			yield return null;
				
			// This counts yielded frames, and -1 marks a timeout so the callback is skipped and no
			// bundle is delivered.
			if (++count >= 1000) {
				count = -1;

				Debug.LogError ("Load AssetBundle Fail: " + url);
				break;
			}
		}
		if (count != -1) {
			callback (request.assetBundle);
		}
	}
}
