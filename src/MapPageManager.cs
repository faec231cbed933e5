/*
 * Sets up the map page. Awake publishes the static Instance and resets the calendar material's
 * colour to white. Init initialises the view and UI controllers. Once loading is removed, it
 * enters the map module, shows the UI and the character, and may show the rate popup.
 */
using UnityEngine;
using DoozyUI;
using ASL;

public class MapPageManager : GamePageManager
{
	public Material calendarMaterial;
	public static MapPageManager Instance;

	[Space]
	public MapPageViewController viewController;
    public MapUIController uiController;

	private void Awake()
	{
		Instance = this;
		calendarMaterial.SetColor("_Color", Color.white);
	}

	protected override void Init()
	{
		viewController.Init();
        uiController.Init();
    }

	protected override void OnLoadingRemoved()
	{
		ModuleManager.Instance.EnterModule("dailycare1.0_map");
		uiController.StartCoroutine(uiController.ShowUI());
		viewController.ShowCharactor();

		int level = UnlockManager.instance.GetLvCompleteCount();
		// Shown when the completed-level count is a positive multiple of three and rating has not
		// been used. Counts of 3 and 6 show it; counts of 0 and 4 do not.
		if(level > 0 && level % 3 == 0 && !UnlockManager.instance.GetRateused() ){
			
		BasePopUp.Show<RateUsPopUp>("RateUsPopUp");
		}
	}
}
