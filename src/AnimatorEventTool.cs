/*
 * Exposes public methods on its GameObject; PlaySound hands the given sound file name to
 * AudioManager.Instance.PlaySoundEffect.
 */
using UnityEngine;

//动画事件通知
public class AnimatorEventTool : MonoBehaviour
{
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    //播放音效
    public void PlaySound(string soundFile)
    {
        AudioManager.Instance.PlaySoundEffect(soundFile);
    }

    //生成魔法水
    public void CreatePoonMagicWater()
    {
        
    }

    public void ShowMapUI()
    {
    }

    public void PlayMapLightOn()
	{
	}

    public void PlayMapPillowBlast()
	{
	}

    public void SetMapLightMaskEnable()
	{
	}

    public void SetMapLightMaskDisable()
	{
	}
}
