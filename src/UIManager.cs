/*
 * Drives the game's on-screen UI as a single scene object. It switches panels between the main
 * menu, play, character selection and popups, and updates score, combo, sweep and progress labels,
 * mostly by stopping and replaying Unity Animation clips. Awake puts every panel into a fixed
 * start state. Game code then calls ReadyPlay, StartPlay, the score setters and the retry or again
 * handlers, several of which call back into GameManager. The openSetting and newNinjaUnlock flags
 * carry state between button handlers, and the Escape key and back button both go through
 * GoToBack. A nested two-key dictionary type is declared below the UI class.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityInApp;
using pingak9;

public class UIManager : MonoBehaviourSingleton<UIManager>
{
    [SerializeField]
    private GameObject Group_Setting;
    [SerializeField]
    private GameObject Popup_NoAds; //광고제거 팝업
    [SerializeField]
    private GameObject Popup_Rate; //평가 팝업
    [SerializeField]
    private GameObject Continue; //이어하기 광고버튼
    [SerializeField]
    private GameObject Restart; //재시작 광고버튼

    [SerializeField]
    private GameObject GlobalUI;
    [SerializeField]
    private GameObject MainUI;
    [SerializeField]
    private GameObject PlayUI;
    [SerializeField]
    private GameObject NinjaView;
    [SerializeField]
    private UI_ItemList UI_itemList;
    [SerializeField]
    private Text NinjaDesc;
    [SerializeField]
    private GameObject ButtonNoAds;
    [SerializeField]
    private GameObject ButtonNinja; //캐릭터 선택버튼
    [SerializeField]
    private GameObject ButtonBack; //게임 되돌아가기 버튼
    [SerializeField]
    private GameObject NewNinjaUnlock; //새 닌자 언락
    [SerializeField]
    private GameObject ButtonNinja_NewNinja;

    [SerializeField]
    private Text StageNo; //현재 스테이지 번호
    [SerializeField]
    private Text TotalScore; //토탈 스코어
    [SerializeField]
    private GameObject ComboScoreBase; //콤보 카운터 베이스
    [SerializeField]
    private Text ComboScore; //콤보 카운터
    [SerializeField]
    private GameObject SweepScoreBase; //스윕 카운터 베이스
    [SerializeField]
    private Text SweepScore; //스윕 카운터
    [SerializeField]
    private GameObject HighScoreBase; //하이스코어 베이스
    [SerializeField]
    private Text HighScore; //하이 스코어
    [SerializeField]
    private Text AddScore; //추가 스코어
    [SerializeField]
    private Text StageProgress; //스테이지 완료 비율
    [SerializeField]
    private GameObject GameEndBG; //게임오버화면 UI
    [SerializeField]
    private GameObject StageClear; //스테이지 클리어 UI
    [SerializeField]
    private GameObject Tutorial; //튜토리얼 화면
    [SerializeField]
    private GameObject Tutorial_Arrow; //튜토리얼 화살표
    [SerializeField]
    private GameObject Tutorial_CutPos;

    [SerializeField]
    private Image Platform_Login;
    [SerializeField]
    private Image Platform_Leaderboard;

    [SerializeField]
    private GameObject AdsVideoRT;

    /// <summary>
    /// Set by OnOpenNoAds and OpenRatePopup so that ClosePopup() knows what to close. It is cleared
    /// only by HidePopup, which clears it whichever popup it hides.
    /// </summary>
    private GameObject currentPopup;
    private bool openSetting = false; //세팅을 여는 중인지
    private bool newNinjaUnlock = false; //새 닌자 각성 버튼 활성화
    /// <summary>
    /// Handles of the running count-up and progress coroutines. They are kept so a new call can
    /// stop the old coroutine before starting another; otherwise two coroutines would write the
    /// same label.
    /// </summary>
    private Coroutine ShowTotalScore = null;
    private Coroutine ShowProgress = null;

    /// <summary>
    /// Awake runs before any Start, so the panels are in a known state whatever they were set to in
    /// the scene.
    /// </summary>
    void Awake()
    {
        GlobalUI.SetActive(true);
        Continue.SetActive(false);
        Restart.SetActive(false);
        AdsVideoRT.SetActive(false);
        NinjaView.SetActive(false);
        ButtonBack.SetActive(false);
        PlayUI.SetActive(false);
        Popup_NoAds.SetActive(false);
        Popup_Rate.SetActive(false);
        StageClear.SetActive(false);
        ComboScoreBase.SetActive(false);
        SweepScoreBase.SetActive(false);
        GameEndBG.SetActive(false);
        Tutorial.SetActive(false);

        TotalScore.text = "0";
        AddScore.text = "";
        AddScore.GetComponent<Animation>().Stop();
        // Turning off playAutomatically means the high-score clip plays only when SetHighScore
        // asks for it.
        HighScoreBase.GetComponent<Animation>().playAutomatically = false;
        HighScoreBase.GetComponent<Animation>().Stop();
    }

    void Start()
    {
        // Resources.Load returns null when the path is missing under a Resources folder, which
        // would leave the image with no sprite.
        Platform_Login.sprite = Resources.Load<Sprite>("Sprite/games_controller_white");
        Platform_Leaderboard.sprite = Resources.Load<Sprite>("Sprite/games_leaderboards_white");
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // GoToBack returns false when the game isn't ready or nothing can be closed. Only then
            // is the exit dialog shown; its second delegate is the No choice and does nothing.
            if (!GoToBack())
            {
               NativeDialog.OpenDialog
               (
                    "Exit?", "Do you wants exit game?", "Yes", "No",
                    delegate
                    {
                        Application.Quit();
                    },
                    delegate
                    {
                    }
               );
            }
        }
    }

    public void InitItemList()
    {
        UI_itemList.InitList();
    }

    public void SetStageNo(int stageNo)
    {
        StageNo.text = stageNo.ToString();
    }

    public void SetTotalScore(int Score)
    {
        // Stopping the previous count-up first keeps two coroutines from fighting over the same
        // label.
        if (ShowTotalScore != null)
        {
            StopCoroutine(ShowTotalScore);
        }

        // Zero is written at once with no count-up, so a reset shows 0 immediately.
        if (Score == 0)
        {
            TotalScore.text = Score.ToString();
            return;
        }

        ShowTotalScore = StartCoroutine(ShowScore(TotalScore, Score));
    }

    /// <summary>
    /// Counts the label from its current number up or down to score over about 0.2 s. It reads the
    /// start value from the label text with int.Parse, so the label must hold a plain integer;
    /// every setter here writes one.
    /// </summary>
    IEnumerator ShowScore(Text label, int score)
    {
        float showTime = 0.2f;
        float lerpTime = 0.016666f; //60fps
        float time = 0f;

        int current = int.Parse(label.text);

        while (true)
        {
            int lerp = (int)Mathf.Lerp(current, score, time / showTime);
            label.text = lerp.ToString();

            // Time grows by 0.016666 per step and the loop ends once it passes 0.2, so about 12
            // steps of one 60 fps frame each run. For example, at time 0.1 Lerp(100, 200, 0.5) shows
            // 150.
            time += lerpTime;
            if (time > showTime)
            {
                break;
            }

            // WaitForSeconds resumes on the first frame after the time has passed. At lower frame
            // rates each step takes a whole frame, so the count runs longer in real time.
            yield return new WaitForSeconds(lerpTime);
        }
        // The loop breaks before t reaches 1, and the int cast truncates. For example, Lerp(100,
        // 200, 0.99996) gives 199.996, which shows as 199, so the exact target is set here.
        label.text = score.ToString();
    }

    /// <summary>
    /// Type 0 or 1 chooses a game-over clip; any other value only stops the animation. Speed is set
    /// back to 1 because OnRetryGame and OnGameAgain freeze this clip at speed 0.
    /// </summary>
    public void SetTotalScoreAnim(int type)
    {
        TotalScore.GetComponent<Animation>().Stop();
        if( type == 0 )
        {
            TotalScore.GetComponent<Animation>().Play("UI_TotalScore_GameOver_01");
            TotalScore.GetComponent<Animation>()["UI_TotalScore_GameOver_01"].speed = 1f;
        }
        else if (type == 1)
        {
            TotalScore.GetComponent<Animation>().Play("UI_TotalScore_GameOver_02");
            TotalScore.GetComponent<Animation>()["UI_TotalScore_GameOver_02"].speed = 1f;
        }
    }

    public void SetHighScore(int score, bool anim)
    {
        HighScore.text = score.ToString();
        // With anim false only the number changes and no clip plays.
        if( anim )
        {
            HighScoreBase.GetComponent<Animation>().Stop();
            HighScoreBase.GetComponent<Animation>().Play("UI_HighScore_01");
        }
    }

    public void SetAddScore(int score)
    {
        AddScore.text = "+" + score.ToString();
        // Stop before Play makes each call start the clip over, even when scores arrive in quick
        // succession.
        AddScore.GetComponent<Animation>().Stop();
        AddScore.GetComponent<Animation>().Play("UI_AddScore_01");
    }   

    public void SetStageProgress(int progress)
    {
        StageProgress.text = progress.ToString() + "%";
    }

    public void StartStageProgressAnimation()
    {
        // Stopping the older coroutine keeps its pending 3-second timer from stopping the clip
        // that is about to start.
        if (ShowProgress != null)
        {
            StopCoroutine(ShowProgress);
        }
        ShowProgress = StartCoroutine(PlayStageProgressAnimation());
    }

    IEnumerator PlayStageProgressAnimation()
    {
        StageProgress.GetComponent<Animation>().Stop();
        StageProgress.GetComponent<Animation>().Play("UI_Progress_01");
        yield return new WaitForSeconds(3.0f);
        StageProgress.GetComponent<Animation>().Stop();
        // Stopping an Animation leaves the label at its last sampled scale, so the scale is put
        // back to one.
        StageProgress.transform.localScale = Vector3.one;
    }

    public void ShowGameEndBG(bool enable)
    {
        GameEndBG.SetActive(enable);
    }

    public void SetStageClear(bool enable)
    {
        if (enable)
        {
            StageClear.SetActive(true);
            StageClear.GetComponent<Animation>().Play("UI_StageClear_01");
        }
        else
        {
            StageClear.SetActive(false);
            StageClear.GetComponent<Animation>().Stop();
        }
    }

    /// <summary>
    /// 0 shows the tutorial with its arrow, 1 shows it without the arrow, and any other value hides
    /// it.
    /// </summary>
    public void SetTutorial(int tutorialType)
    {
        if (tutorialType == 0)
        {
            Tutorial.SetActive(true);
            Tutorial_Arrow.SetActive(true);
        }
        else if (tutorialType == 1)
        {
            Tutorial.SetActive(true);
            Tutorial_Arrow.SetActive(false);
        }
        else
        {
            Tutorial.SetActive(false);
        }
    }

    //continue, restart 광고 버튼 공용
    public void OnRetryGame()
    {
        // Like the other button handlers, this one ignores taps while GameManager reports the game
        // is not ready.
        if (GameManager.instance.IsGameReady == false)
            return;
      
        ShowAdsMovie(false);
        ShowContinue(false);
        ShowRestart(false);
        ShowSelectNinja(false);
        ComboScoreBase.SetActive(false);
        SweepScoreBase.SetActive(false);
        GameManager.instance.Retry();

        Continue.SetActive(false);
        Continue.GetComponent<Animation>().Stop();
        StageProgress.GetComponent<Animation>().Stop();
        StageProgress.transform.localScale = Vector3.one;
        // Playing the game-over clip at speed 0 and time 0 pins the total score to the clip's
        // first frame. SetTotalScoreAnim later restores speed 1.
        TotalScore.GetComponent<Animation>().Play("UI_TotalScore_GameOver_01");
        TotalScore.GetComponent<Animation>()["UI_TotalScore_GameOver_01"].speed = 0f;
        TotalScore.GetComponent<Animation>()["UI_TotalScore_GameOver_01"].time = 0.0f;
    }

    /// <summary>
    /// Goes back to the main menu state after a game ends. It shows the character button, hides the
    /// end screen and ad buttons, and resets the total score pose. The rate-popup check runs last,
    /// after the UI has been reset.
    /// </summary>
    public void OnGameAgain() 
    {
        if (GameManager.instance.IsGameReady == false)
            return;

        ButtonNinja.SetActive(true);

        GameEndBG.SetActive(false);
        Continue.SetActive(false);
        Restart.SetActive(false);
        GameManager.instance.AgainPlay();
        PlayUI.SetActive(false);
        StageProgress.GetComponent<Animation>().Stop();
        StageProgress.transform.localScale = Vector3.one;
        TotalScore.GetComponent<Animation>().Play("UI_TotalScore_GameOver_01");
        TotalScore.GetComponent<Animation>()["UI_TotalScore_GameOver_01"].speed = 0f;
        TotalScore.GetComponent<Animation>()["UI_TotalScore_GameOver_01"].time = 0.0f;

        GameManager.instance.CheckRatePopup();
    }

    public void SetComboCount(int count)
    {
        // Counts of 0 or 1 hide the counter, so the combo display starts at 2. For example, 1
        // hides it, while 3 shows "3", restarts the clip and plays the combo sound.
        if( count > 1 )
        {
            ComboScore.text = count.ToString();
            ComboScoreBase.SetActive(true);
            ComboScoreBase.GetComponent<Animation>().Stop();
            ComboScoreBase.GetComponent<Animation>().Play("UI_Combo_01");
            SoundManager.instance.PlayerSND(SoundManager.EffectSoundType.combo);
        }
        else
        {
            ComboScoreBase.SetActive(false);
            ComboScore.text = "0";
            ComboScoreBase.GetComponent<Animation>().Stop();
        }
    }

    public void SetSweepCount(int count)
    {
        // Same rule as the combo counter: a count of 2 or more is shown, but no sound is played.
        if (count > 1)
        {
            SweepScore.text = count.ToString();
            SweepScoreBase.SetActive(true);
            SweepScoreBase.GetComponent<Animation>().Stop();
            SweepScoreBase.GetComponent<Animation>().Play("UI_Sweep_01");
        }
        else
        {
            SweepScoreBase.SetActive(false);
            SweepScore.text = "0";
            SweepScoreBase.GetComponent<Animation>().Stop();
        }
    }

    //이어하기 광고버튼
    public void ShowContinue(bool enable)
    {
        Continue.SetActive(enable);
        if (enable)
            Continue.GetComponent<Animation>().Play("UI_Commercial_Icon_01");
        else
            Continue.GetComponent<Animation>().Stop();
    }

    //재시작 광고버튼
    public void ShowRestart(bool enable)
    {
        Restart.SetActive(enable);
    }

    public void ShowAdsMovie(bool enable)
    {
        AdsVideoRT.SetActive(enable);
    }

    public void ReadyPlay()
    {
        PlayUI.SetActive(false);
        MainUI.SetActive(true);
        Group_Setting.SetActive(true);
        GameEndBG.SetActive(false);
        StageClear.SetActive(false);
        ComboScoreBase.SetActive(false);
        SweepScoreBase.SetActive(false);

        // If an unlock happened and the character view hasn't been opened since, the "new" badge
        // is shown again on the menu.
        if( newNinjaUnlock )
        {
            ButtonNinja_NewNinja.SetActive(true);
            ButtonNinja_NewNinja.GetComponent<Animation>().Play("UI_WeaponButton_New_01");
        }
    }

    public void StartPlay()
    {
        NinjaView.SetActive(false);
        PlayUI.SetActive(true);
        MainUI.SetActive(false);
        StageClear.SetActive(false);
        ComboScoreBase.SetActive(false);
        SweepScoreBase.SetActive(false);

        // Closes the settings group if it is open, so it doesn't stay expanded during play.
        if ( openSetting )
        {
            openSetting = false;
            Group_Setting.GetComponent<Animation>().Stop();
            Group_Setting.GetComponent<Animation>().Play("UI_SettingButton_Close_01");
        }
    }

    //캐릭터 선택버튼
    public void ShowSelectNinja(bool enable)
    {
        ButtonNinja.SetActive(enable);
    }

    public void ShowButtonNoAds(bool enable)
    {
        ButtonNoAds.SetActive(enable);
    }

    public void SetNinjaDesc(string desc)
    {
        NinjaDesc.text = desc;
    }

    //팝업 삭제
    public void ClosePopup(GameObject popup)
    {
        // The popup stays active for 0.2 s before HidePopup deactivates it and clears
        // currentPopup.
        float waitTime = 0.2f;
        StartCoroutine(HidePopup(popup, waitTime));
    }

    IEnumerator HidePopup(GameObject popup, float time)
    {
        yield return new WaitForSeconds(time);
        popup.SetActive(false);
        currentPopup = null;
    }

    /// <summary>
    /// Returns true when a popup is registered and has been told to close through its UI_Popup
    /// component, which that popup must carry. Returns false when no popup is registered.
    /// </summary>
    public bool ClosePopup()
    {
        if( currentPopup != null )
        {
            currentPopup.GetComponent<UI_Popup>().OnClose();
            return true;
        }
        return false;
    }

    //닌자 선택버튼
    //WeaponButton의 OnClick으로 호출
    public void OnSelectNinja()
    {
         if (GameManager.instance.IsGameReady == false)
            return;

        // Hides every other panel, including the global UI, and shows the back button so GoToBack
        // can return from this view.
        UIManager.instance.SetNinjaDesc("Select Character");
        NinjaView.SetActive(true);
        UI_itemList.RefreshList();
        GameManager.instance.ShowGamePlayObject(false);
        ButtonBack.SetActive(true);
        MainUI.SetActive(false);
        PlayUI.SetActive(false);
        GlobalUI.SetActive(false);

        if ( newNinjaUnlock )
        {
            // Opening the view counts as seeing the unlock. Clearing the flag keeps ReadyPlay from
            // showing the badge again.
            newNinjaUnlock = false;
            ButtonNinja_NewNinja.SetActive(false);
            ButtonNinja_NewNinja.GetComponent<Animation>().Stop();
        }
    }

    //환경설정
    public void OnOpenSetting()
    {
        // Toggles the flag and plays the matching open or close clip. Other handlers that close
        // the group also reset the flag, so the two stay in step.
        if (openSetting)
        {
            openSetting = false;
            Group_Setting.GetComponent<Animation>().Stop();
            Group_Setting.GetComponent<Animation>().Play("UI_SettingButton_Close_01");
        }
        else
        {
            openSetting = true;
            Group_Setting.GetComponent<Animation>().Stop();
            Group_Setting.GetComponent<Animation>().Play("UI_SettingButton_Open_01");
        }
    }

    //환경설정 - 광고제거
    //OptionButton_NoAds의 OnClick으로 호출
    public void OnOpenNoAds()
    {
        Popup_NoAds.SetActive(true);
        ButtonBack.SetActive(true);
        currentPopup = Popup_NoAds;
    }

    /// <summary>
    /// Blocks repeated purchase taps while a purchase is in progress. The callback clears it for
    /// every result, so the user can try again.
    /// </summary>
    bool removeAdsStart = false;
    public void OnRemoveAds()
    {
        if (removeAdsStart == true)
            return;

        removeAdsStart = true;

        InAppPurchase.instance.BuyRemoveAds(delegate (int result, string result2)
        {
            // Only the purchase result removes ads; any other result just closes the popup.
            if (result == (int)ResultPay.purchase)
            {
                Singleton<UserDataManager>.instance.SetAdsRemove();
                GameManager.instance.RemoveAds(true);
            }

            Popup_NoAds.SetActive(false);
            ButtonBack.SetActive(false);

            removeAdsStart = false;
        });
    }

    //환경설정 - 돌아가기
    //OptionButton_ContinueGame의 OnClick으로 호출
    public void OnGoToBack()
    {
        GoToBack();
    }

    //되돌아가기 버튼
    public bool GoToBack()
    {
        // Closes the character view first, or else the no-ads popup. In both cases it restores the
        // main screen and returns true. It returns false if the game is not ready or neither is
        // open, and Update uses false to offer the exit dialog.
        bool update = false;
        if ( GameManager.instance.IsGameReady == false )
            return update;

        if (NinjaView.activeSelf)
        {
            NinjaView.SetActive(false);
            // Called only when leaving the character view, never when closing the no-ads popup.
            UI_itemList.CheckUpdateUseNinja();
            update = true;
        }
        else if (Popup_NoAds.activeSelf)
        {
            Popup_NoAds.SetActive(false);
            update = true;
        }
        else
        {
            return update;
        }

        // Shared by both branches to restore the main screen and hide the back button.
        GameManager.instance.ShowGamePlayObject(true);
        ButtonBack.SetActive(false);
        MainUI.SetActive(true);
        GlobalUI.SetActive(true);

        return update;
    }

    //환경설정 - 리더보드
    //OptionButton_LeaderBoard의 OnClick으로 호출
    public void OnShowLeaderBoard()
    {
        GooglePlayGame.instance.ShowLeaderBoard();
        // Resetting the flag along with the close clip keeps the settings toggle in step, so the
        // next tap opens the group.
        openSetting = false;
        Group_Setting.GetComponent<Animation>().Stop();
        Group_Setting.GetComponent<Animation>().Play("UI_SettingButton_Close_01");
    }

    //환경설정 - 로그인
    //OptionButton_Login의 OnClick으로 호출
    public void OnLoginout()
    {
        GooglePlayGame.instance.Loginout();
        openSetting = false;
        Group_Setting.GetComponent<Animation>().Stop();
        Group_Setting.GetComponent<Animation>().Play("UI_SettingButton_Close_01");
    }

    //환경설정 - 광고제거 구입 재시도
    //OptionButton_Restore의 OnClick으로 호출
    public void OnRestore()
    {
        // Uses the same purchase path and the same in-progress guard as OnRemoveAds.
        OnRemoveAds();
    }

    public void SetNewOpenUnlock()
    {
        NewNinjaUnlock.GetComponent<Animation>().Play("UI_NewKnifeUnlocked_01");
        // The flag stays set until OnSelectNinja clears it. If the character button is hidden now,
        // ReadyPlay shows the badge later.
        newNinjaUnlock = true;

        //현재 닌자 선택 창이 있다면 활성화
        if ( ButtonNinja.activeSelf )
        {
            ButtonNinja_NewNinja.SetActive(true);
            ButtonNinja_NewNinja.GetComponent<Animation>().Play("UI_WeaponButton_New_01");
        }
    }

    public void OnResetData()
    {
        Singleton<UserDataManager>.instance.ResetData();
    }

    public void OpenRatePopup()
    {
        Popup_Rate.SetActive(true);
        // Registering the popup here lets ClosePopup() find it and close it.
        currentPopup = Popup_Rate;
    }
}

/// <summary>
/// Maps a first key to an inner dictionary keyed by a second key, so values are reached with two
/// keys, as in d[a][b].
/// </summary>
public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    /// <summary>
    /// The indexer hides the base one and creates an empty inner dictionary for a missing key. So
    /// d["a"]["b"] = 5 works without a prior Add, but merely reading d["x"] adds an entry. Through
    /// a plain Dictionary reference, the base indexer is used instead and throws for a missing key.
    /// </summary>
    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if (!ContainsKey(key))
            {
                Add(key, new Dictionary<T2, T3>());
            }
            TryGetValue(key, out Dictionary<T2, T3> ret);
            return ret;
        }
    }

    public bool ContainsKey(T1 key1, T2 key2)
    {
        // Uses TryGetValue instead of the indexer, so checking a missing first key adds nothing.
        // In that case ret is null and the result is false.
        TryGetValue(key1, out Dictionary<T2, T3> ret);
        if (ret == null)
        {
            return false;
        }
        return ret.ContainsKey(key2);
    }
}
