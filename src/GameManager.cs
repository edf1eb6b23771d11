/*
 * Runs the game's start-up and its top-level actions. Start loads the saved progress, then the
 * character table, whose callback runs at once and readies the login-day unlock, item list,
 * effects, ads, the no-ads button and the play screen before setting IsGameReady. The public
 * methods are entry points that update the progress in UserDataManager and pass the outcome to
 * UIManager.
 */
using UnityEngine;

/// <summary>
/// Starts the game: loads the progress and the tables, then readies the UI, effects and ads.
/// </summary>
public class GameManager : MonoBehaviourSingleton<GameManager>
{
    [SerializeField]
    private GameObject GamePlayObject; //플레이 필드

    public bool IsGameReady = false;

    void Start()
    {
        Singleton<UserDataManager>.instance.Load();

        Singleton<TableManager>.instance.LoadGameTable(() =>
        {
            UserDataManager userData = Singleton<UserDataManager>.instance;
            userData.InitCheck();

            if (userData.newDayLogin == true)
            {
                if (userData.CheckUnlockNinja(DataDefine.UserRecordType.LoginDay) == true)
                {
                    MonoBehaviourSingleton<UIManager>.instance.SetNewOpenUnlock();
                }
            }

            MonoBehaviourSingleton<UIManager>.instance.InitItemList();
            MonoBehaviourSingleton<EffectManager>.instance.InitEffect();
            MonoBehaviourSingleton<UnityAds>.instance.InitAds();
            // An adsRemove of 1 means ads were removed, which hides the no-ads button.
            RemoveAds(userData.adsRemove == 1);
            MonoBehaviourSingleton<UIManager>.instance.ReadyPlay();

            IsGameReady = true;
        });
    }

    /// <summary>
    /// Continues after a rewarded ad; an ad not watched to the end leaves the game-over screen.
    /// </summary>
    public void Retry()
    {
        MonoBehaviourSingleton<UnityAds>.instance.ShowRewardedAd(delegate (int result)
        {
            if (result == 1)
            {
                // The count rises before the unlock check, so the ad just watched counts toward an
                // ads unlock.
                Singleton<UserDataManager>.instance.UpdateAdsCount(1);
                if (Singleton<UserDataManager>.instance.CheckUnlockNinja(DataDefine.UserRecordType.ShowAds) == true)
                {
                    MonoBehaviourSingleton<UIManager>.instance.SetNewOpenUnlock();
                }
                MonoBehaviourSingleton<UIManager>.instance.StartPlay();
            }
        });
    }

    public void AgainPlay()
    {
        Singleton<UserDataManager>.instance.UpdateGameStart();
        MonoBehaviourSingleton<UIManager>.instance.SetTotalScore(0);
        MonoBehaviourSingleton<UIManager>.instance.ReadyPlay();
    }

    //다섯 판마다 평가 팝업
    public void CheckRatePopup()
    {
        int gameRunCount = Singleton<UserDataManager>.instance.gameRunCount;
        // For example 5 and 10 open the popup and 7 does not; 0 is excluded, since 0 % 5 is also
        // 0.
        if (gameRunCount > 0 && gameRunCount % 5 == 0)
        {
            MonoBehaviourSingleton<UIManager>.instance.OpenRatePopup();
        }
    }

    public void ShowGamePlayObject(bool enable)
    {
        GamePlayObject.SetActive(enable);
    }

    public void RemoveAds(bool remove)
    {
        MonoBehaviourSingleton<UIManager>.instance.ShowButtonNoAds(!remove);
    }

    public void SelectNewNinja(int ninjaNo)
    {
        Singleton<UserDataManager>.instance.UpdateCurrentNinja(ninjaNo);
    }
}
