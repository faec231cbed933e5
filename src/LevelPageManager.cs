using UnityEngine;

/// <summary>
/// A level page whose views burst the small star particle, with a cheer, when a part is done.
/// </summary>
public class LevelPageManager : GamePageManager
{
    public ParticleSystem SmallStarParticle;

    public void PlayParticle(Vector3 pos)
    {
        SmallStarParticle.transform.localPosition = pos;
        SmallStarParticle.Play();
        AudioManager.Instance.PlaySoundEffect("Sounds/UI/congratulations");
    }
}
