/*
 * Spreads foam over a fixed set of grid points as the player drags a tool, and lets other code
 * wipe it off again. A SpriteDrag on the same object drives it: begin and end swap the tool
 * sprite, the tips and the looping sound, and each drag step calls AddFoam, which spawns at most
 * one foam per check point and reports progress. When the added share reaches addFoamCompleteRate,
 * the tool is disabled and sent back, and onComplete fires from the tween-back callback.
 * RemoveFoam and IsCleanOver work on the same dictionary during removal.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 泡沫工具
/// </summary>
public class SpriteFoamTool : MonoBehaviour
{
    public Action onComplete;
    public Action<float> onProgress;
    public Sprite used;
    public Transform foamPrefab;
    public Transform foamAddContainer;

    [Range(0, 1)] public float addFoamCompleteRate = 0.9f;
    public ScribbleCheckData checkData;

    public GameObject tip;
    public GameObject draggingTip;

    [Header("Sound Effect")]
    public string addFoamSoundPath;

    public string removeFoamSoundPath;
    public string startDragSoundPath;
    public string dragingToolSoundPath;
    public string startDragSoundTipPath;

    public float randomOffset = 0.25f;
    public float randomScale = 0.5f;

    /// <summary>
    /// Check points in foamAddContainer's local space, set by Init and shared with RemoveFoam.
    /// </summary>
    private List<Vector2> foamZonePoints;
    /// <summary>
    /// Live foams keyed by their check point's "x-y" string, so each point holds at most one foam.
    /// </summary>
    private Dictionary<string, Transform> foamsDictionary;
    /// <summary>
    /// Set once the add phase reaches its rate; it stops further foam from being added and gates
    /// onComplete.
    /// </summary>
    private bool m_isOver = false;
    private ScribbleCheckData m_checkData;
    private SpriteDrag m_Drager;
    private Sprite m_default;
    private SpriteRenderer m_render;

    private void Start()
    {
        m_Drager = GetComponent<SpriteDrag>();
        m_Drager.OnBeginDragAction += OnBeginDragAction;
        m_Drager.OnDragAction += OnDragAction;
        m_Drager.OnEndDragAction += OnEndDragAction;
        m_Drager.OnTweenBackAction += OnTweenBackAction;
        // The sprite to swap lives on dragTarget when one is set, otherwise on this object;
        // m_default keeps the original sprite so it can be restored.
        if (m_Drager.dragTarget)
        {
            m_render = m_Drager.dragTarget.GetComponent<SpriteRenderer>();
        }
        else
        {
            m_render = transform.GetComponent<SpriteRenderer>();
        }
        m_default = m_render.sprite;
        // Without a checkData assigned in the inspector, Init must be called before the first
        // drag, because foamZonePoints and foamsDictionary stay null until then.
        if (checkData)
        {
            Init(checkData);
        }
    }

    private void OnTweenBackAction(SpriteDrag drag)
    {
        // onComplete fires only when the tool returns after the add phase has finished, not when
        // it returns from an unfinished drag.
        if (m_isOver)
        {
            if (onComplete != null)
                onComplete();
        }
        m_render.sprite = m_default;
    }

    public void Init(ScribbleCheckData data)
    {
        m_checkData = data;
        foamZonePoints = m_checkData.checkPoints;
        foamsDictionary = new Dictionary<string, Transform>();
        m_isOver = false;
        m_Drager.canDrag = true;
    }

    private void OnBeginDragAction(SpriteDrag drag)
    {
        if (!string.IsNullOrEmpty(startDragSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(startDragSoundPath);
        }

        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.PlayMusic(dragingToolSoundPath, 1, true, true);
        }

        if (!string.IsNullOrEmpty(startDragSoundTipPath))
        {
            AudioManager.Instance.PlayMusic(startDragSoundTipPath, 1, false, false);
        }

        if (used)
            m_render.sprite = used;
        if (tip)
        {
            tip.SetActive(false);
        }
        if (draggingTip)
        {
            draggingTip.SetActive(true);
        }
    }

    private void OnDragAction(SpriteDrag drag)
    {
        if (!m_isOver)
        {
            // triggerPos, when set, is the point that lays foam; otherwise the drag target's own
            // position is used.
            var target = drag.triggerPos ? drag.triggerPos : drag.dragTarget;
            AddFoam(target.position);
        }
    }

    private void OnEndDragAction(SpriteDrag drag)
    {
        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }
        m_render.sprite = m_default;
        if (draggingTip)
        {
            draggingTip.SetActive(false);
        }
    }

    private void AddFoam(Vector3 worldPos)
    {
        if (foamAddContainer == null)
        {
            return;
        }
        var localPos = foamAddContainer.InverseTransformPoint(worldPos);
        var pos = (Vector2)localPos;
        if (!m_isOver)
        {
            for (int i = 0; i < foamZonePoints.Count; i++)
            {
                var foamZonePoint = foamZonePoints[i];
                var key = foamZonePoint.x + "-" + foamZonePoint.y;
                // Only empty points are tested. The hit radius is gridSize.x * 0.01, so a
                // gridSize.x of 50 gives 0.5 local units.
                if (!foamsDictionary.ContainsKey(key))
                {
                    //落在合法坐标内
                    if (Vector2.Distance(pos, foamZonePoint) < m_checkData.gridSize.x * 0.01f)
                    {
                        var foam = GameObject.Instantiate(foamPrefab);
                        foam.parent = foamAddContainer;
                        foam.localScale = Vector3.zero;
                        // Each foam is shifted by up to ±randomOffset around its point, and z =
                        // -childCount * 0.01 gives each newer foam a lower z than the ones before
                        // it.
                        foam.localPosition = new Vector3(foamZonePoint.x + UnityEngine.Random.Range(-randomOffset, randomOffset),
                            foamZonePoint.y + UnityEngine.Random.Range(-randomOffset, randomOffset), -foamAddContainer.childCount * 0.01f);
                        // The foam grows uniformly from zero to the prefab's x scale ± randomScale
                        // over 0.3 s.
                        foam.DOScale(foamPrefab.localScale.x + (UnityEngine.Random.Range(-randomScale, randomScale)), 0.3f);
                        foamsDictionary[key] = foam;

                        if (!string.IsNullOrEmpty(addFoamSoundPath))
                        {
                            AudioManager.Instance.PlaySoundEffect(addFoamSoundPath);
                        }

                        //完成
                        float rate = (float)foamsDictionary.Count / (float)m_checkData.checkPoints.Count;
                        // This is checked after each new foam. Once the rate is reached, the drag
                        // stops and the loop ends, so the final onProgress reads full.
                        if (rate >= addFoamCompleteRate)
                        {
                            if (!string.IsNullOrEmpty(dragingToolSoundPath))
                            {
                                AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
                            }

                            // With 20 check points and a rate of 0.9, this block runs when the
                            // 18th foam appears.
                            m_Drager.canDrag = false;
                            m_Drager.transform.localScale = Vector3.one;
                            m_isOver = true;

                            m_render.sprite = m_default;
                            if (draggingTip)
                            {
                                draggingTip.SetActive(false);
                            }

                            // onComplete is not raised here; it comes from OnTweenBackAction once
                            // the tool has gone back.
                            m_Drager.BackPosition();
                            break;
                        }
                    }
                }
            }
        }
        // This is reported on every drag step, even when no foam was added. The (1 - rate) offset
        // maps the finishing rate to 1: with 20 points and a rate of 0.9, 9 foams read 0.55 and 18
        // read 1.0.
        if (onProgress != null)
        {
            onProgress((float)foamsDictionary.Count / (float)m_checkData.checkPoints.Count + (1 - addFoamCompleteRate));
        }
    }

    public void RemoveFoam(Vector3 worldPos, float radius)
    {
        // Every foam whose check point lies within radius is removed in one call; the distance is
        // measured to the point, not to the foam's shifted position.
        var localPos = foamAddContainer.InverseTransformPoint(worldPos);
        var pos = (Vector2)localPos;

        for (int i = 0; i < foamZonePoints.Count; i++)
        {
            var foamZonePoint = foamZonePoints[i];
            var key = foamZonePoint.x + "-" + foamZonePoint.y;
            if (foamsDictionary.ContainsKey(key))
            {
                //离泡沫码最近的那个位置
                if (Vector2.Distance(pos, foamZonePoint) < radius)
                {
                    RemoveFoarmAnim(foamsDictionary[key]);

                    foamsDictionary.Remove(key);
                }
            }
        }
        if (onProgress != null)
        {
            // Reports the cleaned share: 18 foams left out of 20 gives 0.1, and none left gives 1.
            onProgress(1 - (float)foamsDictionary.Count / (float)foamZonePoints.Count);
        }
    }

    private void RemoveFoarmAnim(Transform foam)
    {
        if (!string.IsNullOrEmpty(removeFoamSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(removeFoamSoundPath);
        }

        // The foam leaves the dictionary at once, but its GameObject is destroyed only after the
        // 0.25 s shrink.
        foam.DOScale(0, 0.25f).OnComplete(() =>
        {
            GameObject.Destroy(foam.gameObject);
        });
    }

    public bool IsCleanOver()
    {
        // This is also true right after Init, before any foam has been added.
        return foamsDictionary.Count == 0;
    }
}
