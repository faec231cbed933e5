/*
 * Drives the level map. Init reads the current level from UnlockManager, unlocks each earlier
 * level node, and plays a delayed particle burst on the newest node until that level is marked
 * played. It also freezes the DragonBones animation of every played level at its last frame.
 * OnClick matches a pressed object against the levels array, and the matching index drives
 * PlayClickAnim, which plays the node's animation and sound, loads that level's scene and
 * deactivates this map. Awake initialises UnlockManager before any of its state is read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapPageViewController : MonoBehaviour {

	/// <summary>
	/// Level nodes in order: index i is level i+1, so levels[0] is Level1. Init and PlayClickAnim
	/// both rely on this ordering.
	/// </summary>
	public GameObject[] levels;
	public Transform charactorParent;
	public ParticleSystem paritcle;

	/// <summary>
	/// Local positions for the particle burst, indexed by level minus one.
	/// </summary>
	public Vector3[] particlePos;

	GameObject charactorObj;
	bool m_HaveUnlockMap;

	int CurrentUnlockMap;
	int CurrentLv;
	int NextLv;

	void Awake()
	{
		UnlockManager.instance.Init();
	}



    /// <summary>
    /// Waits one second, then moves the single shared particle system to pos and plays it along
    /// with a congratulation sound.
    /// </summary>
    IEnumerator PlayParticle(Vector3 pos)
	{
		yield return new WaitForSeconds(1);
		paritcle.transform.localPosition = pos;
		paritcle.Play();
		AudioManager.Instance.PlaySoundEffect("Sounds/UI/congratulations");

	}

    public void Init()
    {
        CurrentLv = UnlockManager.currentLv;

		// Starts at 1, so levels[0] is never changed here; each node below CurrentLv gets its
		// collider enabled and its block overlay hidden. Example: CurrentLv 3 unlocks levels[1]
		// and levels[2], that is Level2 and Level3. The Length check stops a CurrentLv larger than
		// the array from indexing past the end.
		for (int i = 1; i < CurrentLv && i < levels.Length; i++)
		{
			levels[i].GetComponent<BoxCollider2D>().enabled = true;
			levels[i].transform.Find("block").gameObject.SetActive(false);

		}
		// The burst plays only when the current level is above 1, is not 6 and is not yet marked
		// played; for CurrentLv 4 it uses particlePos[3].
		if (CurrentLv != 6 && CurrentLv > 1 && UnlockManager.instance.GetLevelPlay("Level" + CurrentLv) != 1)
		{
			StartCoroutine(PlayParticle(particlePos[CurrentLv - 1]));
		}
		// A level marked played (value 1) has its node animation jumped to progress 1, its final
		// frame, without playing it.
		if (UnlockManager.instance.GetLevelPlay("Level1") == 1)
		{
			levels[0].GetComponent<DragonBones.UnityArmatureComponent>().animation.GotoAndStopByProgress(levels[0].name, 1f);
		}
		if (UnlockManager.instance.GetLevelPlay("Level2") == 1)
		{
			levels[1].GetComponent<DragonBones.UnityArmatureComponent>().animation.GotoAndStopByProgress(levels[1].name, 1f);
		}
		if (UnlockManager.instance.GetLevelPlay("Level3") == 1)
		{
			levels[2].GetComponent<DragonBones.UnityArmatureComponent>().animation.GotoAndStopByProgress(levels[2].name, 1f);
		}
		if (UnlockManager.instance.GetLevelPlay("Level4") == 1)
		{
			levels[3].GetComponent<DragonBones.UnityArmatureComponent>().animation.GotoAndStopByProgress(levels[3].name, 1f);
		}
		if (UnlockManager.instance.GetLevelPlay("Level5") == 1)
		{
			levels[4].GetComponent<DragonBones.UnityArmatureComponent>().animation.GotoAndStopByProgress(levels[4].name, 1f);
		}
		if (UnlockManager.instance.GetLevelPlay("Level6") == 1)
		{
			levels[5].GetComponent<DragonBones.UnityArmatureComponent>().animation.GotoAndStopByProgress(levels[5].name, 1f);
		}

		// IsLastLevel is cleared before the popup opens, so the rate prompt shows once each time
		// the flag is set.
		if (UnlockManager.instance.IsLastLevel)
		{
			UnlockManager.instance.IsLastLevel = false;
			BasePopUp.Show<RateUsPopUp>("RateUsPopUp");
		}

    }
    public void ShowCharactor()
	{
		charactorObj = CharactorDordania.Instance.GetChractor(charactorParent);

    }

	/// <summary>
	/// Compares the pressed object with every level node; a match starts the click sequence with
	/// that node's index.
	/// </summary>
	void OnClick(SpriteLayerInputManager.TouchEvent evt)
	{
		GameObject inputObject = evt.pressObject;
		for (int i = 0; i < levels.Length; i++)
		{
			if (levels[i] == inputObject)
			{

				StartCoroutine(PlayClickAnim(levels[i], i));
			}
		}

	}
	/// <summary>
	/// Blocks input, plays the node's animation for one second and snaps it to its final frame. For
	/// indices 0 to 5 it then plays that level's map sound, waits two more seconds and starts
	/// loading scene Level(index+1). Afterwards it saves the character and deactivates this object.
	/// </summary>
	IEnumerator PlayClickAnim(GameObject level, int index)
	{
        BlockLayer.Show("BlockLayer2");
		AudioManager.Instance.PlaySoundEffect("Sounds/Tools/paper_open");
		level.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play(level.name, -1);
		 

		yield return new WaitForSeconds(1f);
		level.GetComponent<DragonBones.UnityArmatureComponent>(). animation.GotoAndStopByProgress(level.name, 1f);
		switch (index)
		{
			case 0:
                AudioManager.Instance.PlaySoundEffect ("2 - Map/map - lv.1");
                yield return new WaitForSeconds(2f);
				Loading.Create("Level1");
				break;
			case 1:
                AudioManager.Instance.PlaySoundEffect ("2 - Map/map - lv.2");
                yield return new WaitForSeconds(2f);
				Loading.Create("Level2");
				break;
			case 2:
                AudioManager.Instance.PlaySoundEffect ("2 - Map/map - lv.3");
                yield return new WaitForSeconds(2f);
				Loading.Create("Level3");
				break;
			case 3:
                AudioManager.Instance.PlaySoundEffect ("2 - Map/map - lv.4");
                yield return new WaitForSeconds(2f);
                Loading.Create("Level4");
				break;
			case 4:
                AudioManager.Instance.PlaySoundEffect ("2 - Map/map - lv.5");
                yield return new WaitForSeconds(2f);
                Loading.Create("Level5");
				break;
			case 5:
                AudioManager.Instance.PlaySoundEffect ("2 - Map/map - lv.6");
                yield return new WaitForSeconds(2f);
                Loading.Create("Level6");
				break;
			default:
				break;
		}
        CharactorDordania.Instance.SaveChractor();
        gameObject.SetActive(false);

    }


	/// <summary>
	/// Maps a node name to its scene name and returns null for any other name.
	/// </summary>
	string GetLevel(string name)
	{
		switch (name)
		{
			case "16": return "Level1";
			case "17": return "Level2";
			case "18": return "Level3";
			case "19": return "Level4";
			case "20d": return "Level5";
			case "20n": return "Level6";


			default: return null;
		}
	}

	void LoadNextLv()
	{
	}



}
