/*
 * Calls the progress record, the unlock rules, the rewarded ad callback and the two-key dictionary
 * directly. Some tests get the scene's own UserDataManager through Play.Start. Others clear
 * PlayerPrefs and build one themselves, because every record is read from and saved to
 * PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// The rules the jobs rest on, outside the scene: progress records, unlocks, ads, the two-key dictionary.
/// </summary>
public class RuleTests
{
    [Fact]
    public void LoadGivesDefaultsAndReadsWhatEachUpdateSaved()
    {
        // With no saved keys, Load falls back to these defaults: game runs 0, stage 1, color -1,
        // max score 0, character 1, an empty unlock list and no ad removal.
        PlayerPrefs.DeleteAll();
        UserDataManager user = new UserDataManager();
        user.Load();
        Assert.Equal(new object[] { 0, 1, -1, 0, 1, "", 0 }, new object[] { user.gameRunCount, user.stageNo, user.colorIndex, user.maxScore, user.currentNinja, user.unlockNinjaList, user.adsRemove });

        user.UpdateGameStart();
        user.UpdateStageInfo(4, 2);
        user.UpdateCurrentScoreInfo(40);
        // A score of 300 then 200 leaves 300, and a combo of 9 then 3 leaves 9, so a lower value
        // does not replace the record.
        user.UpdateScoreInfo(300);
        user.UpdateScoreInfo(200);
        user.UpdateAdsCount(2);
        user.UpdateMaxCombo(9);
        user.UpdateMaxCombo(3);
        user.UpdateCurrentNinja(5);
        user.SetAdsRemove();
        // A second instance only reads PlayerPrefs, so each expected value shows that its update
        // was saved at once.
        UserDataManager next = new UserDataManager();
        next.Load();
        Assert.Equal(new object[] { 1, 4, 2, 40, 300, 2, 9, 5, 1 }, new object[] { next.gameRunCount, next.stageNo, next.colorIndex, next.currentScore, next.maxScore, next.showAdsCount, next.maxCombo, next.currentNinja, next.adsRemove });

        user.UnlockNinja(1);
        user.UnlockNinja(3);
        // Unlocking 3 a second time adds nothing, and the list is saved as each number followed by
        // a slash.
        user.UnlockNinja(3);
        Assert.Equal("1/3/", PlayerPrefs.GetString("NinjaList", ""));
    }

    [Fact]
    public void InitCheckReadsTheSavedListSkippingBadAndRepeatedNumbers()
    {
        PlayerPrefs.DeleteAll();
        // The saved list holds a non-number, a repeated 3 and an empty part. keep: true stops
        // Play.Start from wiping it.
        PlayerPrefs.SetString("NinjaList", "3/x/3//6/");
        Play.Start(keep: true);
        Assert.True(Play.User.IsUnlockNinja(3) && Play.User.IsUnlockNinja(6) && Play.User.IsUnlockNinja(1));
        Assert.False(Play.User.IsUnlockNinja(4));
        Assert.Equal(1, Play.User.loginCount);

        Play.User.UnlockNinja(4);
        // Parsed numbers come first, then the 1 and 2 added at start-up, then 4, with the bad and
        // repeated parts dropped.
        Assert.Equal("3/6/1/2/4/", PlayerPrefs.GetString("NinjaList", ""));
    }

    [Fact]
    public void EachRecordOpensItsOwnCharacterOnceItsAmountIsMet()
    {
        Play.Start();
        UserDataManager user = Play.User;
        // A score of 99 falls short of the GameScore amount and 100 meets it, which opens 3. A
        // later check answers false because nothing new opens.
        user.UpdateScoreInfo(99);
        user.UpdateAdsCount(3);
        Assert.False(user.CheckUnlockNinja(DataDefine.UserRecordType.GameScore));
        user.UpdateScoreInfo(100);
        Assert.True(user.CheckUnlockNinja(DataDefine.UserRecordType.GameScore));
        Assert.True(user.IsUnlockNinja(3) && !user.IsUnlockNinja(4));
        Assert.False(user.CheckUnlockNinja(DataDefine.UserRecordType.GameScore));

        Assert.True(user.CheckUnlockNinja(DataDefine.UserRecordType.ShowAds));
        Assert.False(user.CheckUnlockNinja(DataDefine.UserRecordType.LoginDay));
        // A fresh start leaves one login, and raising it to 2 meets LoginDay. A combo of 10 meets
        // ComboCount, where 9 does not.
        user.loginCount = 2;
        Assert.True(user.CheckUnlockNinja(DataDefine.UserRecordType.LoginDay));
        user.UpdateMaxCombo(9);
        Assert.False(user.CheckUnlockNinja(DataDefine.UserRecordType.ComboCount));
        user.UpdateMaxCombo(10);
        Assert.True(user.CheckUnlockNinja(DataDefine.UserRecordType.ComboCount));
        Assert.True(user.IsUnlockNinja(4) && user.IsUnlockNinja(5) && user.IsUnlockNinja(6));
    }

    [Fact]
    public void RewardedAdAnswersOneOnlyWhenFinished()
    {
        Play.Start();
        List<int> results = new List<int>();
        Assert.True(UnityAds.instance.CheckReady());
        // Finished answers 1, while Skipped and Failed answer 0. When the ad system is not
        // initialized, CheckReady is false and the callback still gets 0.
        foreach (ShowResult result in new[] { ShowResult.Finished, ShowResult.Skipped, ShowResult.Failed })
        {
            Advertisement.result = result;
            UnityAds.instance.ShowRewardedAd(r => results.Add(r));
        }
        Advertisement.result = ShowResult.Finished;
        Advertisement.isInitialized = false;
        Assert.False(UnityAds.instance.CheckReady());
        UnityAds.instance.ShowRewardedAd(r => results.Add(r));
        Assert.Equal(new[] { 1, 0, 0, 0 }, results);
    }

    [Fact]
    public void MultiKeyDictionaryAddsOnReadButNotOnCheck()
    {
        MultiKeyDictionary<string, int, string> dictionary = new MultiKeyDictionary<string, int, string>();
        Assert.False(dictionary.ContainsKey("a", 1));
        Assert.Empty(dictionary);
        // Indexing by the outer key creates its inner dictionary, while ContainsKey adds nothing.
        // Reading "b" leaves an empty entry, so Count is 2.
        dictionary["a"][1] = "x";
        Assert.True(dictionary.ContainsKey("a", 1));
        Assert.False(dictionary.ContainsKey("a", 2));
        Assert.Empty(dictionary["b"]);
        Assert.Equal(2, dictionary.Count);
    }
}
