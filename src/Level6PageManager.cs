using UnityEngine;

/// <summary>
/// The restaurant level (Level6): holds the view and UI controllers and starts Harry's intro once
/// the loading screen is gone.
/// </summary>
public class Level6PageManager : GamePageManager
{
    public static Level6PageManager Instance;

    public ParticleSystem SmallStarParticle;

    public Level6UIController uiController;
    public Level6ViewController viewController;

    private void Awake()
    {
        Instance = this;
    }

    public void PlayParticle(Vector3 pos)
    {
        SmallStarParticle.transform.localPosition = pos;
        SmallStarParticle.Play();
        AudioManager.Instance.PlaySoundEffect("Sounds/UI/congratulations");
    }

    protected override void OnLoadingRemoved()
    {
        viewController.StartCoroutine(viewController.PlayStartAnim());
    }

    protected override void OnUnlockContents()
    {
        uiController.UnlockToolIcons();
    }
}
