using System;
using UnityEngine;

/// <summary>
/// A playable page: the current page, its step flags, the level-finish particle, random praise
/// sounds, the scene lock and the unlock events.
/// </summary>
public class GamePageManager : BasePageManager
{
    public static GamePageManager gamePageInstance;

    public bool STEP_1, STEP_2, STEP_3, STEP_4, STEP_5, STEP_6;
    public ParticleSystem levelfinishParticle;

    private string[] m_Sounds;

    protected override void Start()
    {
        gamePageInstance = this;
        // Removed again in OnDestroy.
        Messenger.AddListener("event_unlock_content", OnUnlockContents);
        Messenger.AddListener("event_unlock_level", OnUnlockLevels);
        base.Start();
    }

    public void SetSounds(string[] sounds)
    {
        m_Sounds = sounds;
    }

    public void PlayRandomSound()
    {
        AudioManager.Instance.PlaySoundEffect(m_Sounds[UnityEngine.Random.Range(0, m_Sounds.Length)]);
    }

    /// <summary>
    /// Runs onUnlocked at once when the scene is unlocked; otherwise puts the scene lock over the
    /// page, which runs onUnlocked when it is removed.
    /// </summary>
    public void ShowSceneLock(string id, Action onUnlocked)
    {
        if (UnlockManager.instance.GetMapSceneUnlockStatus(id))
        {
            onUnlocked();
            return;
        }
        var sceneLock = Instantiate(Resources.Load<ScenLockedController>("ScenLocked"));
        sceneLock.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        sceneLock.transform.localScale = Vector3.one;
        sceneLock.transform.localPosition = Vector3.zero;
        sceneLock.unlockId = id;
        sceneLock.removed = onUnlocked;
    }

    protected virtual void OnUnlockContents()
    {
    }

    protected virtual void OnUnlockLevels()
    {
    }

    protected override void OnDestroy()
    {
        Messenger.RemoveListener("event_unlock_content", OnUnlockContents);
        Messenger.RemoveListener("event_unlock_level", OnUnlockLevels);
        base.OnDestroy();
    }
}
