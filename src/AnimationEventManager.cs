/*
 * Maps animation names to start and end UnityEvents set in the Events list. AnimStart and AnimEnd
 * look up the entry whose animationName equals the given string and invoke its matching event,
 * doing nothing when no entry matches. PlaySound passes a sound name to AudioManager.Instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Events;

public class AnimationEventManager : MonoBehaviour
{
    [Serializable]
    public class AnimationEvent
    {
        /// <summary>
        /// Matched by exact, case-sensitive string equality; if several entries share a name, only
        /// the first in the list fires.
        /// </summary>
        public string animationName;
        public UnityEvent AnimStartEvetnt = new UnityEvent();
        public UnityEvent AnimEndEvetnt = new UnityEvent();
        public UnityEvent AnimActionEvetnt = new UnityEvent();
    }

    public List<AnimationEvent> Events = new List<AnimationEvent>();

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    public void AnimStart(string msg)
    {
        AnimationEvent animEvent = GetEvent(msg);
        if (animEvent != null)
        {
            animEvent.AnimStartEvetnt.Invoke();
        }
    }

    public void AnimEnd(string msg)
    {
        AnimationEvent animEvent = GetEvent(msg);
        if (animEvent != null)
        {
            animEvent.AnimEndEvetnt.Invoke();
        }
    }

    //播放音效
    public void PlaySound(string sound)
    {
        AudioManager.Instance.PlaySoundEffect(sound);
    }
    
    //自定义事件
    public void AnimActionNotice(string msg, string index)
	{

	}
    
    /// <summary>
    /// Linear search in list order; null or empty names and unmatched names all yield null, so
    /// callers need only one null check.
    /// </summary>
    AnimationEvent GetEvent(string animName)
    {
        if (string.IsNullOrEmpty(animName))
        {
            return null;
        }

        if (Events.Count > 0)
        {
            for (int i = 0; i < Events.Count; i++)
            {
                if (animName.Equals(Events[i].animationName))
                {
                    return Events[i];
                }
            }
        }

        return null;
    }
}
