// Stand-in for the Unity Ads service: no ad is shown; the host may choose how the next one ends.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isInitialized;

        /// <summary>
        /// How each shown ad ends: Finished unless the host sets another.
        /// </summary>
        public static ShowResult result = ShowResult.Finished;

        public static void Initialize(string gameId)
        {
            isInitialized = true;
            Debug.Log("Advertisement.Initialize " + gameId);
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Advertisement.Show " + placementId + ": " + result);
            options.resultCallback?.Invoke(result);
        }
    }
}
