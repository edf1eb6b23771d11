// Stand-in for the Google Play Games sign-in and leaderboard service: it only remembers the sign-in
// and says what it would do.
using UnityEngine;

public class GooglePlayGame : MonoBehaviourSingleton<GooglePlayGame>
{
    bool signedIn = false;

    public void Loginout()
    {
        signedIn = !signedIn;
        Debug.Log(signedIn ? "GooglePlayGame: signed in" : "GooglePlayGame: signed out");
    }

    public void ShowLeaderBoard()
    {
        Debug.Log(signedIn ? "GooglePlayGame: leaderboard opens" : "GooglePlayGame: sign in to see the leaderboard");
    }
}
