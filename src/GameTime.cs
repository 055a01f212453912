/*
 * Passes game code through to UnityEngine.Time, so time is read and the time scale set through one
 * class.
 */
using UnityEngine;

/// <summary>
/// ゲーム時間のユーティリティクラス
/// </summary>
public static class GameTime
{
    /// <summary>
    /// 時間関連
    /// </summary>
    public static float time
    {
        get
        {
            return Time.time;
        }
    }

    /// <summary>
    /// 時間関連
    /// </summary>
    public static float deltaTime
    {
        get
        {
            return Time.deltaTime;
        }
    }

    /// <summary>
    /// 時間関連
    /// </summary>
    public static float fixedTime
    {
        get
        {
            return Time.fixedTime;
        }
    }

    /// <summary>
    /// 時間関連
    /// </summary>
    public static float fixedDeltaTime
    {
        get
        {
            // Read-only here, so the physics step can't be changed through this class.
            return Time.fixedDeltaTime;
        }
    }

    /// <summary>
    /// 時間関連
    /// </summary>
    public static float timeScale
    {
        get
        {
            return Time.timeScale;
        }
        set
        {
            // Changes Time.timeScale for the whole game. The scaled values follow it and the
            // unscaled ones don't, so at 0 deltaTime reads 0 while unscaledDeltaTime keeps
            // advancing.
            Time.timeScale = value;
        }
    }

    /// <summary>
    /// 時間関連
    /// </summary>
    public static float unscaledTime
    {
        get
        {
            return Time.unscaledTime;
        }
    }

    /// <summary>
    /// 時間関連
    /// </summary>
    public static float unscaledDeltaTime
    {
        get
        {
            return Time.unscaledDeltaTime;
        }
    }
}
