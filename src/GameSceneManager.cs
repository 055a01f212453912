/*
 * Moves between the Boot, Title and Main scenes, either at once through LoadScene or by a faded
 * asynchronous load. LoadSceneAsyncFade starts a load held back from activation, fades out and
 * stops the BGM. Update then waits for both the fade and the load and activates the scene. It then
 * fades in at once, or, when fade-in is switched off, once SetLoadSceneAsyncFadeIn(true) is
 * called. A new load is refused while the state is not None, so only one faded transition runs at
 * a time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// ゲームシーンの管理クラス
/// </summary>
public class GameSceneManager : Singleton<GameSceneManager>
{
    /// <summary>
    /// シーンタイプ
    /// </summary>
    public enum GameSceneType
    {
        Boot = 0,
        Title,
        Main,
        /// <summary>
        /// Max is the count used as the upper bound and must equal the length of gameSceneName.
        /// </summary>
        Max
    }

    /// <summary>
    /// シーンの状態
    /// </summary>
    private enum State
    {
        None,
        Out,
        Wait,
        In,
    }

    private AsyncOperation _asyncOP;
    private State m_State;
    private bool m_IsFadeIn = true;

    /// <summary>
    /// Indexed by GameSceneType value, so the order must match the enum.
    /// </summary>
    private static readonly string[] gameSceneName = { "Boot", "Title", "Main" };

    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad();
        m_State = State.None;
    }

    private void Update()
    {
        switch (m_State)
        {
            case State.Out:
                if (!GameFade.IsEnd())
                {
                    break;
                }
                if (!IsSceneLoaded())
                {
                    break;
                }
                // Activation happens only once the fade-out has ended and the load has reached its
                // ready point.
                ChangeScene();
                if (m_IsFadeIn)
                {
                    GameFade.In();
                    m_State = State.In;
                }
                else
                {
                    m_State = State.Wait;
                }
                break;
            case State.Wait:
                // Holds on the covered screen until SetLoadSceneAsyncFadeIn(true) is called.
                if (!m_IsFadeIn)
                {
                    break;
                }
                GameFade.In();
                m_State = State.In;
                break;
            case State.In:
                if (!GameFade.IsEnd())
                {
                    break;
                }
                m_State = State.None;
                break;
        }
    }

    /// <summary>
    /// 規定のシーンからロード
    /// </summary>
    public static bool LoadScene(GameSceneType type)
    {
        if (type < 0 || type >= GameSceneType.Max)
        {
            return false;
        }
        SceneManager.LoadScene(gameSceneName[(int)type]);
        return true;
    }

    /// <summary>
    /// 規定のシーンから非同期ロード
    /// </summary>
    public static bool LoadSceneAsync(GameSceneType type)
    {
        if (type < 0 || type >= GameSceneType.Max)
        {
            return false;
        }
        // A plain LoadSceneAsync stays held back until ChangeScene is called, and until then it
        // blocks another load.
        if (!IsSceneLoaded())
        {
            return false;
        }
        GameSceneManager inst = GameSceneManager.GetInstance();
        if (inst.m_State != State.None)
        {
            return false;
        }
        inst._asyncOP = SceneManager.LoadSceneAsync(gameSceneName[(int)type]);
        // Holding activation keeps progress at 0.9 once loading finishes, which is the threshold
        // IsSceneLoaded checks.
        inst._asyncOP.allowSceneActivation = false;
        return true;
    }

    public static bool IsSceneLoaded()
    {
        GameSceneManager inst = GameSceneManager.GetInstance();
        if (inst._asyncOP == null)
        {
            // No load started yet counts as loaded.
            return true;
        }
        return (inst._asyncOP.progress >= 0.9f);
    }

    public static void ChangeScene()
    {
        GameSceneManager inst = GameSceneManager.GetInstance();
        if (inst._asyncOP == null)
        {
            return;
        }
        inst._asyncOP.allowSceneActivation = true;
    }

    public static bool LoadSceneAsyncFade(GameSceneType type)
    {
        if (!LoadSceneAsync(type))
        {
            return false;
        }
        GameFade.Out();
        GameSceneManager inst = GameSceneManager.GetInstance();
        inst.m_State = State.Out;
        
        SoundManager.StopBGM();
        return true;
    }

    public static void SetLoadSceneAsyncFadeIn(bool tf)
    {
        GameSceneManager inst = GameSceneManager.GetInstance();
        inst.m_IsFadeIn = tf;
    }
}
