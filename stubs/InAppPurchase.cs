// Stand-in for the billing service (and the Unity IAP namespace that UserDataManager names). It
// answers unpaid; only a test's own call may make it answer a purchase.
using System.Collections;
using UnityEngine;

namespace UnityEngine.Purchasing
{
}

namespace UnityInApp
{
    public enum ResultPay
    {
        purchase,
        cancel,
        failed,
    }

    public class InAppPurchase : MonoBehaviourSingleton<InAppPurchase>
    {
        internal static ResultPay answer = ResultPay.failed;

        /// <summary>
        /// The store answers on the next frame.
        /// </summary>
        public void BuyRemoveAds(System.Action<int, string> result)
        {
            Debug.Log("InAppPurchase.BuyRemoveAds");
            StartCoroutine(Answer(result));
        }

        IEnumerator Answer(System.Action<int, string> result)
        {
            yield return null;
            Debug.Log("InAppPurchase: " + answer);
            result((int)answer, answer.ToString());
        }
    }
}
