/*
 * Loads textures and sprites for a view, either from Resources or through WWW from the
 * streaming-assets path, and releases them when the view is destroyed. StartPreLoad starts one
 * LoadAsset coroutine per entry in preLoadTextures. Each coroutine stores its result in
 * loadedTexture2D or loadedSprite under the asset path and raises a shared counter. The coroutine
 * that brings the counter to the total fires OnPreloaded through PreLoadComplete. OnDestroy uses
 * m_resourceAssets to separate Resources assets, which are unloaded, from the rest, which are
 * destroyed. The protected LoadSpriteAndReplace, LoadSprite and LoadTexture coroutines fetch
 * single images outside the preload cache and hand them to the caller.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
public class BaseView : MonoBehaviour
{
    #region 资源预加载
    /// <summary>
    /// Receives the sprite built by LoadSprite together with the part it was requested for; nothing
    /// in this class keeps or destroys that sprite or its texture.
    /// </summary>
    public delegate void LoadSpriteCallBack(CharactorData.CharactorPart part, Sprite sprite);
    /// <summary>
    /// Raised after every preload entry has been counted and a 0.1 second wait has passed, or at
    /// once when there is nothing to preload.
    /// </summary>
    public event Action OnPreloaded;
    [Header("预加载的资源")]
    public BasePageManager.Asset[] preLoadTextures;
    /// <summary>
    /// Keyed by asset path; for Resources Sprites entries the key is the path plus "/" plus each
    /// sprite's name.
    /// </summary>
    public Dictionary<string, Sprite> loadedSprite = new Dictionary<string, Sprite>();
    public Dictionary<string, Texture2D> loadedTexture2D = new Dictionary<string, Texture2D>();
    // Loaded from Resources: project assets, unloaded on destroy rather than destroyed.
    List<UnityEngine.Object> m_resourceAssets = new List<UnityEngine.Object>();
    /// <summary>
    /// Counts finished LoadAsset coroutines, failed and skipped ones included; completion is
    /// detected when it equals m_loadTotal.
    /// </summary>
    int m_loadIndex;
    int m_loadTotal;
    bool m_IsPreLoaded;
    bool isRuningLoadTexture;
    public bool isPreloaded { get { return m_IsPreLoaded; } }
    /// <summary>
    /// 预加载资源
    /// </summary>
    public virtual void StartPreLoad()
    {
        if (preLoadTextures != null && preLoadTextures.Length > 0)
        {
            // Set before any coroutine starts because StartCoroutine runs each one up to its first
            // yield, and a cached or Resources Sprites entry reaches the count check without
            // yielding.
            m_loadTotal = preLoadTextures.Length;
            foreach (var a in preLoadTextures)
            {
                StartCoroutine(LoadAsset(a));
            }
        }
        else
        {
            // With nothing to load, completion runs inside this call, so OnPreloaded must be
            // subscribed before calling.
            PreLoadComplete();
        }
    }
    IEnumerator LoadAsset(BasePageManager.Asset asset)
    {
        if (asset.folder == BasePageManager.AssetPath.Resources)
        {
            switch (asset.type)
            {
                case BasePageManager.AssetType.Texture2D:
                    if (!loadedTexture2D.ContainsKey(asset.path))
                    {
                        var rr = Resources.LoadAsync<Texture2D>(asset.path);
                        yield return rr;
                        if (rr.isDone)
                        {
                            // A path that yields no Texture2D is stored as null, so its key exists
                            // and a later request for the same path is skipped.
                            loadedTexture2D[asset.path] = rr.asset as Texture2D;
                            m_resourceAssets.Add(rr.asset);
                        }
                    }
                    break;
                case BasePageManager.AssetType.Sprite:
                    if (!loadedSprite.ContainsKey(asset.path))
                    {
                        var rr = Resources.LoadAsync<Sprite>(asset.path);
                        yield return rr;
                        if (rr.isDone)
                        {
                            loadedSprite[asset.path] = rr.asset as Sprite;
                            m_resourceAssets.Add(rr.asset);
                        }
                    }
                    break;
                case BasePageManager.AssetType.Sprites:
                    if (!loadedTexture2D.ContainsKey(asset.path))
                    {
                        // LoadAll is synchronous, so this case reaches the counter without
                        // yielding.
                        var sprites = Resources.LoadAll<Sprite>(asset.path);
                        for (int i = 0; i < sprites.Length; i++)
                        {
                            // For example, path "ui/icons" holding a sprite named "star" is stored
                            // as "ui/icons/star".
                            loadedSprite[asset.path + "/" + sprites[i].name] = sprites[i];
                            m_resourceAssets.Add(sprites[i]);
                            // The shared texture is recorded too, so OnDestroy unloads it instead
                            // of destroying it.
                            m_resourceAssets.Add(sprites[i].texture);
                        }
                        // A path with no sprites is stored as null, as a missing Texture2D is.
                        loadedTexture2D[asset.path] = sprites.Length > 0 ? sprites[0].texture : null;
                    }
                    break;
            }
            m_loadIndex += 1;
        }
        else
        {
            // Only Texture2D and Sprite types are checked against the cache; other types are
            // downloaded each time and match no case in the switch below.
            bool check = true;
            if (asset.type == BasePageManager.AssetType.Texture2D)
            {
                if (loadedTexture2D.ContainsKey(asset.path))
                {
                    check = false;
                }
            }
            else if (asset.type == BasePageManager.AssetType.Sprite)
            {
                if (loadedSprite.ContainsKey(asset.path))
                {
                    check = false;
                }
            }
            if (check)
            {
                WWW www = new WWW(FileUtil.streamingAssetPath + asset.path);
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    switch (asset.type)
                    {
                        case BasePageManager.AssetType.Texture2D:
                        case BasePageManager.AssetType.Sprite:
                            Texture2D texture = null;
                            // A readable texture keeps a CPU-side copy of its pixels;
                            // textureNonReadable does not, so pixel reads work only when readable
                            // is set.
                            if (asset.readable)
                            {
                                texture = www.texture;
                            }
                            else
                            {
                                texture = www.textureNonReadable;
                            }
                            texture.wrapMode = asset.warpMode == BasePageManager.AssetWarpMode.Repeat ? TextureWrapMode.Repeat : TextureWrapMode.Clamp;
                            texture.filterMode = FilterMode.Bilinear;
                            // A Sprite entry stores its texture here under the same path as well,
                            // so both dictionaries hold that key.
                            loadedTexture2D[asset.path] = texture;
                            if (asset.type == BasePageManager.AssetType.Sprite)
                            {
                                // The sprite covers the whole texture at 100 pixels per unit, so a
                                // 256x128 image becomes a 2.56x1.28 unit sprite around the asset's
                                // pivot.
                                Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), asset.pivot, 100, 0, asset.meshType);
                                loadedSprite[asset.path] = sp;
                            }
                            break;
                    }
                }
                else
                {
                    print(www.error);
                }
                www.Dispose();
            }
            // Counted even when the download failed, so an error does not hold back OnPreloaded.
            m_loadIndex += 1;
        }
        // Only the coroutine whose increment reaches the total calls PreLoadComplete; the others
        // just wait for the end of the frame.
        if (m_loadIndex == m_loadTotal)
        {
            yield return new WaitForSeconds(0.1f);
            PreLoadComplete();
        }
        else
        {
            yield return new WaitForEndOfFrame();
        }
    }
    protected virtual void PreLoadComplete()
    {
        m_IsPreLoaded = true;
        if (OnPreloaded != null)
        {
            OnPreloaded();
        }
    }
    protected virtual void OnDestroy()
    {
        foreach (var a in loadedSprite.Values)
        {
            // Only sprites whose rect covers their whole texture are destroyed here; their
            // textures are handled by the next loop.
            if (a != null && !m_resourceAssets.Contains(a))
            {
                if (a.textureRect.width == a.texture.width && a.textureRect.height == a.texture.height)
                {
                    DestroyImmediate(a);
                }
            }
        }
        foreach (var tex in loadedTexture2D.Values)
        {
            if (tex != null && !m_resourceAssets.Contains(tex))
            {
                DestroyImmediate(tex);
            }
        }
        foreach (var a in m_resourceAssets)
        {
            if (a != null)
            {
                // UnloadAsset frees the loaded data; loading the same path from Resources again
                // reads it anew.
                Resources.UnloadAsset(a);
            }
        }
        // Cleared so the collections keep no references to destroyed or unloaded objects.
        loadedSprite.Clear();
        loadedTexture2D.Clear();
        m_resourceAssets.Clear();
    }
    #endregion
    #region 资源加载
    /// <summary>
    /// 加载图片
    /// </summary>
    /// <param name="url"></param>
    /// <param name="sr"></param>
    /// <param name="callBack"></param>
    /// <returns></returns>
    protected IEnumerator LoadSpriteAndReplace(string url, SpriteRenderer sr, Action<Texture2D> callBack = null)
    {
        // On a download error this logs and stops without calling callBack, so a missing callback
        // is the only sign of failure.
        Texture2D texture = null;
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            texture = www.texture;
        }
        else
        {
            print(www.error);
            www.Dispose();
            yield break;
        }
        www.Dispose();
        if (texture != null)
        {
            if (sr)
            {
                // The old sprite and its texture are destroyed only when the sprite is not packed;
                // a packed sprite shares an atlas texture, so it is just detached.
                if (sr.sprite && !sr.sprite.packed && sr.sprite.texture)
                {
                    DestroyImmediate(sr.sprite.texture, false);
                    DestroyImmediate(sr.sprite, false);
                }
                else
                {
                    sr.sprite = null;
                }
            }
            texture.wrapMode = TextureWrapMode.Clamp;
            if (sr)
            {
                // Centre pivot at 100 pixels per unit, so a 200x100 image shows as 2x1 world
                // units.
                sr.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100, 0, SpriteMeshType.FullRect);
            }
            texture.name = url;
            if (callBack != null)
            {
                callBack(texture);
            }
        }
        yield return new WaitForEndOfFrame();
    }
    protected IEnumerator LoadSprite(CharactorData.CharactorPart part, string path, LoadSpriteCallBack callback)
    {
        Texture2D texture = null;
        WWW www = new WWW(FileUtil.streamingAssetPath + path);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            texture = www.texture;
        }
        else
        {
            print(www.error);
            www.Dispose();
            yield break;
        }
        www.Dispose();
        if (texture != null)
        {
            texture.wrapMode = TextureWrapMode.Clamp;
            var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100, 0, SpriteMeshType.FullRect);
            if (callback != null)
            {
                callback(part, sprite);
            }
        }
        else
        {
            // Reached only when the download succeeded but gave no texture; WWW errors are printed
            // above instead.
            Debug.LogError("can not find path:" + FileUtil.streamingAssetPath + path + "---erroinfo--");
        }
        yield return new WaitForEndOfFrame();
    }
    /// <summary>
    /// 加载图片
    /// </summary>
    /// <param name="url"></param>
    /// <param name="callBack"></param>
    /// <returns></returns>
    protected IEnumerator LoadTexture(string url, Action<Texture2D> callBack = null)
    {
        Texture2D texture = null;
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            texture = www.texture;
        }
        else
        {
            print(www.error);
            www.Dispose();
            yield break;
        }
        www.Dispose();
        if (texture != null)
        {
            texture.wrapMode = TextureWrapMode.Clamp;
            texture.name = url;
            if (callBack != null)
            {
                callBack(texture);
            }
        }
        else
        {
            // Unlike the error path above, a missing texture here still reaches the callback, as
            // null.
            if (callBack != null)
            {
                callBack(null);
            }
        }
        yield return new WaitForEndOfFrame();
    }
    #endregion
}
