/*
 * Downloads an asset bundle through Unity's cache, or from a server URL that an environment
 * variable can override, showing progress on a slider. It then reads the bundle's "text"
 * TextAsset, drops its first byte, and builds a second bundle in memory from the rest. Once that
 * is done it loads the "Load" scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResourceLoader : MonoBehaviour
{
    public UISlider slider;
            
    string PathURL
    {
        get
        {
            //服务器url
            return System.Environment.GetEnvironmentVariable("GAME_RESOURCE_URL") ?? "http://203.0.113.10:8008/download/";
        }
    }

    IEnumerator Start()
    {
        // Version 0 is passed, so a copy already cached for this URL at version 0 is reused.
        WWW download = WWW.LoadFromCacheOrDownload(PathURL + "text.assetbundle", 0);
        while (!download.isDone) {
            // 自定义进度条显示
            slider.value = download.progress;
            // 不用这个协程的话进度条走完了才显示
            yield return new WaitForEndOfFrame();
        }
        slider.value = 1f;
        yield return download;

        // On error the coroutine ends after logging, and the "Load" scene is never reached.
        if (download.error != null)
        {
            Debug.Log(download.error);
            yield break;
        }

        byte[] data = (download.assetBundle.Load("text",typeof(TextAsset)) as TextAsset).bytes;

        AssetBundleCreateRequest acr = AssetBundle.CreateFromMemory(Decryption(data));
        yield return acr;

        Application.LoadLevel("Load");
    }

    private byte[] Decryption(byte[] data)
    {
        Debug.Log("Length = " + data.Length);
        // The output is one byte shorter, e.g. 10 bytes in gives 9 out; an empty input makes the
        // size negative and throws.
        byte[] newData = new byte[data.Length - 1];
        System.Buffer.BlockCopy(data, 1, newData, 0, newData.Length);
        return newData;
    }
}
