using UnityEngine;

/// <summary>
/// The cinema level (Level3): holds the view and UI controllers and starts the intro once the
/// loading screen is gone.
/// </summary>
public class CinemaPageManage : GamePageManager
{
    public static CinemaPageManage Instance;

    public ParticleSystem SmallStarParticle;

    public CinemaUIController uiController;
    public CinemaViewContoller viewController;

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
        viewController.ShowCharactor();
    }
}
