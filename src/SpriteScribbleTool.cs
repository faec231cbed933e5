/*
 * Paints into one or more render textures as the player drags a tool, and finishes once every
 * painter's checker reaches checkOverRate. A SpriteDrag on the same object supplies the begin,
 * drag and end events. Each drag step paints at the tool's screen position into every painter and
 * its matching PaintCompleteChecker, then either reports averaged progress or ends the task
 * through OnOver.
 */
using System;
using UnityEngine;

/// <summary>
/// 涂抹生成轮廓
/// </summary>
public class SpriteScribbleTool : MonoBehaviour
{
    public Action onComplete;
    public Action<float> onProgress;
    public Sprite usedSprite;
    public RenderTexturePainter[] painters;

    public GameObject tip;
    public GameObject draggingTip;

    public float checkOverRate = 0.9f;

    [Header("Sound Effect")]
    public string startDragSoundPath;
    public string dragingToolSoundPath;

    private PaintCompleteChecker[] m_checkers;
    private SpriteDrag m_drag;
    private Sprite m_default;
    private SpriteRenderer m_render;

    private void Start()
    {
        m_drag = GetComponent<SpriteDrag>();
        m_render = GetComponent<SpriteRenderer>();
        m_default = m_render.sprite;
        m_drag.OnDragAction += OnDragAction;
        m_drag.OnBeginDragAction += OnBeginDragAction;
        m_drag.OnEndDragAction += OnEndDragAction;

        // Checkers line up with painters by index, so each painter object needs a
        // PaintCompleteChecker component.
        m_checkers = new PaintCompleteChecker[painters.Length];
        for (int i = 0; i < painters.Length; i++)
        {
            m_checkers[i] = painters[i].GetComponent<PaintCompleteChecker>();
        }
    }

    private void OnBeginDragAction(SpriteDrag drag)
    {
        if (tip)
        {
            tip.SetActive(false);
        }

        if (draggingTip)
        {
            draggingTip.SetActive(true);
        }

        if (usedSprite)
            m_render.sprite = usedSprite;

        if (!string.IsNullOrEmpty(startDragSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(startDragSoundPath);
        }

        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.PlayMusic(dragingToolSoundPath, 1, true, true);
        }
    }

    private void OnDragAction(SpriteDrag drag)
    {
        var e = drag.triggerPos ? drag.triggerPos : drag.dragTarget;
        // Painters and checkers take screen coordinates, so the world position goes through the
        // main camera first.
        var scenePos = Camera.main.WorldToScreenPoint(e.position);
        var complete = true;
        var progress = 0f;
        for (int i = 0; i < painters.Length; i++)
        {
            painters[i].Drawing(scenePos, null, false);
            m_checkers[i].Drawing(scenePos, null, false);
            // A single checker under the rate keeps the task open. For example, progresses of 0.8
            // and 0.95 with a rate of 0.9 report (1.75 / 2) + 0.1 = 0.975. With no painters the
            // loop is skipped and the first drag step completes the task.
            if (m_checkers[i].Progress < checkOverRate)
            {
                complete = false;
            }
            progress += m_checkers[i].Progress;
        }
        if (complete)
        {
            OnOver();
        }
        else
        {
            if (onProgress != null)
                onProgress(progress / painters.Length + (1f - checkOverRate));
        }
    }

    private void OnOver()
    {
        for (int i = 0; i < painters.Length; i++)
        {
            painters[i].EndDraw();
            m_checkers[i].EndDraw();
        }

        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }

        m_drag.canDrag = false;
        m_drag.BackPosition();
        m_drag.transform.localScale = Vector3.one;
        m_render.sprite = m_default;

        if (draggingTip)
        {
            draggingTip.SetActive(false);
        }

        // onComplete fires at the end of this method, without waiting for the tool to finish
        // returning.
        if (onComplete != null)
            onComplete();
    }

    private void OnEndDragAction(SpriteDrag drag)
    {
        // Ending a drag calls EndDraw on every painter and checker, as OnOver does, but does not
        // finish the task.
        m_render.sprite = m_default;
        for (int i = 0; i < painters.Length; i++)
        {
            painters[i].EndDraw();
            m_checkers[i].EndDraw();
        }

        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }
    }
}
