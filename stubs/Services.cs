// Stand-ins for the outside services the scripts call: the sign-in and leaderboard service (Social,
// GooglePlayGames.PlayGamesPlatform), the ads service (UnityEngine.Advertisements), the RMC plugin and its
// server (RMCManager) and the Android bridge (AndroidJavaClass). None is rebuilt: sign-in succeeds once
// activated, ads are always ready and finish, RMC answers from its arguments.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public static class Social
    {
        internal static bool s_Activated;
        internal static bool s_SignedIn;
        static readonly Dictionary<string, long> s_Best = new Dictionary<string, long>();

        class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                s_SignedIn = s_Activated;
                Engine.Log("leaderboard: sign-in " + (s_SignedIn ? "succeeded" : "failed"));
                callback(s_SignedIn);
            }
        }

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!s_Best.ContainsKey(board) || s_Best[board] < score) s_Best[board] = score;
            Engine.Log(string.Format("leaderboard: report {0} to {1}", score, board));
            callback(s_SignedIn);
        }

        public static void ShowLeaderboardUI()
        {
            Engine.Log("leaderboard: show" + string.Concat(s_Best.Select(b => string.Format(" {0} best {1}", b.Key, b.Value))));
        }
    }

    public class AndroidJavaClass : IDisposable
    {
        public AndroidJavaClass(string className) { }
        public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
        public void Dispose() { }
    }
}

namespace GooglePlayGames
{
    public static class PlayGamesPlatform
    {
        public static void Activate() { Social.s_Activated = true; }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isSupported { get { return true; } }
        public static bool IsReady() { return true; }
        public static void Show() { Show(null, null); }
        public static void Show(string placementId, ShowOptions options)
        {
            Engine.Log("ad: shown " + (placementId ?? "default"));
            if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
        }
    }
}

/// The RMC plugin and its server: an app is registered once init names a server, an app id and a version;
/// a score is taken when the app is registered and the score is numeric.
public class RMCManager
{
    static readonly RMCManager s_Instance = new RMCManager();
    string m_AppID;
    string m_Message = "";

    public static RMCManager getInstance() { return s_Instance; }
    public void init() { m_AppID = null; }
    public int rmc_app_regist(string urlScheme) { return string.IsNullOrEmpty(urlScheme) ? -1 : 0; }

    public int rmc_app_init(string url, string appID, string version, string scheme)
    {
        bool ok = !string.IsNullOrEmpty(url) && !string.IsNullOrEmpty(appID) && !string.IsNullOrEmpty(version);
        m_AppID = ok ? appID : null;
        Engine.Log("rmc: app init " + (ok ? 10 : 11));
        return ok ? 10 : 11;
    }

    public int rmc_app_score(string url, string appID, string score)
    {
        bool ok = m_AppID != null && m_AppID == appID && ulong.TryParse(score, out _);
        m_Message = ok ? "score " + score + " registered" : "score refused";
        Engine.Log("rmc: " + m_Message);
        return ok ? 10 : 11;
    }

    public string rmc_get_message() { return m_Message; }
}
