/// <summary>
/// プレイヤーの情報管理クラス
/// </summary>
public class PlayerInfo
{
    public PlayerPersonalInfo m_PersonalInfo;
    public PlayerScoreInfo m_ScoreRankingInfo;
    public PlayerTrackRecordInfo m_TrackRecordInfo;
    /// <summary>
    /// Builds empty sub-records, then fills the ranking scores from the current SaveDataManager
    /// save data.
    /// </summary>
    public PlayerInfo()
    {
        m_PersonalInfo = new PlayerPersonalInfo();
        m_ScoreRankingInfo  = new PlayerScoreInfo();
        m_TrackRecordInfo = new PlayerTrackRecordInfo();
        SaveData saveData = SaveDataManager.GetSaveData();
        // SaveData.GetScore returns 0 for indexes at or past its own 10 slots, so a larger
        // GameDefain.SCORE_RANKING_MAX fills the extra entries with 0.
        for(int i = 0; i < GameDefain.SCORE_RANKING_MAX; i++)
        {
            // Only scores are copied, so the m_Date entries stay null.
            m_ScoreRankingInfo.m_Score[i] = saveData.GetScore(i);
        }
    }
}

/// <summary>
/// プレイヤーの情報管理クラス
/// </summary>
public class PlayerPersonalInfo
{
    /// <summary>
    /// プレイヤーの起動回数
    /// </summary>
    public int m_PlayerCount;
    /// <summary>
    /// 最高記録
    /// </summary>
    public int m_BestScore;
    /// <summary>
    /// 開けた車の総数
    /// </summary>
    public int m_TotalOpenCar;
    /// <summary>
    /// 車を開けた記録
    /// </summary>
    public int m_TrackRecordCount;

    /// <summary>
    /// All counters start at zero, and nothing here reads the save data.
    /// </summary>
    public PlayerPersonalInfo()
    {
        m_PlayerCount = 0;
        m_BestScore = 0;
        m_TotalOpenCar = 0;
        m_TrackRecordCount = 0;
    }
}

/// <summary>
/// プレイヤーのスコア情報管理クラス
/// </summary>
public class PlayerScoreInfo
{
    /// <summary>
    /// スコア
    /// </summary>
    public uint[] m_Score;

    public string[] m_Date;

    /// <summary>
    /// プレイヤーのスコア、ランキング情報管理クラス
    /// </summary>
    public PlayerScoreInfo()
    {
        // Both arrays get the same length, so one index reads a score and its date.
        m_Score = new uint[GameDefain.SCORE_RANKING_MAX];
        m_Date = new string[GameDefain.SCORE_RANKING_MAX];
    }
}

/// <summary>
/// プレイヤーのトラック記録クラス
/// </summary>
public class PlayerTrackRecordInfo
{
    public PlayerTrackRecordInfo()
    {
        
    }
}
