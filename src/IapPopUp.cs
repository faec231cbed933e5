/*
 * Runs a purchase shop popup that comes in three layouts: the full shop, a level-only panel and a
 * decoration-only panel. The layout is chosen by shopType, and the popup can also unlock an item
 * by rewarded video. On start it subscribes to PluginManager's purchase and restore events, then
 * greys out buttons for items already owned. Button handlers either start a store purchase or, in
 * the editor, unlock at once. Results come back asynchronously through OnPurchaseSuccess or
 * OnRestoreQuerySuccess, which funnel into the Unlock methods. Those methods persist the unlock,
 * broadcast Messenger events, refresh the buttons and close non-shop layouts. All subscriptions
 * are removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class IapPopUp : BasePopUp
{
    /// <summary>
    /// Set in Awake, so it always points at the most recently awakened popup, even when several
    /// exist.
    /// </summary>
    public static IapPopUp Instance;

    public enum IapShopType
    {
        All,
        Full_Level,
        Full_Decora,
    }

    public IapShopType shopType;
    public Button btnFullVersion;
    public Button btnAllLevel;
    public Button btnAllContent;
    public Button btnNoAds;
    public Button btnRestore;
    public Button btnVideo;
    public Image bg;
    public Image centerImg;
    public Image topImg;
    public Image miniMainShop;
    public Image miniLvAndDecoa;
    public Image miniPartTitle;
    public GameObject levelRoot;
    public GameObject DecoraRoot;

    /// <summary>
    /// Id of the item the rewarded-video button unlocks. While it is null or empty, OnClickVideo
    /// does nothing.
    /// </summary>
    private string m_videoId;
    private string m_Alert = "The rewarding ads is not avaliable,please check your network settings & try again later.";
    /// <summary>
    /// Invoked once, after the popup has closed following a video unlock, and then cleared.
    /// </summary>
    private System.Action callBack;
    void Awake()
    {
        Instance = this;
    }


    protected override void OnStart()
    {
        base.OnStart();
        // Listeners are attached before InitBtns so that purchase results arriving after the popup
        // opens are handled.
        AddIapListener();
        InitBtns();
    }

    /// <summary>
    /// Greys out and disables owned items, and is re-run after every unlock. Owning the full
    /// version counts as owning everything, so in the All layout it disables all four purchase
    /// buttons. Disabling the Button component stops clicks while the graphic stays visible.
    /// </summary>
    private void InitBtns()
    {
        bool unlockedFullVersion = UnlockManager.instance.GetUnlockFullVersion();
        if (unlockedFullVersion)
        {
            btnFullVersion.enabled = false;
            btnFullVersion.GetComponent<Image>().color = Color.gray;
            // Stops any tween running on the full-version button, so an owned item no longer
            // animates.
            btnFullVersion.transform.DOKill();
        }
        // Only the All layout has the separate item buttons. The other two layouts just switch
        // which content root is visible.
        if (shopType == IapShopType.All)
        {
            bool unlockAllLevel = UnlockManager.instance.GetUnlockAllLevel();
            if (unlockedFullVersion || unlockAllLevel)
            {
                btnAllLevel.enabled = false;
                btnAllLevel.GetComponent<Image>().color = Color.gray;
            }

            bool unlockallContent = UnlockManager.instance.GetUnlockAllContent();
            if (unlockedFullVersion || unlockallContent)
            {
                btnAllContent.enabled = false;
                btnAllContent.GetComponent<Image>().color = Color.gray;
            }

            bool removeAd = PluginManager.Instance.IsAdRemovedByIAP;
            if (unlockedFullVersion || removeAd)
            {
                btnNoAds.enabled = false;
                btnNoAds.GetComponent<Image>().color = Color.gray;
            }
        }
        else if (shopType == IapShopType.Full_Decora)
        {
            DecoraRoot.SetActive(true);
            levelRoot.SetActive(false);
        }
        else if (shopType == IapShopType.Full_Level)
        {
            DecoraRoot.SetActive(false);
            levelRoot.SetActive(true);
        }
    }

    public void OnClickGetFullVersion()
    {
        // this.enabled is the popup component, not the button. The guard blocks clicks while the
        // popup is disabled.
        if (this.enabled)
        {
            // In the editor no store is available, so the unlock is applied directly and no
            // purchase is made.
            if (Application.isEditor)
            {
                UnlockedFullVersion();
                return;
            }
            if (!UnlockManager.instance.GetUnlockFullVersion())
            {
                if (PluginManager.netAvailable)
                {
                    // The result is not returned here. Success arrives later through
                    // OnPurchaseSuccess, which applies the unlock.
                    PluginManager.Instance.iapPlugin.PurchaseById(UnlockManager.full_version, SkuType.iap);
                }
                else
                {
                    PluginManager.Instance.internalSDk.popAlertDialog("Network is NOT available.");
                }
            }


            else
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            }
        }
    }

    public void OnClickGetAllContent()
    {
        if (this.enabled)
        {
            if (Application.isEditor)
            {
                UnlockAllContent();
                return;
            }
            // The full-version check comes first so its message takes precedence over the
            // single-item one.
            if (UnlockManager.instance.GetUnlockFullVersion())
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            }

            else if (UnlockManager.instance.GetUnlockAllContent())
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
            }
            else
            {
                if (PluginManager.netAvailable)
                {
                    PluginManager.Instance.iapPlugin.PurchaseById(UnlockManager.all_content, SkuType.iap);
                }
                else
                {
                    PluginManager.Instance.internalSDk.popAlertDialog("Network is NOT available.");
                }
            }
        }
    }

    public void OnClickGetAllLevel()
    {
        if (this.enabled)
        {
            if (Application.isEditor)
            {
                UnlockAllLevel();
                return;
            }
            if (UnlockManager.instance.GetUnlockFullVersion())
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            }

            else if (UnlockManager.instance.GetUnlockAllLevel())
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
            }
            else
            {
                if (PluginManager.netAvailable)
                {
                    PluginManager.Instance.iapPlugin.PurchaseById(UnlockManager.all_level, SkuType.iap);
                }
                else
                {
                    PluginManager.Instance.internalSDk.popAlertDialog("Network is NOT available.");
                }
            }
        }
    }

    public void OnClickGetNoAds()
    {
        if (this.enabled)
        {
            if (Application.isEditor)
            {
                UnlockNoAds();
                return;
            }
            // Ad removal is read from PluginManager's flag rather than from UnlockManager,
            // matching how UnlockNoAds stores it.
            if (UnlockManager.instance.GetUnlockFullVersion())
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            }
            else if (PluginManager.Instance.IsAdRemovedByIAP)
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
            }
            else
            {

                if (PluginManager.netAvailable)
                {
                    PluginManager.Instance.iapPlugin.PurchaseById(UnlockManager.no_ads, SkuType.iap);
                }
                else
                {
                    PluginManager.Instance.internalSDk.popAlertDialog("Network is NOT available.");
                }

            }
        }
    }

    /// <summary>
    /// Restore is skipped when the full version is owned, since nothing more can be unlocked.
    /// Restored ids come back through OnRestoreQuerySuccess.
    /// </summary>
    public void OnClickRestore()
    {
        if (this.enabled)
        {
            if (UnlockManager.instance.GetUnlockFullVersion())
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            }
            else
            {
                if (PluginManager.netAvailable)
                {
                    PluginManager.Instance.iapPlugin.RestoreAllPurchases();
                }
                else
                {
                    PluginManager.Instance.internalSDk.popAlertDialog("Network is NOT available.");
                }
            }
        }
    }
    /// <summary>
    /// Called by the creator right after instantiation, before the player can press the video
    /// button.
    /// </summary>
    public void SetVideoUnlockCallback(string id, System.Action callBack)
    {
        this.callBack = callBack;
        m_videoId = id;
    }
    public void OnClickVideo()
    {
        if (this.enabled)
        {
            if (string.IsNullOrEmpty(m_videoId))
            {
                return;
            }
            if (Application.isEditor)
            {
                OnUnlocked();
                return;
            }
            if (PluginManager.netAvailable)
            {
                // Listeners are attached only when an ad was actually shown. Removing before
                // adding keeps repeated clicks from subscribing the same handler twice, which
                // would unlock twice.
                if (PluginManager.Instance.ShowRewardAdOrShowCrossIfRewardNotReady())
                {
                    PluginManager.Instance.OnAdsRewardHandler -= OnAdsRewardHandler;
                    PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemovedHandler;
                    PluginManager.Instance.OnAdsRewardHandler += OnAdsRewardHandler;
                    PluginManager.Instance.OnAdsRemoveHandler += OnAdsRemovedHandler;
                }
            }
            else
            {
                PluginManager.Instance.internalSDk.popAlertDialog(m_Alert);
            }
        }
    }

    /// <summary>
    /// The arguments are not read: any reward callback drops both video listeners and unlocks.
    /// </summary>
    private void OnAdsRewardHandler(string itemName, int amount, bool isSkipped)
    {
        RemoveAllVideoListeners();
        OnUnlocked();
    }
    /// <summary>
    /// Rewarded-video removal ends the wait without unlocking, so a later reward is no longer
    /// handled by this popup.
    /// </summary>
    private void OnAdsRemovedHandler(AdType adType)
    {
        if (adType == AdType.RewardedVideo)
        {
            RemoveAllVideoListeners();
        }
    }
    private void RemoveAllVideoListeners()
    {
        PluginManager.Instance.OnAdsRewardHandler -= OnAdsRewardHandler;
        PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemovedHandler;
    }
    /// <summary>
    /// The callback is deferred to the close event, so the popup is destroyed before the caller
    /// reacts. Nulling callBack keeps it from firing twice if the close event is raised again.
    /// </summary>
    private void OnUnlocked()
    {
        onCloseEvent.AddListener(() =>
        {
            Destroy(gameObject);
            if (callBack != null)
            {
                callBack();
            }
            callBack = null;
        });
        Close();

    }

    /// <summary>
    /// Closes this popup, then destroys it and opens the full "IapPopUp" shop prefab in its place
    /// once the close completes.
    /// </summary>
    public void OnClickStore()
    {
        if (this.enabled)
        {
            onCloseEvent.AddListener(() =>
            {
                Destroy(gameObject);
                Show<IapPopUp>("IapPopUp");
            });
            Close();
        }
    }

    /// <summary>
    /// PluginManager outlives this popup, so each += here must be matched by the -= in
    /// RemoveIapListener called from OnDestroy.
    /// </summary>
    private void AddIapListener()
    {

        PluginManager.Instance.OnPurchaseSuccessEvent += OnPurchaseSuccess;
        PluginManager.Instance.OnPurchaseFailedEvent += OnPurchaseFailed;
        PluginManager.Instance.OnRestoreFailedEvent += OnRestoreFailed;
        PluginManager.Instance.OnRestoreQuerySuccessEvent += OnRestoreQuerySuccess;
        PluginManager.Instance.OnPurchaseCancelledEvent += OnPurchaseCancelled;
        PluginManager.Instance.OnStartIapEvent += OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent += OnProductRequestEnd;
        PluginManager.Instance.OnProductsNotReadyEvent += OnProductsNotReady;



    }

    private void RemoveIapListener()
    {
        PluginManager.Instance.OnPurchaseSuccessEvent -= OnPurchaseSuccess;
        PluginManager.Instance.OnPurchaseFailedEvent -= OnPurchaseFailed;
        PluginManager.Instance.OnRestoreFailedEvent -= OnRestoreFailed;
        PluginManager.Instance.OnRestoreQuerySuccessEvent -= OnRestoreQuerySuccess;
        PluginManager.Instance.OnPurchaseCancelledEvent -= OnPurchaseCancelled;
        PluginManager.Instance.OnStartIapEvent -= OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent -= OnProductRequestEnd;
        PluginManager.Instance.OnProductsNotReadyEvent -= OnProductsNotReady;



    }

    /// <summary>
    /// Matches the purchased id against the four known products. Any other id is ignored.
    /// </summary>
    private void OnPurchaseSuccess(string iapId)
    {
        if (iapId.Equals(UnlockManager.full_version))
        {
            UnlockedFullVersion();
        }
        else if (iapId.Equals(UnlockManager.all_content))
        {
            UnlockAllContent();
        }
        else if (iapId.Equals(UnlockManager.all_level))
        {
            UnlockAllLevel();

        }
        else if (iapId.Equals(UnlockManager.no_ads))
        {
            UnlockNoAds();

        }
    }

    private void OnPurchaseFailed(string iapId)
    {
    }

    private void OnPurchaseCancelled(string iapId)
    {
    }

    private void OnRestoreFailed(string iapId)
    {
    }

    /// <summary>
    /// Handles each restored id in turn. The full version covers everything, so the loop stops
    /// after applying it. For example, for [all_level, full_version], the levels are unlocked
    /// first, then the full version, and the loop ends. For [full_version, no_ads], no_ads is never
    /// reached individually, though the full version already sets ads removed.
    /// </summary>
    private void OnRestoreQuerySuccess(string[] iapIds)
    {
        if (iapIds != null && iapIds.Length > 0)
        {
            for (int i = 0; i < iapIds.Length; i++)
            {
                string iapId = iapIds[i];

                if (iapId.Equals(UnlockManager.full_version))
                {
                    UnlockedFullVersion();
                    break;
                }

                if (iapId.Equals(UnlockManager.all_content))
                {
                    UnlockAllContent();
                }
                else if (iapId.Equals(UnlockManager.all_level))
                {
                    UnlockAllLevel();

                }
                else if (iapId.Equals(UnlockManager.no_ads))
                {
                    UnlockNoAds();

                }
            }
        }
    }


    /// <summary>
    /// Blocks input while a store request is in progress.
    /// </summary>
    private void OnProductRequestBegin()
    {
        BlockLayer.Show();
    }

    private void OnProductRequestEnd()
    {
        // The block is removed after a 0.5 second delay rather than at once.
        BlockLayer.Remove(0.5f);
    }

    private void OnProductsNotReady()
    {
    }

    /// <summary>
    /// The save and the broadcasts run only on the first unlock, so a duplicate purchase or restore
    /// does not re-dispatch events. The full version also sets the ads-removed flag and notifies
    /// both content and level listeners.
    /// </summary>
    private void UnlockedFullVersion()
    {
        if (!UnlockManager.instance.GetUnlockFullVersion())
        {
            UnlockManager.instance.SaveUnlockFullVersion();

            PluginManager.Instance.IsAdRemovedByIAP = true;
            // notify content , level , ad
            Messenger.DispatchEvent("event_unlock_content");
            Messenger.DispatchEvent("event_unlock_level");
        }


		// Buttons are refreshed even when nothing changed. A level or decoration popup closes
		// itself once the purchase is applied, while the full shop stays open.
		InitBtns();
		if (shopType != IapShopType.All)
		{
			Close();
		}
    }

    /// <summary>
    /// Same pattern as UnlockedFullVersion, but it saves and announces only the content unlock.
    /// </summary>
    private void UnlockAllContent()
    {
        if (!UnlockManager.instance.GetUnlockAllContent())
        {
            UnlockManager.instance.SaveUnlockAllContent();

            // notify content unlocked
            Messenger.DispatchEvent("event_unlock_content");

        }


		InitBtns();
		if (shopType != IapShopType.All)
		{
			Close();
		}
    }

    /// <summary>
    /// Saves and announces only the level unlock. ScenLockedController listens for this event to
    /// remove its lock.
    /// </summary>
    private void UnlockAllLevel()
    {
        if (!UnlockManager.instance.GetUnlockAllLevel())
        {
            UnlockManager.instance.SaveUnlockAllLevel();

            // notify level unlocked
            Messenger.DispatchEvent("event_unlock_level");

        }


        InitBtns();
		if (shopType != IapShopType.All)
		{
			Close();
		}
    }

    /// <summary>
    /// Ad removal is kept only in PluginManager's flag, and the popup is not closed whatever its
    /// layout.
    /// </summary>
    private void UnlockNoAds()
    {
        PluginManager.Instance.IsAdRemovedByIAP = true;
        InitBtns();
    }

    /// <summary>
    /// Unsubscribes from every PluginManager event so a destroyed popup is not called back.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        RemoveIapListener();
        RemoveAllVideoListeners();
    }
}
