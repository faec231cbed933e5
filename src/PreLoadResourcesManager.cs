using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads a popup's images from streaming assets onto its graphics before it opens. A popup that
/// needs one carries it (the storyboard: entry 0 shows on its bg); the latest one woken is the
/// Instance. With none alive, an empty one is made on first use.
/// </summary>
public class PreLoadResourcesManager : MonoBehaviour
{
    [Serializable]
    public class PreLoadResource
    {
        public string path;
        public RawImage target;
    }

    private static PreLoadResourcesManager s_Instance;

    public PreLoadResource[] preLoadResources = new PreLoadResource[0];
    private List<Texture2D> m_Loaded = new List<Texture2D>();

    public static PreLoadResourcesManager Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new GameObject("PreLoadResourcesManager").AddComponent<PreLoadResourcesManager>();
            }
            return s_Instance;
        }
    }

    private void Awake()
    {
        s_Instance = this;
    }

    public void StartPreLoad(Action done)
    {
        StartCoroutine(Load(done));
    }

    private IEnumerator Load(Action done)
    {
        foreach (var res in preLoadResources)
        {
            if (string.IsNullOrEmpty(res.path))
            {
                continue;
            }
            WWW www = new WWW(FileUtil.streamingAssetPath + res.path);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                Texture2D tex = www.textureNonReadable;
                tex.name = res.path;
                m_Loaded.Add(tex);
                res.target.texture = tex;
            }
            else
            {
                print(www.error);
            }
            www.Dispose();
        }
        done();
    }

    private void OnDestroy()
    {
        foreach (var tex in m_Loaded)
        {
            if (tex != null)
            {
                DestroyImmediate(tex);
            }
        }
        m_Loaded.Clear();
    }
}
