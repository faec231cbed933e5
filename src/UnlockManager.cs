/*
 * Keeps unlock and progress state in PlayerPrefs behind a lazily created singleton. The purchase
 * flags override per-item checks: full_version makes every unlock check true, while all_content
 * and all_level each unlock their own category. Per-item unlocks are stored either as a flag of 1
 * (map scenes, level plays) or as a save time in minutes for video-locked items, which stay open
 * for 24 hours after that time. Each write is followed by PlayerPrefs.Save.
 */
using System;
using UnityEngine;

public class UnlockManager
{
    private static UnlockManager m_instance;
    /// <summary>
    /// It is static, so it lives alongside the singleton; Init loads it and SaveCurrentlv writes it
    /// back.
    /// </summary>
    public static int currentLv = 1;

    public const string Level1 = "Level1";
    public const string Level2 = "Level2";
    public const string Level3 = "Level3";
    public const string Level4 = "Level4";
    public const string Level5 = "Level5";
    public const string Level6 = "Level6";

    /// <summary>
    /// The instance is created on first access, and nothing else assigns m_instance.
    /// </summary>
    public static UnlockManager instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new UnlockManager();
            }
            return m_instance;
        }
    }

    public static string full_version = "full_version";
    public static string all_content = "all_content";
    public static string all_level = "all_level";
    public static string no_ads = "no_ads";
    public bool IsLastLevel = false;                // 是否是最后一关

    public void Init()
    {
        // A fresh install reads 1 because the key is missing.
        currentLv = PlayerPrefs.GetInt("CurrentLv", 1);
    }

    public void SaveCurrentlv()
    {
        PlayerPrefs.SetInt("CurrentLv", currentLv);
        PlayerPrefs.Save();
    }

    public int GetUnlockMapLevel()
    {
        return PlayerPrefs.GetInt("UnlockMapLevel", 1);
    }

    public void SetMapLevel(int value)
    {
        var v = GetUnlockMapLevel();
        // The stored level only ever rises: with 5 saved, SetMapLevel(3) writes nothing.
        if (v < value)
        {
            PlayerPrefs.SetInt("UnlockMapLevel", value);
            PlayerPrefs.Save();
        }
    }

    public void ResetMapLevel()
    {
        PlayerPrefs.SetInt("UnlockMapLevel", 1);
        PlayerPrefs.SetInt("CurrentLv", 1);
        PlayerPrefs.Save();
        currentLv = 1;

        // Only progress keys are cleared; purchase flags, rate_us, lv_complete_count and timed
        // unlocks remain.
        PlayerPrefs.DeleteKey(Level1);
        PlayerPrefs.DeleteKey(Level2);
        PlayerPrefs.DeleteKey(Level3);
        PlayerPrefs.DeleteKey(Level4);
        PlayerPrefs.DeleteKey(Level5);
        PlayerPrefs.DeleteKey(Level6);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 获取是否解锁全部
    /// </summary>
    /// <returns></returns>
    public bool GetUnlockFullVersion()
    {
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }
        // Owning both category flags plus ad removal counts as the full version even without the
        // full_version key.
        if (PlayerPrefs.GetInt(all_content, 0) == 1 &&
            PlayerPrefs.GetInt(all_level, 0) == 1 &&
            PluginManager.Instance.IsAdRemovedByIAP)
        {
            return true;
        }
        return false;
    }

    public void SaveUnlockFullVersion()
    {
        PlayerPrefs.SetInt(full_version, 1);
        PlayerPrefs.Save();
    }

    public bool GetUnlockAllContent()
    {
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }
        if (PlayerPrefs.GetInt(all_content, 0) == 1)
        {
            return true;
        }
        return false;
    }

    public void SaveUnlockAllContent()
    {
        PlayerPrefs.SetInt(all_content, 1);
        PlayerPrefs.Save();
    }

    public bool GetUnlockAllLevel()
    {
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }
        if (PlayerPrefs.GetInt(all_level, 0) == 1)
        {
            return true;
        }
        return false;
    }

    public void SaveUnlockAllLevel()
    {
        PlayerPrefs.SetInt(all_level, 1);
        PlayerPrefs.Save();
    }

    public bool GetMapSceneUnlockStatus(string id)
    {
        if (GetUnlockFullVersion())
        {
            return true;
        }
        if (GetUnlockAllLevel())
        {
            return true;
        }
        // SaveMapSceneUnlocked stores 1, so any positive value counts as unlocked.
        return PlayerPrefs.GetInt(id, 0) > 0;
    }

    public void SaveMapSceneUnlocked(string id)
    {
        PlayerPrefs.SetInt(id, 1);
        PlayerPrefs.Save();
    }

    public bool GetFoodContentUnlockStatus(string content)
    {
        //全部解锁
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }
        if (PlayerPrefs.GetInt(all_level, 0) == 1)
        {
            return true;
        }

        if (!string.IsNullOrEmpty(content))
        {
            // Ticks count 100-nanosecond units, so multiplying by 0.0000001 gives seconds and
            // dividing by 60 gives minutes, stored as an int.
            var now = (int)((DateTime.Now.Ticks * 0.0000001f) / 60f);
            // A missing key defaults to 2880 minutes (48 hours) ago, which fails the 24 × 60 =
            // 1440-minute window. For example, a save 100 minutes ago gives 100 < 1440 and is
            // unlocked, while a save 1500 minutes ago is locked.
            var last = PlayerPrefs.GetInt(content, now - 2880);
            if (now - last < 24 * 60)
            {
                return true;
            }
        }
        return false;
    }

    public void SaveFoodContentUnlock(string content)
    {
        if (!string.IsNullOrEmpty(content))
        {
            var now = (int)((DateTime.Now.Ticks * 0.0000001f) / 60f);
            PlayerPrefs.SetInt(content, now);
            PlayerPrefs.Save();
        }
    }

    public bool GetSideIconUnlockStatus(ToolIconButton icon)
    {
        //全部解锁
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }


        // Category flags apply only to icons of the matching shop type: all_content opens
        // Full_Decora icons and all_level opens Full_Level icons.
        if (icon.iapShopType == IapPopUp.IapShopType.Full_Decora && PlayerPrefs.GetInt(all_content, 0) == 1)
        {
            return true;
        }

        if (icon.iapShopType == IapPopUp.IapShopType.Full_Level && PlayerPrefs.GetInt(all_level, 0) == 1)
        {
            return true;
        }

        //个性化图标
        if (icon.lockType == ToolIconButton.LockType.Video && !string.IsNullOrEmpty(icon.id))
        {
            // Only video-locked icons with an id use the 24-hour window written by
            // SaveSideIconUnlock.
            var now = (int)((DateTime.Now.Ticks * 0.0000001f) / 60f);
            var last = PlayerPrefs.GetInt(icon.id, now - 2880);
            if (now - last < 24 * 60)
            {
                return true;
            }
        }
        return false;
    }

    public void SaveLevelPlay(string lv)
    {
        PlayerPrefs.SetInt(lv, 1);
        PlayerPrefs.Save();
    }

    public int GetLevelPlay(string lv)
    {
        return PlayerPrefs.GetInt(lv, 0);
    }

    public void SaveSideIconUnlock(ToolIconButton icon)
    {
        if (!string.IsNullOrEmpty(icon.id))
        {
            var now = (int)((DateTime.Now.Ticks * 0.0000001f) / 60f);
            PlayerPrefs.SetInt(icon.id, now);
            PlayerPrefs.Save();
        }
    }

    public void SaveById(string id)
    {
        if (!string.IsNullOrEmpty(id))
        {
            // This writes the same minute timestamp as the other timed saves, so an id saved here
            // also passes the 24-hour checks.
            var now = (int)((DateTime.Now.Ticks * 0.0000001f) / 60f);
            PlayerPrefs.SetInt(id, now);
            PlayerPrefs.Save();
        }
    }

    public bool GetToolUnlockStatus(BaseTool icon)
    {
        //全部解锁
        if (PlayerPrefs.GetInt(full_version, 0) == 1)
        {
            return true;
        }

        //level全部解锁
        if (PlayerPrefs.GetInt(all_level, 0) == 1 && icon.iapShopType == IapPopUp.IapShopType.Full_Level)
        {
            return true;
        }

        // Tools check all_level only for Full_Level tools; all_content is not consulted here.
        if (icon.lockType == BaseTool.LockType.Video && !string.IsNullOrEmpty(icon.id))
        {
            var now = (int)((DateTime.Now.Ticks * 0.0000001f) / 60f);
            var last = PlayerPrefs.GetInt(icon.id, now - 2880);
            if (now - last < 24 * 60)
            {
                return true;
            }
        }
        return false;
    }

    public void SaveToolUnlock(BaseTool icon)
    {
        if (!string.IsNullOrEmpty(icon.id))
        {
            var now = (int)((DateTime.Now.Ticks * 0.0000001f) / 60f);
            PlayerPrefs.SetInt(icon.id, now);
            PlayerPrefs.Save();
        }
    }

    public void SaveRateused()
    {
        PlayerPrefs.SetInt("rate_us", 1);
        PlayerPrefs.Save();
    }

    public bool GetRateused()
    {
        return PlayerPrefs.GetInt("rate_us", 0) == 1;
    }

    public void SaveLvCompleteCount()
    {
        // Reads the stored count and adds one, so the first call stores 1.
        PlayerPrefs.SetInt("lv_complete_count", GetLvCompleteCount() + 1);
        PlayerPrefs.Save();
    }

    public void ResetLvCompleteCount()
    {
        PlayerPrefs.SetInt("lv_complete_count", 0);
        PlayerPrefs.Save();
    }

    public int GetLvCompleteCount()
    {
        return PlayerPrefs.GetInt("lv_complete_count", 0);
    }
}
