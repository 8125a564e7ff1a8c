/*
 * Wraps Unity's Social API, backed by Google Play Games, to sign the player in, post the saved
 * total score to one leaderboard, unlock achievements and open the leaderboard screen. Start
 * activates the platform once per run, guarded by the static isInizialized flag, and posts the
 * score if a user is already signed in. logInGC and showGCLeaderboard sign in on demand and
 * continue inside the callback only when sign-in succeeds. The report methods do nothing while no
 * user is signed in, and their result callbacks are empty.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class gcSender : MonoBehaviour {

    public static menuManager localMenuManager;
    public static bool isInizialized;
	public static ILeaderboard localLeaderboard;
	public static IUserProfile[] leaderboarduserProfiles;
	public static IScore localUserScore;
	public static string localUserName;
	static bool scoreInLoad;

    void Start () {

        localMenuManager=GameObject.Find("menuCanvas").GetComponent<menuManager>();

        if (!isInizialized)
        {
            isInizialized = true;
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
            PlayGamesPlatform.InitializeInstance(config);
            // Activate makes PlayGamesPlatform the active Social provider, so the Social calls in
            // this class go to Google Play Games.
            PlayGamesPlatform.Activate();
        }

        if (Social.localUser.authenticated)
        {
            sendScoreToGC(globalManager.gameStatistics.totalScore, "YOUR_LEADERBOARD_ID");
        }

    }

    public static void logInGC()
    {

        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((bool call) => {

                if (call)
                {
                    sendScoreToGC(globalManager.gameStatistics.totalScore, "YOUR_LEADERBOARD_ID");
                }

            });

        }

    }


    public static void sendAchievementToGC(string achievementID) {

        if (Social.localUser.authenticated)
        {

            // Only 100 is passed, so each call reports the achievement as fully complete and
            // partial progress is never sent from here.
            Social.ReportProgress(achievementID, 100.0f, (bool result) => {

            });

        }
    }


    public static void sendScoreToGC(int scoreValue, string leaderboardID)
    {

        if (Social.localUser.authenticated)
        {

            Social.ReportScore(scoreValue, leaderboardID, (bool callbackSendGK) => {

            });

        }

    }


    public static void showGCLeaderboard()
    {

        if (Social.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
        }else
        {
            Social.localUser.Authenticate((bool call) => { 
            
                if (call)
                {
                    PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
                }

            });

        }

    }

	public static void getLeaderboardScores() {

	}
}
