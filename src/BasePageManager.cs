using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every page. On Start: Init, then PreLoadComplete;
/// then the loading screen, if one is up, is taken down and OnLoadingRemoved runs once it is gone (at once when there is none).
/// Subclasses declare their own Awake, so nothing here relies on one.
/// </summary>
public class BasePageManager : MonoBehaviour
{
    public enum AssetType
    {
        Texture2D,
        Sprite,
        Sprites
    }

    // An asset with no folder set is read from streaming assets.
    public enum AssetPath
    {
        StreamingAssets,
        Resources
    }

    public enum AssetWarpMode
    {
        Clamp,
        Repeat
    }

    [Serializable]
    public class Asset
    {
        public string path;
        public AssetType type;
        public AssetPath folder;
        public bool readable;
        public AssetWarpMode warpMode;
        public Vector2 pivot;
        public SpriteMeshType meshType;
    }

    // Values handed from one page to the next, e.g. sharedData["UnlockedMap"] = 2.
    public static Dictionary<string, object> sharedData = new Dictionary<string, object>();

    protected virtual void Start()
    {
        Init();
        PreLoadComplete();
        if (Loading.current != null)
        {
            Loading.current.Remove(OnLoadingRemoved);
        }
        else
        {
            OnLoadingRemoved();
        }
    }

    protected virtual void Init()
    {
    }

    protected virtual void PreLoadComplete()
    {
    }

    protected virtual void OnLoadingRemoved()
    {
    }

    protected virtual void OnDestroy()
    {
    }
}
