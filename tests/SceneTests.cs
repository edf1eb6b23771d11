/*
 * Drives the built scene the way a player would: UI handlers stand in for button taps, and
 * Engine.Frame and Engine.Run advance frames and time in seconds. Each test then reads active
 * flags, texts, playing clip names, PlayerPrefs and the console log that Play captures. Play.Start
 * rebuilds the scene and resets the ad, purchase, quit and dialog stubs each time, and keep: true
 * carries saved progress into the next start. Timed effects are checked both partway through and
 * after they end.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityInApp;
using pingak9;
using Xunit;

/// <summary>
/// The jobs that run in the scene, started as the player starts them.
/// </summary>
public class SceneTests
{
    [Fact]
    public void StartIgnoresTapsUntilReadyThenShowsTheMainScreen()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("AdsRemove", 1);
        // run: false builds the scene without running its first frame, so the game is not ready
        // yet. Opening the character list does nothing, and GoToBack returns false.
        Play.Start(keep: true, run: false);
        Play.UI.OnSelectNinja();
        Assert.False(Play.Active("NinjaView"));
        Assert.False(Play.UI.GoToBack());

        // The first frame finishes start-up. It marks the game ready, opens characters 1 and 2,
        // lays out six list items, pools eight idle effects and initializes ads.
        Engine.Frame();
        Assert.True(GameManager.instance.IsGameReady);
        Assert.True(Play.User.IsUnlockNinja(1) && Play.User.IsUnlockNinja(2) && !Play.User.IsUnlockNinja(3));
        Assert.Equal(6, Engine.objects.Count(o => o.inScene && o.GetComponent<UI_Item>() != null));
        Assert.Equal(8, Engine.objects.Count(o => o.inScene && o.GetComponent<Effect>() != null && !o.activeSelf));
        Assert.True(Advertisement.isInitialized);
        Assert.True(Play.Active("MainUI") && !Play.Active("PlayUI") && !Play.Active("AdsVideoRT"));
        // AdsRemove was saved as 1 before the start, so the no-ads button stays hidden.
        Assert.False(Play.Active("ButtonNoAds"));
        Assert.Equal("games_controller_white", Play.Find("Platform_Login").GetComponent<UnityEngine.UI.Image>().sprite.name);
    }

    [Fact]
    public void NewLoginDayOpensTheLoginDayCharacterWithTheBadge()
    {
        PlayerPrefs.DeleteAll();
        // With one login saved, this start reaches the LoginDay amount. That opens character 5 and
        // shows the badge with its unlock clip.
        PlayerPrefs.SetInt("LoginCount", 1);
        Play.Start(keep: true);
        Assert.True(Play.User.IsUnlockNinja(5));
        Assert.True(Play.Active("ButtonNinja_NewNinja"));
        Assert.Equal("UI_NewKnifeUnlocked_01", Play.Clip("NewNinjaUnlock"));

        // Character 5 is already open on the next kept start, so nothing new unlocks and the badge
        // stays hidden.
        Play.Start(keep: true);
        Assert.False(Play.Active("ButtonNinja_NewNinja"));
    }

    [Fact]
    public void ChosenCharacterIsSavedAndHighlightedAfterARestart()
    {
        Play.Start();
        Play.UI.OnSelectNinja();
        Assert.Equal("Select Character", Play.Text("NinjaDesc"));
        Assert.True(Play.Active("NinjaView") && !Play.Active("GamePlayObject") && !Play.Active("MainUI"));
        Assert.True(Play.Selected(1));

        // Tapping locked character 3 only shows its unlock condition, and the highlight stays on
        // 1. Tapping open character 2 moves the highlight.
        Play.Item(3).OnSelect();
        Assert.Equal("Score 100 points to open", Play.Text("NinjaDesc"));
        Assert.True(Play.Selected(1) && !Play.Selected(3));
        Play.Item(2).OnSelect();
        Assert.True(Play.Selected(2) && !Play.Selected(1));

        // Going back restores the play screen and saves the chosen character as CurrentNinja 2.
        // The kept restart then highlights that saved choice.
        Play.UI.OnGoToBack();
        Assert.True(!Play.Active("NinjaView") && Play.Active("GamePlayObject") && Play.Active("MainUI"));
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentNinja", 0));

        Play.Start(keep: true);
        Play.UI.OnSelectNinja();
        Assert.True(Play.Selected(2) && !Play.Selected(1));
    }

    [Fact]
    public void BackKeyClosesWhatIsOpenElseAsksToExit()
    {
        Play.Start();
        Play.UI.OnSelectNinja();
        // Escape acts on the next frame. It closes the character list first, then the no-ads
        // popup, without asking to exit.
        Input.Press(KeyCode.Escape);
        Engine.Frame();
        Assert.False(Play.Active("NinjaView"));
        Play.UI.OnOpenNoAds();
        Input.Press(KeyCode.Escape);
        Engine.Frame();
        Assert.False(Play.Active("Popup_NoAds"));
        Assert.DoesNotContain("Exit?", Play.log.ToString());

        // With nothing left open, Escape logs the exit question. Answering no keeps the app
        // running, and a second Escape answered yes requests a quit.
        Input.Press(KeyCode.Escape);
        Engine.Frame();
        Assert.Contains("[Exit?]", Play.log.ToString());
        Assert.True(NativeDialog.Answer(false));
        Assert.False(Application.quitRequested);
        Input.Press(KeyCode.Escape);
        Engine.Frame();
        Assert.True(NativeDialog.Answer(true));
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void RemoveAdsUnpaidKeepsAdsAndPaidHidesTheButton()
    {
        Play.Start();
        Play.UI.OnOpenNoAds();
        Assert.True(Play.Active("Popup_NoAds") && Play.Active("ButtonBack"));
        // Two taps log only one BuyRemoveAds. Play.Start sets the purchase answer to failed, so
        // after the frame the popup and back button close and the no-ads button stays.
        Play.UI.OnRemoveAds();
        Play.UI.OnRemoveAds();
        Engine.Frame();
        Assert.Single(Play.log.ToString().Split('\n'), l => l.Contains("BuyRemoveAds"));
        Assert.True(!Play.Active("Popup_NoAds") && !Play.Active("ButtonBack"));
        Assert.True(Play.Active("ButtonNoAds"));

        // Restore also goes through BuyRemoveAds, which is the second log line. While purchases
        // fail, AdsRemove stays 0.
        Play.UI.OnRestore();
        Engine.Frame();
        Assert.Equal(2, Play.log.ToString().Split('\n').Count(l => l.Contains("BuyRemoveAds")));
        Assert.True(Play.Active("ButtonNoAds"));
        Assert.Equal(0, PlayerPrefs.GetInt("AdsRemove", 0));

        // A purchase answer makes restore save AdsRemove 1 and hide the no-ads button.
        InAppPurchase.answer = ResultPay.purchase;
        Play.UI.OnRestore();
        Engine.Frame();
        Assert.Equal(1, PlayerPrefs.GetInt("AdsRemove", 0));
        Assert.False(Play.Active("ButtonNoAds"));
    }

    [Fact]
    public void ContinueWithAnAdResumesOnlyWhenWatchedAndCountsIt()
    {
        Play.Start();
        // Builds the game-end screen with continue, restart and the ad prompt showing.
        Play.UI.ShowGameEndBG(true);
        Play.UI.ShowContinue(true);
        Play.UI.ShowRestart(true);
        Play.UI.ShowAdsMovie(true);
        // After a skipped ad, the choices and the character button hide while the end background
        // stays. Play does not resume, and the ad count stays 0.
        Advertisement.result = ShowResult.Skipped;
        Play.UI.OnRetryGame();
        Assert.True(!Play.Active("Continue") && !Play.Active("Restart") && !Play.Active("AdsVideoRT") && !Play.Active("ButtonNinja"));
        Assert.True(Play.Active("GameEndBG") && !Play.Active("PlayUI"));
        Assert.Equal(0, Play.User.showAdsCount);

        // Two finished ads resume play, but a count of 2 does not open character 4. The third
        // makes ShowAdsCount 3, which opens 4 and starts the badge clip.
        Advertisement.result = ShowResult.Finished;
        Play.UI.OnRetryGame();
        Play.UI.OnRetryGame();
        Assert.True(Play.Active("PlayUI") && !Play.Active("MainUI"));
        Assert.False(Play.User.IsUnlockNinja(4));
        Play.UI.OnRetryGame();
        Assert.Equal(3, PlayerPrefs.GetInt("ShowAdsCount", 0));
        Assert.True(Play.User.IsUnlockNinja(4));
        Assert.Equal("UI_NewKnifeUnlocked_01", Play.Clip("NewNinjaUnlock"));
    }

    [Fact]
    public void PlayAgainCountsTheGameAndOpensTheRatePopupEveryFifth()
    {
        Play.Start();
        for (int game = 1; game <= 5; game++)
        {
            // Each round sets a score of 50 and runs 0.3 s so the count-up ends. Play again then
            // returns to the main screen, resets the shown score to "0" and adds one to
            // GameRunCount.
            Play.UI.StartPlay();
            Play.UI.SetTotalScore(50);
            Engine.Run(0.3);
            Play.UI.ShowGameEndBG(true);
            Play.UI.OnGameAgain();
            Assert.True(!Play.Active("GameEndBG") && !Play.Active("PlayUI") && Play.Active("MainUI") && Play.Active("ButtonNinja"));
            Assert.Equal("0", Play.Text("TotalScore"));
            Assert.Equal(game, PlayerPrefs.GetInt("GameRunCount", 0));
            // Of these five rounds, only the fifth opens the rate popup.
            Assert.Equal(game == 5, Play.Active("Popup_Rate"));
        }
    }

    [Fact]
    public void RatePopupClosesByEachButton()
    {
        Play.Start();
        UI_PopupRate rate = Play.Find("Popup_Rate").GetComponent<UI_PopupRate>();
        Play.UI.OpenRatePopup();
        // Review logs the store link and closes the popup. Not now closes it at once.
        rate.OnGoReview();
        Assert.Contains("Application.OpenURL https://play.google.com/store/apps/details?id=", Play.log.ToString());
        Assert.False(Play.Active("Popup_Rate"));
        Play.UI.OpenRatePopup();
        rate.OnNotNow();
        Assert.False(Play.Active("Popup_Rate"));

        Play.UI.OpenRatePopup();
        // Close waits before hiding: the popup is still open at 0.15 s and closed by 0.25 s.
        // ClosePopup then returns false because nothing is open.
        rate.OnClose();
        Engine.Run(0.15);
        Assert.True(Play.Active("Popup_Rate"));
        Engine.Run(0.1);
        Assert.False(Play.Active("Popup_Rate"));
        Assert.False(Play.UI.ClosePopup());

        Play.UI.OpenRatePopup();
        // ClosePopup returns true when a popup is open, and that popup is gone by 0.25 s.
        Assert.True(Play.UI.ClosePopup());
        Engine.Run(0.25);
        Assert.False(Play.Active("Popup_Rate"));
    }

    [Fact]
    public void SettingsOpenCloseAndGoToTheServices()
    {
        Play.Start();
        // Each tap toggles between the open and close clips. The third tap opens the group again,
        // and StartPlay closes it.
        Play.UI.OnOpenSetting();
        Assert.Equal("UI_SettingButton_Open_01", Play.Clip("Group_Setting"));
        Play.UI.OnOpenSetting();
        Assert.Equal("UI_SettingButton_Close_01", Play.Clip("Group_Setting"));
        Play.UI.OnOpenSetting();
        Play.UI.StartPlay();
        Assert.Equal("UI_SettingButton_Close_01", Play.Clip("Group_Setting"));

        Play.UI.OnOpenSetting();
        // Leaderboard and login each close the settings group. The leaderboard only asks the
        // player to sign in until OnLoginout has signed in.
        Play.UI.OnShowLeaderBoard();
        Assert.Contains("sign in to see the leaderboard", Play.log.ToString());
        Assert.Equal("UI_SettingButton_Close_01", Play.Clip("Group_Setting"));
        Play.UI.OnOpenSetting();
        Play.UI.OnLoginout();
        Assert.Contains("signed in", Play.log.ToString());
        Assert.Equal("UI_SettingButton_Close_01", Play.Clip("Group_Setting"));
        Play.UI.OnShowLeaderBoard();
        Assert.Contains("leaderboard opens", Play.log.ToString());
    }

    [Fact]
    public void ResetDataStartsTheNextRunFromTheDefaults()
    {
        Play.Start();
        // A score of 500 opens character 3. That character is then chosen and ads are removed
        // before the reset.
        Play.User.UpdateScoreInfo(500);
        Assert.True(Play.User.CheckUnlockNinja(DataDefine.UserRecordType.GameScore));
        Play.User.UpdateCurrentNinja(3);
        Play.User.SetAdsRemove();
        Play.UI.OnResetData();

        // The kept restart still shows defaults, so the reset cleared the saved progress and not
        // just the values in memory.
        Play.Start(keep: true);
        Assert.Equal(0, Play.User.maxScore);
        Assert.Equal(1, Play.User.currentNinja);
        Assert.False(Play.User.IsUnlockNinja(3));
        Assert.True(Play.Active("ButtonNoAds"));
    }

    [Fact]
    public void ScoreCountsUpAndEndsExactly()
    {
        Play.Start();
        // A total of 120 counts up over time: at 0.1 s the text is strictly between 0 and 120, and
        // at 0.25 s it is exactly 120. A total of 0 shows at once, with no time run.
        Play.UI.SetTotalScore(120);
        Engine.Run(0.1);
        int shown = int.Parse(Play.Text("TotalScore"));
        Assert.InRange(shown, 1, 119);
        Engine.Run(0.15);
        Assert.Equal("120", Play.Text("TotalScore"));
        Play.UI.SetTotalScore(0);
        Assert.Equal("0", Play.Text("TotalScore"));

        // Each setter writes its text and starts its clip. AddScore is prefixed with "+", and
        // progress is suffixed with "%".
        Play.UI.SetTotalScoreAnim(1);
        Assert.Equal("UI_TotalScore_GameOver_02", Play.Clip("TotalScore"));
        Play.UI.SetHighScore(7, true);
        Assert.Equal("7", Play.Text("HighScore"));
        Assert.Equal("UI_HighScore_01", Play.Clip("HighScoreBase"));
        Play.UI.SetAddScore(5);
        Assert.Equal("+5", Play.Text("AddScore"));
        Assert.Equal("UI_AddScore_01", Play.Clip("AddScore"));
        Play.UI.SetStageNo(3);
        Assert.Equal("3", Play.Text("StageNo"));
        Play.UI.SetStageProgress(40);
        Assert.Equal("40%", Play.Text("StageProgress"));

        // The scale is set to 2 first. At 2.9 s the progress clip is still playing, and by 3.1 s
        // it has stopped with the scale back at 1.
        Play.Find("StageProgress").transform.localScale = new Vector3(2, 2, 2);
        Play.UI.StartStageProgressAnimation();
        Engine.Run(2.9);
        Assert.Equal("UI_Progress_01", Play.Clip("StageProgress"));
        Engine.Run(0.2);
        Assert.Null(Play.Clip("StageProgress"));
        Assert.Equal(1f, Play.Find("StageProgress").transform.localScale.x);
    }

    [Fact]
    public void ComboShowsFromTwoWithSoundAndSweepWithout()
    {
        Play.Start();
        // A combo of 3 shows the combo base, its text and clip, and logs the combo sound. A combo
        // of 1 hides it and resets the text to "0".
        Play.UI.SetComboCount(3);
        Assert.True(Play.Active("ComboScoreBase"));
        Assert.Equal("3", Play.Text("ComboScore"));
        Assert.Equal("UI_Combo_01", Play.Clip("ComboScoreBase"));
        Assert.Contains("Sound: combo", Play.log.ToString());
        Play.UI.SetComboCount(1);
        Assert.False(Play.Active("ComboScoreBase"));
        Assert.Equal("0", Play.Text("ComboScore"));

        // A sweep of 2 shows its base and clip, and 0 hides it. The log still holds a single Sound
        // line, so the sweep plays no sound.
        Play.UI.SetSweepCount(2);
        Assert.True(Play.Active("SweepScoreBase"));
        Assert.Equal("UI_Sweep_01", Play.Clip("SweepScoreBase"));
        Play.UI.SetSweepCount(0);
        Assert.False(Play.Active("SweepScoreBase"));
        Assert.Single(Play.log.ToString().Split('\n'), l => l.Contains("Sound:"));
    }

    [Fact]
    public void ScreensShowAndHideTheirObjects()
    {
        Play.Start();
        Play.UI.StartPlay();
        Assert.True(Play.Active("PlayUI") && !Play.Active("MainUI"));
        Play.UI.ReadyPlay();
        Assert.True(!Play.Active("PlayUI") && Play.Active("MainUI") && Play.Active("Group_Setting"));

        // Tutorial step 0 shows the arrow, step 1 hides only the arrow, and step 2 hides the whole
        // tutorial.
        Play.UI.SetTutorial(0);
        Assert.True(Play.Active("Tutorial") && Play.Active("Tutorial_Arrow"));
        Play.UI.SetTutorial(1);
        Assert.True(Play.Active("Tutorial") && !Play.Active("Tutorial_Arrow"));
        Play.UI.SetTutorial(2);
        Assert.False(Play.Active("Tutorial"));

        // Stage clear plays its clip when true and hides when false. The end-screen setters each
        // switch their own object.
        Play.UI.SetStageClear(true);
        Assert.Equal("UI_StageClear_01", Play.Clip("StageClear"));
        Play.UI.SetStageClear(false);
        Assert.False(Play.Active("StageClear"));
        Play.UI.ShowContinue(true);
        Assert.Equal("UI_Commercial_Icon_01", Play.Clip("Continue"));
        Play.UI.ShowGameEndBG(true);
        Play.UI.ShowRestart(true);
        Play.UI.ShowSelectNinja(false);
        Play.UI.ShowButtonNoAds(false);
        Play.UI.ShowAdsMovie(true);
        Assert.True(Play.Active("GameEndBG") && Play.Active("Restart") && Play.Active("AdsVideoRT"));
        Assert.True(!Play.Active("ButtonNinja") && !Play.Active("ButtonNoAds"));
    }

    [Fact]
    public void BadgeShowsWithTheCharacterButtonUntilTheListOpens()
    {
        Play.Start();
        // A new unlock while the character button is hidden starts the badge clip, but the badge
        // stays hidden. ReadyPlay with the button shown then reveals the badge with its clip.
        Play.UI.ShowSelectNinja(false);
        Play.UI.SetNewOpenUnlock();
        Assert.Equal("UI_NewKnifeUnlocked_01", Play.Clip("NewNinjaUnlock"));
        Assert.False(Play.Active("ButtonNinja_NewNinja"));
        Play.UI.ShowSelectNinja(true);
        Play.UI.ReadyPlay();
        Assert.True(Play.Active("ButtonNinja_NewNinja"));
        Assert.Equal("UI_WeaponButton_New_01", Play.Clip("ButtonNinja_NewNinja"));

        // Opening the list clears the badge, so a later ReadyPlay does not bring it back.
        Play.UI.OnSelectNinja();
        Assert.False(Play.Active("ButtonNinja_NewNinja"));
        Play.UI.OnGoToBack();
        Play.UI.ReadyPlay();
        Assert.False(Play.Active("ButtonNinja_NewNinja"));
    }

    [Fact]
    public void EffectsPlayAndReturnToTheirPool()
    {
        Engine.Clear();
        // An EffectManager on an empty scene has nothing pooled, so GetEffect returns null.
        Assert.Null(new GameObject("Empty").AddComponent<EffectManager>().GetEffect(EffectManager.EffectType.Landing));

        Play.Start();
        EffectManager effects = EffectManager.instance;
        // A request returns an active Die effect from the pool. A second request while the first
        // is still out gets a different object of the same type.
        GameObject die = effects.GetEffect(EffectManager.EffectType.Die);
        Assert.True(die.activeSelf);
        GameObject extra = effects.GetEffect(EffectManager.EffectType.Die);
        Assert.NotSame(die, extra);
        Assert.Equal(EffectManager.EffectType.Die, extra.GetComponent<Effect>().GetEffectType());

        // StartPlay(true) plays both child particle systems. The effect is still active at 1.1 s
        // and inactive by 1.3 s, and the next request reuses it.
        die.GetComponent<Effect>().StartPlay(true);
        Assert.True(die.transform.GetChild(0).GetComponent<ParticleSystem>().isPlaying && die.transform.GetChild(1).GetComponent<ParticleSystem>().isPlaying);
        Engine.Run(1.1);
        Assert.True(die.activeSelf);
        Engine.Run(0.2);
        Assert.False(die.activeSelf);
        Assert.Same(die, effects.GetEffect(EffectManager.EffectType.Die));
    }

    [Fact]
    public void GetBlockPicksAmongMatchingIDs()
    {
        Play.Start();
        // Sixty picks for "A" return only Block_0_A and Block_1_A, and both appear. "C" has one
        // match, and an unknown ID gives null.
        string[] picked = Enumerable.Range(0, 60).Select(i => CylinderList.instance.GetBlock("A").name).Distinct().OrderBy(n => n).ToArray();
        Assert.Equal(new[] { "Block_0_A", "Block_1_A" }, picked);
        Assert.Equal("Block_3_C", CylinderList.instance.GetBlock("C").name);
        Assert.Null(CylinderList.instance.GetBlock("Z"));
    }

    [Fact]
    public void EditorStartLoadsTheTablesOnce()
    {
        Play.Start();
        // Clearing the engine and forgetting TableManager leaves only the editor object. Its
        // tables stay empty until the first frame, which loads characters 1 to 6.
        Engine.Clear();
        Play.Forget<TableManager>();
        new GameObject("EditManager").AddComponent<EditManager>();
        Assert.Empty(Singleton<TableManager>.instance.NinjaList);
        Engine.Frame();
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, Singleton<TableManager>.instance.NinjaList.Keys);

        bool called = false;
        // A later LoadGameTable calls back before returning and leaves six characters, so the
        // tables are not added twice.
        Singleton<TableManager>.instance.LoadGameTable(() => called = true);
        Assert.True(called);
        Assert.Equal(6, Singleton<TableManager>.instance.NinjaList.Count);
    }
}
