/*
 * Registers a LaunchPage builder that creates a LaunchPageManager, fills in its per-store product
 * ids and background volume, and makes sure the shared character prefabs exist.
 */
using StandIn;
using UnityEngine;

/// <summary>The launch page: the store ids, the start of the game's services and the two characters.</summary>
public static class LaunchPageScene
{
    public static void Register()
    {
        Host.RegisterScene("LaunchPage", Build);
    }

    static void Build()
    {
        var m = Kit.Add<LaunchPageManager>("LaunchPageManager");
        // The first set of ids keeps its leading and trailing spaces exactly as written.
        m.ios_full_version = " com.dordania.fullversion ";
        m.ios_all_content = " com.dordania.allcontent ";
        m.ios_all_level = " com.dordania.alllevel ";
        m.ios_no_ads = " com.dordania.noads ";
        m.gp_full_version = "dordania_fullversion";
        m.gp_all_content = "dordania_allcontent";
        m.gp_all_level = "dordania_alllevel";
        m.gp_no_ads = "dordania_noads";
        m.amazon_full_version = "dordania.amazon.fullversion";
        m.amazon_all_content = "dordania.amazon.allcontent";
        m.amazon_all_level = "dordania.amazon.alllevel";
        m.amazon_no_ads = "dordania.amazon.noads";
        m.bgVolume = 0.6f;
        Prefabs.EnsureCharacters();
    }
}
