/*
 * Startup scene script that sets the frame rate, turns off multi-touch, hands in-app purchase IDs
 * to UnlockManager, and then moves on to the home page. The iOS IDs are assigned first and Init
 * runs with them. On Android those fields are then overwritten with Google Play or Amazon IDs,
 * depending on a code read from a Java class. After short waits it enters a module, applies saved
 * audio settings and loads the HomePage scene asynchronously.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LaunchPageManager : MonoBehaviour
{
    //ios iap id
    [Header("ios iap id")]
    public string ios_full_version = string.Empty;
    public string ios_all_content = string.Empty;
    public string ios_all_level = string.Empty;
    public string ios_no_ads = string.Empty;

    //google play iap id
    [Header("google play iap id")]
    public string gp_full_version = string.Empty;
    public string gp_all_content = string.Empty;
    public string gp_all_level = string.Empty;
    public string gp_no_ads = string.Empty;

    //amazon iap id
    [Header("amazon iap id")]
    public string amazon_full_version = string.Empty;
    public string amazon_all_content = string.Empty;
    public string amazon_all_level = string.Empty;
    public string amazon_no_ads = string.Empty;

    [Header("游戏帧数")]
    public int FrameRate = 30;

    [Header("Other")]
    [Range(0.1f, 1f)]
    public float bgVolume = 1f;

    void Awake()
    {
        // Clears depth and color buffers to black before the first frame renders.
        GL.Clear(true, true, Color.black);
    }

    IEnumerator Start()
    {
        Application.targetFrameRate = FrameRate;
        Input.multiTouchEnabled = false;
        // Assigned on every platform and before Init, so Init always runs with the iOS values.
        UnlockManager.full_version = ios_full_version.Trim();
        UnlockManager.all_content = ios_all_content.Trim();
        UnlockManager.all_level = ios_all_level.Trim();
        UnlockManager.no_ads = ios_no_ads.Trim();

        UnlockManager.instance.Init();

        // The Android overrides come after Init has already run.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass IapManager = AndroidHelper.getIapManagerAndroidObject();
            // Read from a static field of the Java IapManager class; 32 selects the Google Play
            // IDs, and any other value selects Amazon's.
            int platformCode = IapManager.GetStatic<int>("platformCode");
            //Google Play
            if (platformCode == 32)
            {
                UnlockManager.full_version = gp_full_version.Trim();
                UnlockManager.all_content = gp_all_content.Trim();
                UnlockManager.all_level = gp_all_level.Trim();
                UnlockManager.no_ads = gp_no_ads.Trim();
            }
            else //Amazon
            {
                UnlockManager.full_version = amazon_full_version.Trim();
                UnlockManager.all_content = amazon_all_content.Trim();
                UnlockManager.all_level = amazon_all_level.Trim();
                UnlockManager.no_ads = amazon_no_ads.Trim();
            }
        }

        yield return new WaitForSeconds(0.12f);
        ModuleManager.Instance.EnterModule("comb1.0_studio");
        // PlayerPrefs "audio" defaults to 1, so with no saved value audio plays at full volume,
        // and 0 mutes everything through AudioListener.volume.
        AudioListener.volume = PlayerPrefs.GetInt("audio", 1);
        AudioManager.Instance.bgMusicVolume = bgVolume;
        if(!UnlockManager.instance.GetUnlockAllContent())
        {
        }
        yield return new WaitForSeconds(4f);
        
        //加载场景
            AsyncOperation m_ao = SceneManager.LoadSceneAsync("HomePage", LoadSceneMode.Single);
            // Yields once per frame until the asynchronous load reports done.
            while (!m_ao.isDone)
            {
                yield return 1;
            }
    }
}
