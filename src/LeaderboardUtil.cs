/*
 * Signs in to Google Play Games and guards leaderboard calls behind the sign-in result. Init
 * activates the platform and starts authentication, and InitCallback records whether it succeeded.
 * ShowLeaderboardUI and ReportScore return silently until sign-in has succeeded.
 */
using UnityEngine;

using GooglePlayGames;

public static class LeaderboardUtil {
    
    
    static private bool m_SignInflg;
    private static bool m_InitFlg = false;
    private const string leaderboardID = "YOUR_LEADERBOARD_ID";//hiscore

    public static void Init ()
    {
        // m_InitFlg becomes true only in InitCallback, after the first sign-in attempt answers.
        if (m_InitFlg) {
            return;
        }
        GooglePlayGames.PlayGamesPlatform.Activate ();
        Social.localUser.Authenticate (InitCallback);
    }

    static private void InitCallback (bool success)
    {
        m_InitFlg = true;
        if (success) {
            m_SignInflg = true;
        } else {
            m_SignInflg = false;
        }   
    }

    //---------------------------------
    // Method
    //---------------------------------
    //! サインイン
    static public void Authenticate()
	{	
        if(m_SignInflg)
        {
			return;
		}
        Social.localUser.Authenticate (InitCallback);
    }

    //! リーダーボード表示
    static public void ShowLeaderboardUI()
    {
        if(!m_SignInflg)
        {
            return;
        }

        Social.ShowLeaderboardUI();

    }

    //! スコア登録
    static public void ReportScore(uint score)
    {
        // Scores reported while signed out are not queued or retried, and the result passed to
        // ReportScoreCallback is ignored.
        if(!m_SignInflg)
        {
            return;
        }

        // The uint score widens to the long that Social.ReportScore takes, so values up to
        // GameDefain.SCORE_LIMIT pass unchanged.
        Social.ReportScore(score, leaderboardID, ReportScoreCallback);
    }

    //! コールバック
    static private void ReportScoreCallback(bool success)
    {
    }
}
