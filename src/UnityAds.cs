using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAds : MonoBehaviourSingleton<UnityAds>
{
    System.Action<int> showAdsEnd;

    private const string RewardedVideoId = "rewardedVideo";

#if UNITY_ANDROID
    private const string androidId = "YOUR_ANDROID_GAME_ID";
#elif UNITY_IOS
    private const string iOSId = "YOUR_IOS_GAME_ID";
#else
    private const string androidId = "YOUR_ANDROID_GAME_ID";
#endif

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void InitAds()
    {
#if UNITY_ANDROID
        Advertisement.Initialize(androidId);
#elif UNITY_IOS
        Advertisement.Initialize(iOSId);
#else
        Advertisement.Initialize(androidId);
#endif
    }

    public bool CheckReady()
    {
        return Advertisement.IsReady(RewardedVideoId);
    }

    public void ShowRewardedAd(System.Action<int> result)
    {
        if (Advertisement.IsReady(RewardedVideoId))
        {
            showAdsEnd = result;
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show(RewardedVideoId, options);
        }
        else
        {
            if (result != null)
                result(0);
        }
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                {
                    Debug.Log("The ad was successfully shown.");

                    if (showAdsEnd != null)
                        showAdsEnd(1);
                }
                break;
            case ShowResult.Skipped:
                {
                    Debug.Log("The ad was skipped before reaching the end.");
                    if (showAdsEnd != null)
                        showAdsEnd(0);
                }
                break;
            case ShowResult.Failed:
                {
                    Debug.LogError("The ad failed to be shown.");
                    if (showAdsEnd != null)
                        showAdsEnd(0);
                }
                break;
        }
    }
}
