/*
 * Plays Frames in a loop on a SpriteRenderer while CanPlay is set, moving on once PastTime passes
 * FrameTime and wrapping after the last frame. Stopping returns the counters to zero without
 * changing the current sprite.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 序列帧动画，逐帧播放指定的帧图片
/// </summary>
public class SpriteRenderFrameAnim : MonoBehaviour
{
    //精灵图片 
    public SpriteRenderer MainSprite;

    [Header("帧图片")]
    public Sprite[] Frames;

    //是否能播放
    public bool CanPlay = false;

    //每帧持续的时间
    [Header("每帧持续的时间")]
    public float FrameTime = 0.5f;

    //当前帧索引
    private int CurrentFrameIndex = 0;
    //经过的时间
    private float PastTime = 0.0f;
    //帧数组索引
    private int index = 0;

    // Use this for initialization
    void Start()
    {
        if (!MainSprite)
        {
            // Used when no renderer was assigned in the inspector.
            MainSprite = GetComponent<SpriteRenderer>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // An empty Frames array makes the assignment below throw.
        if (CanPlay == true)
        {
            //逐渐增加经过的时间
            PastTime += Time.deltaTime;

            //如果超过每帧时间
            if (PastTime > FrameTime)
            {
                //判断当前帧是否超过索引
                if (CurrentFrameIndex >= (Frames.Length - 1))
                {
                    //成为首帧
                    CurrentFrameIndex = 0;
                }
                else
                {
                    // Only one frame is advanced per Update, because PastTime resets to zero and
                    // is not reduced by FrameTime.
                    CurrentFrameIndex++;
                }

                //重置经过时间
                PastTime = 0;
            }

            //显示帧
            MainSprite.sprite = Frames[CurrentFrameIndex];
        }
        else
        {
            //还原数值
            PastTime = 0.0f;
            // Playback always restarts from the first frame.
            CurrentFrameIndex = 0;
        }
    }
}
