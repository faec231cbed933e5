/*
 * Runs a popup's whole life: animate in, preload assets, show, animate out, then free what it
 * loaded. Start records the container's pose, blocks raycasts, fades the mask to half alpha and
 * hides the container. It then waits for the optional view and the shared PreLoadResourcesManager,
 * whose callback runs StartPreLoad. StartPreLoad launches one LoadAsset coroutine per asset, and
 * the one that finishes the count runs PreLoadComplete, which calls OnStart, plays the entry
 * animation and calls OnShow. Close holds a BlockLayer while _Close reverses the animation, calls
 * OnClose and destroys the object, after which OnDestroy releases the cached assets.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class BasePopUp : MonoBehaviour {

    [Header("预加载的资源")]
    public BaseView checkViewLoaded;
    /// <summary>
    /// Each entry is fetched by its own LoadAsset coroutine. Subclasses may replace the array
    /// before calling base Start, and CheckListPopup does this.
    /// </summary>
    public BasePageManager.Asset[] preLoadTextures;
    /// <summary>
    /// Counts LoadAsset coroutines that have finished, including skipped or failed ones. When it
    /// equals m_loadTotal, preloading is over.
    /// </summary>
    private int m_loadIndex;
    private int m_loadTotal;

    public UnityEngine.UI.Graphic mask;
	public RectTransform container;
    /// <summary>
    /// These graphics stop catching raycasts during the entry and exit animations, so they can't be
    /// clicked mid-motion. Null entries are skipped.
    /// </summary>
    public UnityEngine.UI.Graphic[] animDisables;
    public UnityEngine.Events.UnityEvent onStartEvent;
    public UnityEngine.Events.UnityEvent onShowEvent;
    public UnityEngine.Events.UnityEvent onCloseEvent;
    /// <summary>
    /// Fires once the container has animated out, before the mask fade, OnClose and destruction.
    /// </summary>
    public UnityEngine.Events.UnityEvent onCloseAnimCompleteEvent;

    /// <summary>
    /// Keyed by asset path, or by path + "/" + sprite name for a Sprites folder. OnDestroy destroys
    /// or unloads every value.
    /// </summary>
    public Dictionary<string, Sprite> loadedSprite = new Dictionary<string, Sprite>();
    public Dictionary<string, Texture2D> loadedTexture2D = new Dictionary<string, Texture2D>();
    // Loaded from Resources: project assets, unloaded on destroy rather than destroyed.
    private List<Object> m_resourceAssets = new List<Object>();

    public enum AnimType
    {
        TopToCenter,
        Scale
    }
    public AnimType animType = AnimType.Scale;
    [HideInInspector]
    public Transform scaleCenter;
    private Vector3 m_ContainerPos;
    private Vector3 m_containerScale;

    protected virtual IEnumerator Start()
    {
        // Must be captured before the container is moved or zeroed below, because PreLoadComplete
        // animates back to these values.
        m_ContainerPos = container.position;
        m_containerScale = container.localScale;

        foreach (var go in animDisables)
        {
            if (go != null)
            {
                go.raycastTarget = false;
            }
        }
        mask.color = new Color(0, 0, 0, 0);
        if (animType == AnimType.TopToCenter)
        {
            // Anchored Y 1200, the same value _Close slides the container back to.
            container.anchoredPosition = new Vector2(container.anchoredPosition.x, 700 + 500);
        }
        else
        {
            container.localScale = Vector3.zero;
        }
		// Total lead-in before waiting on preloads: 0.4 s of mask fade, then 0.1 s more for
		// TopToCenter or 0.4 s more for Scale.
		yield return mask.DOFade(0.5F, 0.4F).WaitForCompletion();
        if (animType == AnimType.TopToCenter)
        {
            yield return new WaitForSeconds(0.1f);
        }
        else
        {
            yield return new WaitForSeconds(0.4f);
        }
        if (checkViewLoaded)
        {
            // Loading does not begin until the linked view reports isPreloaded, checked once per
            // frame.
            while (!checkViewLoaded.isPreloaded)
            {
                yield return new WaitForEndOfFrame();
            }
        }
        // The manager's callback loads the popup's own list; that ends in PreLoadComplete.
        PreLoadResourcesManager.Instance.StartPreLoad(delegate ()
        {
            StartPreLoad();
        });
        // Added only once Start reaches this point. OnDestroy removes both listeners.
        Messenger.AddListener("event_unlock_content", OnUnlockContents);
        Messenger.AddListener("event_unlock_level", OnUnlockLevels);
    }
    protected virtual void OnUnlockContents()
    {
    }
    protected virtual void OnUnlockLevels()
    {
    }
    protected void UnlockToolIcons(Transform icons)
    {
        if(icons)
        {
            // The true argument includes inactive children. A null or destroyed transform does
            // nothing.
            var list = icons.GetComponentsInChildren<ToolIconButton>(true);
            for (int i = 0; i < list.Length; i++)
            {
                list[i].Unlock();
            }
        }
    }
    /// <summary>
    /// A null or empty list goes straight to PreLoadComplete. Otherwise all coroutines start at
    /// once and may finish in any order. Example: with 3 assets m_loadTotal is 3, and whichever
    /// coroutine finishes third triggers completion.
    /// </summary>
    public virtual void StartPreLoad()
    {
        if (preLoadTextures != null && preLoadTextures.Length>0)
        {
            m_loadTotal = preLoadTextures.Length;
            for (int i = 0; i < preLoadTextures.Length; i++)
            {
                StartCoroutine(LoadAsset(preLoadTextures[i]));
            }
        }
        else
        {
            StartCoroutine(PreLoadComplete());
        }
    }

    private IEnumerator LoadAsset(BasePageManager.Asset asset)
    {
        if (asset.folder == BasePageManager.AssetPath.Resources)
        {
            switch (asset.type)
            {
                case BasePageManager.AssetType.Texture2D:
                    if (!loadedTexture2D.ContainsKey(asset.path))
                    {
                        ResourceRequest rr = Resources.LoadAsync<Texture2D>(asset.path);
                        yield return rr;
                        if (rr.isDone)
                        {
                            // If the load finds no Texture2D, `as` yields null and null is cached
                            // under the path.
                            loadedTexture2D[asset.path] = rr.asset as Texture2D;
                            m_resourceAssets.Add(rr.asset);
                        }
                    }
                    break;
                case BasePageManager.AssetType.Sprite:
                    if (!loadedSprite.ContainsKey(asset.path))
                    {
                        ResourceRequest rr = Resources.LoadAsync<Sprite>(asset.path);
                        yield return rr;
                        if (rr.isDone)
                        {
                            loadedSprite[asset.path] = rr.asset as Sprite;
                            m_resourceAssets.Add(rr.asset);
                        }
                    }
                    break;
                // Each sprite is keyed as path + "/" + sprite name. The first sprite's texture (null
                // when there is none) is stored under the bare path, which also marks the folder as loaded.
                case BasePageManager.AssetType.Sprites:
                    if (!loadedTexture2D.ContainsKey(asset.path))
                    {
                        Sprite[] sprites = Resources.LoadAll<Sprite>(asset.path);
                        for (int i = 0; i < sprites.Length; i++)
                        {
                            loadedSprite[asset.path + "/" + sprites[i].name] = sprites[i];
                            m_resourceAssets.Add(sprites[i]);
                            // Each sprite also adds its texture, so one sheet's texture can be
                            // listed several times and is unloaded once per entry.
                            m_resourceAssets.Add(sprites[i].texture);
                        }
                        loadedTexture2D[asset.path] = sprites.Length > 0 ? sprites[0].texture : null;
                    }
					break;
			}
            m_loadIndex++;
        }
        else
        {
			// Only Texture2D and Sprite entries are checked against the cache. Any other type
			// always downloads, but the switch below stores nothing for it.
			bool check = true;
			if (asset.type == BasePageManager.AssetType.Texture2D) {
				if (loadedTexture2D.ContainsKey (asset.path)) {
					check = false;
				}
			} else if (asset.type == BasePageManager.AssetType.Sprite) {
				if (loadedSprite.ContainsKey (asset.path)) {
					check = false;
				}
			}
			if (check) {
				WWW www = new WWW (FileUtil.streamingAssetPath + asset.path);
				yield return www;
				if (www.error == null || www.error.Length == 0) {
					switch (asset.type) {
					case BasePageManager.AssetType.Texture2D:
					case BasePageManager.AssetType.Sprite:
						Texture2D tex = null;
                        if (asset.readable)
                        {
                            tex = www.texture;
                        }
                        else
                        {
                            tex = www.textureNonReadable;
                        }
                        // A wrap mode of Repeat maps to Repeat. Every other value maps to Clamp.
                        tex.wrapMode = asset.warpMode == BasePageManager.AssetWarpMode.Repeat ? TextureWrapMode.Repeat : TextureWrapMode.Clamp;
						tex.filterMode = FilterMode.Bilinear;
						// Sprite entries also cache their texture under the same path, so
						// OnDestroy destroys both objects.
						loadedTexture2D [asset.path] = tex;
						if (asset.type == BasePageManager.AssetType.Sprite) {
							// The rect covers the whole texture at 100 pixels per unit with no
							// extrusion, so OnDestroy's whole-texture test always matches these
							// sprites.
							Sprite sprite = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), asset.pivot, 100, 0, asset.meshType);
							loadedSprite [asset.path] = sprite;
						}
						break;
					}
				} else {
					// On error nothing is cached, but m_loadIndex still increments below, so one
					// failed asset does not stall completion.
					print (www.error);
				}
				www.Dispose ();
			}
			m_loadIndex++;
        }

        // All coroutines run on the main thread, so the increments can't race. Example: with 2
        // assets, the first to finish sees 1 ≠ 2 and only waits a frame. The second sees 2 == 2
        // and starts PreLoadComplete after 0.1 s.
        if (m_loadIndex == m_loadTotal)
        {
            yield return new WaitForSeconds(0.1f);
            StartCoroutine(PreLoadComplete());
        }
        else
        {
            yield return new WaitForEndOfFrame();
        }
    }

    private IEnumerator PreLoadComplete()
    {
        // OnStart runs before the entry animation, and OnShow runs only after it and after
        // raycasts are restored.
        OnStart();

        yield return new WaitForSeconds(0.05f);
        AudioManager.Instance.PlaySoundEffect("Sounds/UI/pop up open", 1f, 0);
        if(animType == AnimType.TopToCenter)
        {
            //动画效果
			yield return container.DOAnchorPosY(0f, 0.6f).SetEase(Ease.OutBack).WaitForCompletion();
        }
        else
        {
            if(scaleCenter)
            {
                // The container jumps to scaleCenter. It then moves back to its recorded position
                // over the same 0.8 s as the scale tween, which is the one awaited.
                container.position = scaleCenter.position;

    			container.DOMove(m_ContainerPos, 0.8f).SetEase(Ease.OutQuart);
            }
            yield return container.DOScale(m_containerScale, 0.8f).SetEase(Ease.OutQuart).WaitForCompletion();
        }
        foreach(var go in animDisables)
        {
            if (go != null)
            {
                go.raycastTarget = true;
            }
        }
        OnShow();
    }
    /// <summary>
    /// Any earlier non-packed sprite is destroyed along with its texture, while a packed or
    /// textureless one is only cleared. A successful download gets a centred, full-rect sprite and
    /// the texture is named after the url. The callback receives the texture, or null on error.
    /// Nothing made here enters the caches, so OnDestroy won't free it.
    /// </summary>
    protected IEnumerator LoadSpriteAndReplace(string url, SpriteRenderer sr, System.Action<Texture2D> callBack = null)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (www.isDone)
        {
            if (sr)
            {
                if (sr.sprite && !sr.sprite.packed && sr.sprite.texture)
                {
                    DestroyImmediate(sr.sprite.texture);
                    DestroyImmediate(sr.sprite);
                }
                else
                {
                    sr.sprite = null;
                }
            }
            if (www.error == null || www.error.Length == 0)
            {
                Texture2D tex = www.textureNonReadable;
                tex.wrapMode = TextureWrapMode.Repeat;
                if (sr)
                {
                    sr.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5F, 100, 0, SpriteMeshType.FullRect);
                }
                tex.name = url;
                if (callBack != null)
                {
                    callBack(tex);
                }
            }
            else
            {
                if (callBack != null)
                {
                    callBack(null);
                }
            }
        }
        www.Dispose();
    }
    /// <summary>
    /// Same as the SpriteRenderer overload, plus SetNativeSize so the Image matches the new
    /// texture's pixel size.
    /// </summary>
    protected IEnumerator LoadSpriteAndReplace(string url, Image sr, System.Action<Texture2D> callBack = null)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (www.isDone)
        {
            if (sr)
            {
                if (sr.sprite && !sr.sprite.packed && sr.sprite.texture)
                {
                    DestroyImmediate(sr.sprite.texture);
                    DestroyImmediate(sr.sprite);
                }
                else
                {
                    sr.sprite = null;
                }
            }
            if (www.error == null || www.error.Length == 0)
            {
                Texture2D tex = www.textureNonReadable;
                tex.wrapMode = TextureWrapMode.Repeat;
                if (sr)
                {
                    sr.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5F, 100, 0, SpriteMeshType.FullRect);
                    sr.SetNativeSize();
                }
                tex.name = url;
                if (callBack != null)
                {
                    callBack(tex);
                }
            }
            else
            {
                if (callBack != null)
                {
                    callBack(null);
                }
            }
        }
        www.Dispose();
    }
	/// <summary>
	/// Unlike the sprite overloads, any texture already on the RawImage is destroyed, whatever its
	/// source, before the new one is assigned.
	/// </summary>
	protected IEnumerator LoadSpriteAndReplace(string url, RawImage sr, System.Action<Texture2D> callBack = null)
	{
		WWW www = new WWW(FileUtil.streamingAssetPath + url);
		yield return www;
		if (www.isDone)
		{
			if (sr)
			{
                if (sr.texture)
                {
                    DestroyImmediate(sr.texture);
                }
			}
			if (www.error == null || www.error.Length == 0)
			{
				Texture2D tex = www.textureNonReadable;
				tex.wrapMode = TextureWrapMode.Repeat;
				if (sr)
				{
					sr.texture = tex;
				}
				tex.name = url;
				if (callBack != null)
				{
					callBack(tex);
				}
			}
			else
			{
				if (callBack != null)
				{
					callBack(null);
				}
			}
		}
		www.Dispose();
	}

	/// <summary>
	/// Downloads without touching any component. The callback gets a Repeat-wrapped texture named
	/// after the url, or null on error.
	/// </summary>
	protected IEnumerator LoadTexture(string url, System.Action<Texture2D> callBack = null)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (www.isDone)
        {
            if (www.error == null || www.error.Length == 0)
            {
                Texture2D tex = www.textureNonReadable;
                tex.wrapMode = TextureWrapMode.Repeat;
                tex.name = url;
                if (callBack != null)
                {
                    callBack(tex);
                }
            }
            else
            {
                if (callBack != null)
                {
                    callBack(null);
                }
            }
        }
        www.Dispose();
    }

	protected virtual void OnStart()
	{
        onStartEvent.Invoke();
	}

    protected virtual void OnShow()
    {
        onShowEvent.Invoke();
    }

	public virtual void Close()
	{
        // The block layer stays for the whole exit. BlockLayer.Remove at the end of _Close
        // dequeues the oldest live block, which is this one only if no others were queued earlier.
        BlockLayer.Show();

        StartCoroutine(_Close());
	}

    private IEnumerator _Close()
    {
        foreach (var go in animDisables)
        {
            if (go != null)
            {
                go.raycastTarget = false;
            }
        }
        // 0.5 s pause before the close sound and exit animation start.
        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.PlaySoundEffect("Sounds/UI/pop up close", 1f, 0);
        if (animType == AnimType.TopToCenter)
        {
            yield return container.DOAnchorPosY(700 + 500, 0.6f).SetEase(Ease.InBack).WaitForCompletion();
            if (onCloseAnimCompleteEvent != null) onCloseAnimCompleteEvent.Invoke();
        }
        else
        {
            if (scaleCenter)
            {
                container.DOMove(scaleCenter.position, 0.6f).SetEase(Ease.OutQuart);
            }
            yield return container.DOScale(0, 0.6f).SetEase(Ease.OutQuart).WaitForCompletion();
            if (onCloseAnimCompleteEvent != null) onCloseAnimCompleteEvent.Invoke();
        }
        // The mask stops catching raycasts before it fades out.
        mask.raycastTarget = false;
        yield return mask.DOFade(0F, 0.35F).WaitForCompletion();
        OnClose();
        // Destroy is deferred to the end of the frame, so BlockLayer.Remove still runs. OnDestroy
        // then frees the cached assets.
        Destroy(gameObject);
        BlockLayer.Remove();
    }

    protected virtual void OnClose()
	{
        onCloseEvent.Invoke();
	}

	/// <summary>
	/// Destroys every cached texture, but only sprites whose rect spans their whole texture.
	/// Sprites cut from a larger sheet are left alone. Assets from Resources are unloaded instead.
	/// </summary>
	protected virtual void OnDestroy()
	{
		foreach (var item in loadedSprite.Values) {
			// Example: a 256×256 sprite on a 256×256 texture is destroyed, while a 64×64 sprite
			// cut from a 512×512 sheet is kept. Sprites loaded from Resources are excluded here
			// and unloaded below.
			if (item != null && !m_resourceAssets.Contains (item) && item.textureRect.width == item.texture.width && item.textureRect.height == item.texture.height) {
				DestroyImmediate (item);
			}
		}
		foreach (var item in loadedTexture2D.Values) {
			if (item != null && !m_resourceAssets.Contains (item)) {
				DestroyImmediate (item);
			}
		}
		foreach (var item in m_resourceAssets) {
			if (item != null) {
				Resources.UnloadAsset (item);
			}
		}
		loadedSprite.Clear ();
		loadedTexture2D.Clear ();
		m_resourceAssets.Clear ();

        Messenger.RemoveListener("event_unlock_content", OnUnlockContents);
        Messenger.RemoveListener("event_unlock_level", OnUnlockLevels);
    }

    /// <summary>
    /// Loads the named prefab from Resources and parents it to the object tagged "Canvas" with unit
    /// scale and zero local position. scaleCenter is set before the popup's Start runs. Returns the
    /// T component, which is null if the prefab lacks one.
    /// </summary>
    public static T Show<T>(string name, Transform scaleCenter = null)
    {
        var t = Instantiate<Transform>(Resources.Load<Transform>(name));
        GameObject go = GameObject.FindGameObjectWithTag("Canvas");
        t.SetParent(go.transform);
        t.transform.localScale = Vector3.one;
        t.transform.localPosition = Vector3.zero;
        var popup = t.GetComponent<BasePopUp>();
        if (popup)
        {
            popup.scaleCenter = scaleCenter;
        }
        return t.GetComponent<T>();
    }
}
