/*
 * Loads the scene named by the static TargetSence asynchronously, holding back activation. A
 * counter then moves toward the real load percentage by at most one step per frame. Update turns
 * that counter into sprite fades and five stages of indicator objects, and the scene activates
 * only after the counter reaches 100.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneLoading : MonoBehaviour
{
    public static string TargetSence = "Menu";
    public UISprite alphaSprite;
    public UISprite loadingtext;
    public GameObject[] progress1;
    public GameObject[] progress2;

    private AsyncOperation async;
    private int nowProgress = 0;
    // Use this for initialization
    void Start()
    {
        StartCoroutine(LoadScene());
    }

    IEnumerator LoadScene()
    {
        int toProgress = 0;
        nowProgress = 0;

        async = Application.LoadLevelAsync(TargetSence);
        async.allowSceneActivation = false;
        // With activation held back, Unity's load progress stops at 0.9, so this loop ends there.
        while (async.progress < 0.9f)
        {
            toProgress = (int)(async.progress * 100);
            // A progress of 0.45 gives a target of 45, so the counter needs up to 45 frames to
            // catch up.
            while (nowProgress < toProgress)
            {
                ++nowProgress;
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForEndOfFrame();
        }

        toProgress = 100;
        while (nowProgress < toProgress)
        {
            ++nowProgress;
            yield return new WaitForEndOfFrame();
        }
        // Activation waits until the counter shows 100, so every indicator stage has been shown.
        async.allowSceneActivation = true;
        yield return async;
    }

    // Update is called once per frame
    void Update()
    {
        // async stays null until LoadScene starts, so nothing updates before then.
        if (null != async)
        {
            // The background reaches full alpha at 0.7; at 0.35 it is 0.5.
            float data = nowProgress / 100f;
            //Blend
            alphaSprite.alpha = Mathf.Clamp01(data / 0.7f);

            //update text
            if (data <= 0.5f)
            {
                loadingtext.alpha = Mathf.Clamp01(data / 0.5f);
            }
            else
            {
                // Past 0.5 the text alpha drops to 0.2 and climbs back, e.g. 0.75 gives 0.2 + 0.5
                // × 0.8 = 0.6.
                loadingtext.alpha = 0.2f + Mathf.Clamp01((data - 0.5f) / 0.5f) * 0.8f;
            }

            if (data >= 0.2f)
            {
                // Both arrays need at least five elements, and objects are only ever switched on
                // here.
                progress1[0].SetActive(true);
                progress2[0].SetActive(true);
            }

            if (data >= 0.4f)
            {
                progress1[1].SetActive(true);
                progress2[1].SetActive(true);
            }

            if (data >= 0.6f)
            {
                progress1[2].SetActive(true);
                progress2[2].SetActive(true);
            }

            if (data >= 0.8f)
            {
                progress1[3].SetActive(true);
                progress2[3].SetActive(true);
            }

            if (data >= 0.95f)
            {
                progress1[4].SetActive(true);
                progress2[4].SetActive(true);
            }

        }
    }
}
