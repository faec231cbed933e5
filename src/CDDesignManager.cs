using UnityEngine;

/// <summary>
/// The CD design level (Level4): holds the view and UI controllers and starts Harry's intro once
/// the loading screen is gone.
/// </summary>
public class CDDesignManager : GamePageManager
{
    public static CDDesignManager Instance;

    public ParticleSystem SmallStarParticle;

    public CDDesignUIController uiController;
    public CDDesignViewController viewController;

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
        viewController.initCharactor();
        viewController.StartCoroutine(viewController.ShowStartAnim());
    }

    protected override void OnUnlockContents()
    {
        uiController.UnlockToolIcons();
    }
}
