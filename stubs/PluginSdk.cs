// Stands in for the ads, billing and share SDK (PluginManager, ModuleManager, SkuType, AdType): answers unpaid, offline-safe, logged.
using System;
using UnityEngine;
using StandIn;

public enum SkuType
{
    iap,
    subs,
}

public enum AdType
{
    Banner,
    Interstitial,
    RewardedVideo,
}

// The ads side: which ad module (page) the game is in.
public class ModuleManager
{
    private static ModuleManager s_instance;

    public static ModuleManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new ModuleManager();
            }
            return s_instance;
        }
    }

    public void EnterModule(string moduleName)
    {
        Host.Write("ad module: " + moduleName);
    }

    public void EnterModule(string moduleName, bool showAds)
    {
        Host.Write("ad module: " + moduleName + " (ads " + (showAds ? "on" : "off") + ")");
    }

    internal static void StandInReset()
    {
        s_instance = null;
    }
}

// Native dialogs and store rating.
public class InternalSdk
{
    public void popAlertDialog(string message)
    {
        Host.Write("alert: " + message);
    }

    public void rateUs()
    {
        Host.Write("rate us");
    }
}

// Billing: nothing is ever paid unless a test says so (PluginManager.StandInSimulatePurchase).
public class IapPlugin
{
    private readonly PluginManager m_manager;

    internal IapPlugin(PluginManager manager)
    {
        m_manager = manager;
    }

    public void PurchaseById(string sku, SkuType type)
    {
        Host.Write("purchase: " + sku);
        m_manager.RaisePurchaseFailed(sku);
    }

    public void RestoreAllPurchases()
    {
        Host.Write("restore purchases");
        m_manager.RaiseRestoreQuerySuccess(new string[0]);
    }
}

// Sharing and saving to the photo album: always reported as done.
public class SharePlugin
{
    private readonly PluginManager m_manager;

    internal SharePlugin(PluginManager manager)
    {
        m_manager = manager;
    }

    public void ShareToFacebook(string text, string imagePath)
    {
        Share("facebook", imagePath);
    }

    public void ShareToTwitter(string text, string imagePath)
    {
        Share("twitter", imagePath);
    }

    public void ShareToEmail(string subject, string body, string imagePath)
    {
        Share("email", imagePath);
    }

    public void SaveImage(string name, byte[] bytes, int length)
    {
        Host.Write("save image: " + name + " (" + length + " bytes)");
        m_manager.RaiseImageSaveSuccessed();
    }

    private void Share(string where, string imagePath)
    {
        Host.Write("share: " + where + ": " + imagePath);
        m_manager.RaiseShareDidSuccessed();
    }
}

public class PluginManager
{
    private const string k_AdRemovedKey = "StandIn_AdRemovedByIAP";

    // Stand-in setting: whether the device is online. Default: online unless STANDIN_OFFLINE is set.
    public static bool StandInNetworkAvailable = DefaultNetworkAvailable();

    // Stand-in setting: whether a rewarded video is ready to show. Default: none is.
    public static bool StandInRewardedVideoReady;

    private static PluginManager s_instance;

    public static PluginManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new PluginManager();
            }
            return s_instance;
        }
    }

    public static bool netAvailable
    {
        get { return StandInNetworkAvailable; }
    }

    public readonly InternalSdk internalSDk = new InternalSdk();
    public readonly IapPlugin iapPlugin;
    public readonly SharePlugin sharePlugin;

    // Some events are never raised here: the stand-in has no cancelled purchase, store outage or refused share.
#pragma warning disable CS0067
    public event Action<string> OnPurchaseSuccessEvent;
    public event Action<string> OnPurchaseFailedEvent;
    public event Action<string> OnPurchaseCancelledEvent;
    public event Action<string> OnRestoreFailedEvent;
    public event Action<string[]> OnRestoreQuerySuccessEvent;
    public event Action OnStartIapEvent;
    public event Action OnEndIapEvent;
    public event Action OnProductsNotReadyEvent;

    // (itemName, amount, isSkipped)
    public event Action<string, int, bool> OnAdsRewardHandler;
    public event Action<AdType> OnAdsRemoveHandler;

    public event Action OnShareDidSuccessed;
    public event Action OnShareDidFailed;
    public event Action OnImageSaveSuccessed;
    public event Action OnImageSaveFailed;
#pragma warning restore CS0067

    // Assigned, not subscribed: the answer to the next RequestPermission.
    public Action<bool> OnPermissionAction;

    private PluginManager()
    {
        iapPlugin = new IapPlugin(this);
        sharePlugin = new SharePlugin(this);
    }

    public bool IsAdRemovedByIAP
    {
        get { return PlayerPrefs.GetInt(k_AdRemovedKey, 0) == 1; }
        set
        {
            PlayerPrefs.SetInt(k_AdRemovedKey, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    // Returns whether a rewarded video was shown; without one the SDK shows its cross-promotion.
    public bool ShowRewardAdOrShowCrossIfRewardNotReady()
    {
        if (StandInRewardedVideoReady)
        {
            Host.Write("ad: rewarded video");
            return true;
        }
        Host.Write("ad: cross promotion (no rewarded video ready)");
        return false;
    }

    // The permission to write to the photo album is always granted.
    public void RequestPermission()
    {
        Host.Write("permission: photo album");
        if (OnPermissionAction != null)
        {
            OnPermissionAction(true);
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    // --- Test side: only a test's own call simulates what a paying or watching player would cause. ---

    public void StandInSimulatePurchase(string sku)
    {
        if (OnPurchaseSuccessEvent != null)
        {
            OnPurchaseSuccessEvent(sku);
        }
    }

    public void StandInSimulateRestore(params string[] skus)
    {
        RaiseRestoreQuerySuccess(skus);
    }

    // A rewarded video watched to the end, then closed.
    public void StandInSimulateRewardedVideo()
    {
        if (OnAdsRewardHandler != null)
        {
            OnAdsRewardHandler("reward", 1, false);
        }
        if (OnAdsRemoveHandler != null)
        {
            OnAdsRemoveHandler(AdType.RewardedVideo);
        }
    }

    // Drops the instance with all its listeners and restores the settings' defaults.
    internal static void StandInReset()
    {
        s_instance = null;
        StandInNetworkAvailable = DefaultNetworkAvailable();
        StandInRewardedVideoReady = false;
    }

    internal void RaisePurchaseFailed(string sku)
    {
        if (OnPurchaseFailedEvent != null)
        {
            OnPurchaseFailedEvent(sku);
        }
    }

    internal void RaiseRestoreQuerySuccess(string[] skus)
    {
        if (OnRestoreQuerySuccessEvent != null)
        {
            OnRestoreQuerySuccessEvent(skus);
        }
    }

    internal void RaiseShareDidSuccessed()
    {
        if (OnShareDidSuccessed != null)
        {
            OnShareDidSuccessed();
        }
    }

    internal void RaiseImageSaveSuccessed()
    {
        if (OnImageSaveSuccessed != null)
        {
            OnImageSaveSuccessed();
        }
    }

    private static bool DefaultNetworkAvailable()
    {
        return Environment.GetEnvironmentVariable("STANDIN_OFFLINE") == null;
    }
}
