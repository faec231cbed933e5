/*
 * Coordinates the ring-design level. It publishes itself as a static instance and starts
 * preloading in Awake. When the loading screen closes it shows a scene lock and then a storyboard,
 * whose close event begins the ring making. CheckLevelComplete tests the flags STEP_1 to STEP_5;
 * when all are set it marks the level done and switches both controllers to decoration. ShowStory
 * hides the UI, swaps the view behind a black fade and runs the story, whose callback starts
 * ShowLevelComplete to unlock map level 5 and open the present popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RingDesignManager : GamePageManager
{
    public static RingDesignManager Instance;

    public TalkUIController talUI;
    [Space]
    public RingDesignUIcontroller uiController;
    public RingDesignViewController viewController;
    public ParticleSystem replaceParticle;
    public ParticleSystem quanpingParticle, quanpingsmallParticle, togetherParticle;
    public StoryViewController storyViewController;
    public ParticleSystem ringParticle;

    public AudioClip stroyBgm;
    private bool m_IsLevelComplete;

    //Awake Init
    private void Awake()
    {
        Instance = this;
        // StartMakeUpRing calls StartPreLoad again just before showing the view.
        viewController.StartPreLoad();
    }

    //Init
    protected override void Init()
    {
        viewController.Init();
        uiController.Init();
    }

    //添加额外的加载等待
    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_core_ring_design");
        ShowSceneLock("Level4", ()=> {
            // In this class, the storyboard's close listener is the only path to StartMakeUpRing.
            StoryBoardPopup.ShowStoyBoard("Level4/storyboard.png", "Using these diamonds make yourself a ring, and then put on the ring on...", "lv4/lv4story", 5, null, 0).onCloseEvent.AddListener(() => {
                StartMakeUpRing();
            });
        });
    }

    //开始制作戒指
    public void StartMakeUpRing()
    {
        viewController.gameObject.SetActive(true);
        viewController.StartPreLoad();
        viewController.Show();
        uiController.StartCoroutine(uiController.ShowUI());
    }

    //消息回调
    protected override void OnUnlockContents()
    {
        uiController.UnlockToolsAndDecoras();
    }
    protected override void OnUnlockLevels()
    {
        uiController.UnlockLevels();
    }

    //关卡是否完成
    public bool IsLevelComplete
    {
        get
        {
            return m_IsLevelComplete;
        }
    }

    //检测关卡完成
    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        //是否显示改变动画
        if (showChangeAnim) {
            uiController.ShowProgressChangeAnim();
        }
        // Any false flag returns false and leaves m_IsLevelComplete unchanged, so once it is true
        // it stays true. A later call with all flags set starts decoration again.
        if (STEP_1 && STEP_2  && STEP_3 && STEP_4 && STEP_5)
        {
            m_IsLevelComplete = true;
            StartDecora();
            return true;
        }
        else {
            return false;
        }
    }

    //开始装饰
    private void StartDecora()
    {
        viewController.StartDecoration();
        uiController.StartDecoration();
    }

    //关卡完成
    public IEnumerator ShowLevelComplete()
    {
        //解锁关卡
        if (UnlockManager.instance.GetUnlockMapLevel() < 5){
            // The map level is only raised, never lowered. The shared data entry is set too, so
            // pages that read it see the unlock.
            BasePageManager.sharedData["UnlockedMap"] = 5;
            UnlockManager.instance.SetMapLevel(5);
        }
        UnlockManager.instance.SaveLvCompleteCount();

        //播放粒子提示
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        levelfinishParticle.Play();

        //等待2s
		BlockLayer.Show("BlockLayer2");
        // Input stays blocked for the 2 s of the particle effect before the popup opens.
        yield return new WaitForSeconds(2);
		BlockLayer.Remove();

        //显示礼物弹框
        BasePopUp.Show<PresentPopupController>("PresentPopup");
    }

    //播放故事
    public void ShowStory()
    {
        StartCoroutine(ShowStoryCroutine());
    }

    private IEnumerator ShowStoryCroutine()
    {
        //关闭各种UI
        uiController.HideUI();

        //黑幕遮罩
        ScenesBlackBlock.Instance.BalckIn();

        //等待2s
        yield return new WaitForSeconds(2);

        //播放关门动画
        AudioManager.Instance.PlaySoundEffect("lv3/Door_Open");
        // The view is turned off while the screen is black, so the change can't be seen.
        viewController.gameObject.SetActive(false);

        //黑幕关闭
        ScenesBlackBlock.Instance.BalckOut();

        //等待1s
        yield return new WaitForSeconds(1);

        //播放动画故事
        storyViewController.StartStory(()=> {
            StartCoroutine(ShowLevelComplete());
        });

        //等待动画完成
        yield return new WaitForSeconds(8);
        // The story music starts a fixed 8 s after the story begins, whenever the story's callback
        // fires.
        AudioManager.Instance.PlayBgMusic(stroyBgm);
    }
}
