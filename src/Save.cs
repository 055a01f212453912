/*
 * Keeps the player's persistent progress and writes it as an AES-encrypted JSON file. SaveData
 * holds scores with dates, settings, achievement flags, counters and item stocks. It keeps four of
 * these values XORed in memory with a random per-instance key. SaveDataManager creates a fresh
 * SaveData, writes defaults if no file exists, then loads. Save removes the XOR while writing so
 * the file holds plain values, and Load reapplies this instance's key after merging.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

using UnityEngine;

/// <summary>
/// データ保存クラス
/// </summary>
[Serializable]
public class SaveData
{
    /// <summary>
    /// バージョン
    /// </summary>
    [SerializeField]
    public int ver;
    /// <summary>
    /// スコア
    /// </summary>
    [SerializeField]
    private uint [] m_Score;
    /// <summary>
    /// スコア日付
    /// </summary>
    [SerializeField]
    private string [] m_ScoreDate;
    /// <summary>
    /// ボリューム
    /// </summary>
    [SerializeField]
    private float m_Volume;
    /// <summary>
    /// アチーブメント
    /// </summary>
    [SerializeField]
    private bool []m_Achievements;
    /// <summary>
    /// プレイ回数
    /// </summary>
    [SerializeField]
    private int m_PlayCount;
    /// <summary>
    /// 累計スコア
    /// </summary>
    [SerializeField]
    private uint m_TotalScore;
    /// <summary>
    /// 最高スコア
    /// </summary>
    [SerializeField]
    private uint m_MaxScore;
    /// <summary>
    /// 車の個数
    /// </summary>
    [SerializeField]
    private uint[] m_CarCount;
    /// <summary>
    /// アチーブメントの達成数
    /// </summary>
    [SerializeField]
    private int m_AchieveCount;
    /// <summary>
    /// 最大コンボ数
    /// </summary>
    [SerializeField]
    private uint m_MaxCombo;
    /// <summary>
    /// 開けた車の数
    /// </summary>
    [SerializeField]
    private uint m_TotalOpenCar;
    /// <summary>
    /// 最大同時開け
    /// </summary>
    [SerializeField]
    private uint m_MaxOpenCar;
    /// <summary>
    /// キャラクター経験値
    /// </summary>
    [SerializeField]
    private uint m_PlayerTip;
    /// <summary>
    /// 広告を見てアイテムをGetした数
    /// </summary>
    [SerializeField]
    private int m_PlayAdvertisement;
    /// <summary>
    /// アイテムの追加コイン所持数
    /// </summary>
    [SerializeField]
    private uint m_ItemContinueCoin;
    /// <summary>
    /// アイテムのPowerUp所持数
    /// </summary>
    [SerializeField]
    private uint m_ItemPowerUp;
    /// <summary>
    /// アイテムのTip2倍所持数
    /// </summary>
    [SerializeField]
    private uint m_ItemDoubleTip;
    /// <summary>
    /// 暗号キー
    /// </summary>
    private long m_EncryptionKey;

    /// <summary>
    /// SetSaveData drops loaded data whose ver differs, leaving the current values in place.
    /// </summary>
    private const int VERSION = 1;
    /// <summary>
    /// SetSaveData copies SCORE_NUM and CAR_NUM entries from loaded arrays, so those arrays need at
    /// least that many.
    /// </summary>
    private const int SCORE_NUM = 10;
    private const int ACHIEVE_NUM = 157;
    private const int CAR_NUM = 30;

    public SaveData()
    {
        ver = VERSION;
        m_Score = new uint[SCORE_NUM];
        for(int i = 0;i < SCORE_NUM;i++)
        {
            m_Score[i] = 0;
        }
        m_ScoreDate = new string[SCORE_NUM];
        for(int i = 0;i < SCORE_NUM;i++)
        {
            m_ScoreDate[i] = string.Empty;
        }
        m_Volume = 1.0f;
        m_Achievements = new bool[ACHIEVE_NUM];
        for(int i=0;i<ACHIEVE_NUM;i++)
        {
            m_Achievements[i] = false;
        }
        m_PlayCount = 0;
        m_TotalScore = 0;
        m_MaxOpenCar = 0;
        m_MaxScore = 0;
        //暗号化キー
        byte[] keyArray = new byte[4];
        using (var rng = RandomNumberGenerator.Create())
        {
            rng.GetBytes(keyArray);
        }
        // Four random bytes become a signed int widened to long. The (uint) casts below recover
        // the same 32 bits, so bytes forming -1 XOR with 0xFFFFFFFF.
        m_EncryptionKey = BitConverter.ToInt32(keyArray, 0);
        // Set through the properties, so each stored field holds 0 XOR key rather than 0.
        PlayerTip = 0;
        ItemContinueCoin = 0;
        ItemPowerUp = 0;
        ItemDoubleTip = 0;
        m_CarCount = new uint[CAR_NUM];
        for(int i=0;i < CAR_NUM; i++)
        {
            m_CarCount[i] = 0;
        }
        m_AchieveCount = 0;
    }

    public uint GetScore(int idx)
    {
        // Out-of-range indexes read as 0 instead of throwing.
        if (idx < 0 || idx >= SCORE_NUM)
        {
            return 0;
        }
        return m_Score[idx];
    }

    /// <summary>
    /// Inserts into the descending list at the first slot holding a smaller value, shifting lower
    /// entries and dates down and dropping the last. With [50, 30, 10, 0, ...] and 40, i stops at
    /// 1, entries 1 to 8 move down one, and slot 1 becomes 40. A tie lands after the existing
    /// entry, and a score above no entry, such as 0 on a fresh list, is not stored.
    /// </summary>
    public void SetScore(uint score)
    {
        for (int i = 0; i < SCORE_NUM; i++)
        {
            if (m_Score[i] < score)
            {
                for (int j = (SCORE_NUM - 2); j >= i; j--)
                {
                    m_Score[j + 1] = m_Score[j];
                    m_ScoreDate[j + 1] = m_ScoreDate[j];
                }
                m_Score[i] = score;
                // Japanese systems get a fixed year-first format, and others get the culture's
                // default, so stored date strings differ by language.
                if (Application.systemLanguage == SystemLanguage.Japanese)
                {
                    m_ScoreDate[i] = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                }
                else
                {
                    m_ScoreDate[i] = DateTime.Now.ToString();
                }
                break;
            }
        }
    }

    public string GetDateTime(int idx)
    {
        if (idx < 0 || idx >= SCORE_NUM)
        {
            // Returns null here, while GetScore returns 0 for the same range error.
            return null;
        }
        return m_ScoreDate[idx];
    }

    public float volume
    {
        get
        {
            return m_Volume;
        }
        set
        {
            m_Volume = value;
        }
    }
    /// <summary>
    /// アチーブメントを取得します
    /// </summary>
    /// <returns>The achievement.</returns>
    /// <param name="index">Index.</param>
    public bool GetAchievement(int index)
    {
        // Achievements are 1-based: index 1 reads slot 0. No range check is made, so valid indexes
        // run 1 through 157.
        int id = index - 1;
        return m_Achievements[id];
    }
    /// <summary>
    /// アチーブメントをセットします
    /// </summary>
    /// <param name="achieve">Achievement.</param>
    /// <param name="flg">Flag.</param>
    public void SetAchievement(int achieve,bool flg)
    {
        int id = achieve - 1;
        m_Achievements[id] = flg;
    }

    public int playAdvertisement
    {
        get
        {
            return m_PlayAdvertisement;
        }
        set
        {
            m_PlayAdvertisement = value;
        }
    }

    public int playCount
    {
        get
        {
            return m_PlayCount;
        }
        set
        {
            m_PlayCount = value;
        }        
    }

    public uint totalScore
    {
        get
        {
            return m_TotalScore;
        }
        set
        {
            m_TotalScore = value;
        }
    }

    public uint maxScore
    {
        get
        {
            return m_MaxScore;
        }
        set
        {
            m_MaxScore = value;
        }
    }


    public uint GetCarCount(int id)
    {
        // Car IDs are 1-based, 1 through 30; out-of-range reads give 0 and SetCarCount ignores
        // them.
        if (id < 1 || id > CAR_NUM)
        {
            return 0;
        }
        return m_CarCount[id-1];
    }

    public void SetCarCount(int id,uint count)
    {
        if (id < 1 || id > CAR_NUM)
        {
            return;
        }
        m_CarCount[id-1] = count;
    }
    /// <summary>
    /// アチーブメントの達成数をカウント
    /// </summary>
    public int achieveCount
    {
        get
        {
            return m_AchieveCount;
        }
        set
        {
            m_AchieveCount = value;
        }
    }
    /// <summary>
    /// 最大コンボ数
    /// </summary>
    public uint MaxCombo
    {
        get { return m_MaxCombo; }
        set { m_MaxCombo = value;}
    }
    /// <summary>
    /// 開けた車の総数
    /// </summary>
    public uint TotalOpenCar
    {
        get { return m_TotalOpenCar; }
        set { m_TotalOpenCar = value; }
    }
    /// <summary>
    /// 最大同時開け
    /// </summary>
    public uint MaxOpenCar
    {
        get { return m_MaxOpenCar; }
        set { m_MaxOpenCar = value; }
    }
    /// <summary>
    /// キャラクター経験値
    /// </summary>
    public uint PlayerTip
    {
        // XOR applied twice restores the value: with key 0x0F, storing 5 keeps 10 in the field,
        // and reading gives 10 ^ 15 = 5.
        get { return m_PlayerTip ^ (uint)m_EncryptionKey; }
        set { m_PlayerTip = value ^ (uint)m_EncryptionKey; }
    }
    /// <summary>
    /// アイテムの追加コイン所持数
    /// </summary>
    public uint ItemContinueCoin
    {
        get { return m_ItemContinueCoin ^ (uint)m_EncryptionKey; }
        set { m_ItemContinueCoin = value ^ (uint)m_EncryptionKey; }        
    }
    /// <summary>
    /// アイテムのPowerUp所持数
    /// </summary>
    public uint ItemPowerUp
    {
        get { return m_ItemPowerUp ^ (uint)m_EncryptionKey; }
        set { m_ItemPowerUp = value ^ (uint)m_EncryptionKey; }
    }
    /// <summary>
    /// アイテムのTip2倍所持数
    /// </summary>
    public uint ItemDoubleTip
    {
        get { return m_ItemDoubleTip ^ (uint)m_EncryptionKey; }
        set { m_ItemDoubleTip = value ^ (uint)m_EncryptionKey; }
    }

    /// <summary>
    /// Copies field by field instead of replacing the object, so this instance keeps its own XOR
    /// key.
    /// </summary>
    public void SetSaveData(SaveData src)
    {
        if (src.ver != VERSION)
        {
            return;
        }

        for (int i = 0; i < SCORE_NUM; i++)
        {
            m_Score[i] = src.m_Score[i];
            m_ScoreDate[i] = src.m_ScoreDate[i];
        }
        m_Volume = src.m_Volume;
        // Copies only as many flags as the loaded array has, so a shorter saved array leaves the
        // remaining defaults.
        for (int i = 0; i < src.m_Achievements.Length; i++)
        {
            m_Achievements[i] = src.m_Achievements[i];
        }
        m_PlayAdvertisement = src.m_PlayAdvertisement;
        m_PlayCount = src.m_PlayCount;
        m_TotalScore = src.m_TotalScore;
        m_MaxOpenCar = src.m_MaxOpenCar;
        m_MaxScore = src.m_MaxScore;
        for (int i = 0; i < CAR_NUM; i++)
        {
            m_CarCount[i] = src.m_CarCount[i];
        }
        m_AchieveCount = src.m_AchieveCount;
        m_MaxCombo = src.m_MaxCombo;
        m_TotalOpenCar = src.m_TotalOpenCar;
        // These four arrive plain from the file, and the XorConverter call below applies this
        // instance's key.
        m_PlayerTip = src.m_PlayerTip;        
        m_ItemContinueCoin = src.m_ItemContinueCoin;
        m_ItemPowerUp = src.m_ItemPowerUp;
        m_ItemDoubleTip = src.m_ItemDoubleTip;

        XorConverter();
    }
    /// <summary>
    /// XOR暗号化キーのコンバータ
    /// </summary>
    public void XorConverter()
    {
        m_PlayerTip = m_PlayerTip ^ (uint)m_EncryptionKey;
        m_ItemContinueCoin = m_ItemContinueCoin ^ (uint)m_EncryptionKey;
        m_ItemPowerUp = m_ItemPowerUp ^ (uint)m_EncryptionKey;
        m_ItemDoubleTip = m_ItemDoubleTip ^ (uint)m_EncryptionKey;

    }
}

/// <summary>
/// データ保存管理クラス
/// </summary>
public class SaveDataManager : Singleton<SaveDataManager>
{
    /// <summary>
    /// Passphrase for PBKDF2; with each file's stored salt it yields the AES key.
    /// </summary>
    private static readonly string key = "SAVE_DATA_KEY_PLACEHOLDER";

    [SerializeField]
    private SaveData m_SaveData;
    /// <summary>
    /// Set in Awake; Save and Load both use it, so Awake must run first.
    /// </summary>
    private static string savePath;

    public SaveDataManager()
    {

    }

    public static SaveData GetSaveData()
    {
        SaveDataManager inst = SaveDataManager.GetInstance();
        return inst.m_SaveData;
    }

    protected override void Awake()
    {
        base.Awake();
        
        DontDestroyOnLoad();
        savePath = Application.persistentDataPath + "/save_opencar.dat";
        // A fresh SaveData gives this run a new XOR key and the defaults that a missing or
        // mismatched file leaves in place.
        m_SaveData = new SaveData();

        if (!File.Exists(savePath))
        {
            // A first run writes the defaults, so the Load below always finds a file.
            Save();
        }
        Load();
    }

    public static void Load()
    {
        // Reads the layout Save writes: Int32 salt length and salt, Int32 IV length and IV, then
        // Int32 ciphertext length and ciphertext.
        using (var fs = new FileStream(savePath, FileMode.Open, FileAccess.Read)){
            using (var br = new BinaryReader(fs))
            {
                int nsalt = br.ReadInt32();
                byte[] salt = br.ReadBytes(nsalt);
                int niv = br.ReadInt32();
                byte[] iv = br.ReadBytes(niv);
                int size = br.ReadInt32();
                byte[] data = br.ReadBytes(size);
                string json = null;
                Decrypto(data, salt, iv, out json);
                // Parsed into a separate object and merged through SetSaveData, which applies the
                // version check and the XOR key.
                SaveData loadSaveData = JsonUtility.FromJson<SaveData>(json);
                SaveDataManager inst = SaveDataManager.GetInstance();
                inst.m_SaveData.SetSaveData(loadSaveData);
            }
        }
    }

    public static void Save()
    {
        SaveDataManager inst = SaveDataManager.GetInstance();
        // Removes the XOR so the JSON holds plain values; the second call after writing restores
        // the keyed form.
        inst.m_SaveData.XorConverter();

        string json = JsonUtility.ToJson(inst.m_SaveData);
        byte[] data;
        byte[] salt;
        byte[] iv;
        Encrypto(out data, out salt, out iv, json);
        // FileMode.Create truncates any existing file, so each save rewrites the whole file.
        using (var fs = new FileStream(savePath, FileMode.Create, FileAccess.Write))
        {
            using (var bw = new BinaryWriter(fs))
            {
                bw.Write(salt.Length);
                bw.Write(salt);
                bw.Write(iv.Length);
                bw.Write(iv);
                bw.Write(data.Length);
                bw.Write(data);
            }
        }

        inst.m_SaveData.XorConverter();
    }

    private static void Encrypto(out byte [] data , out byte [] salt,out byte [] iv,string json)
    {
        using var aesManaged = CreateAesManaged();
        // Generates a new random 16-byte salt with 1000 iterations. Each save therefore gets a new
        // salt and IV, and both are written for Load.
        using var deriveBytes = new Rfc2898DeriveBytes(key,16, 1000);
        aesManaged.Key = deriveBytes.GetBytes(16);
        aesManaged.GenerateIV();
        iv = aesManaged.IV;
        salt = deriveBytes.Salt;
        byte[] buf= Encoding.UTF8.GetBytes(json);
        using (var t = aesManaged.CreateEncryptor()){
            using (var ms = new MemoryStream())
            {
                using (var cs = new CryptoStream(ms, t, CryptoStreamMode.Write))
                {
                    cs.Write(buf, 0, buf.Length);
                    // Writes the final PKCS7-padded block; without it, data would lack the last
                    // block.
                    cs.FlushFinalBlock();
                    data = ms.ToArray();
                }
            }
        }
    }

    private static void  Decrypto(byte[] data,byte [] salt,byte [] iv,out string json)
    {
        using var aesManaged = CreateAesManaged();
        // The same passphrase, the file's salt and 1000 iterations reproduce the key Encrypto
        // derived.
        using var deriveBytes = new Rfc2898DeriveBytes(key, salt, 1000);
        aesManaged.Key = deriveBytes.GetBytes(16);
        aesManaged.IV = iv;
        using (var t = aesManaged.CreateDecryptor())
        {
            using (var ms = new MemoryStream(data))
            {
                using (var cs = new CryptoStream(ms, t, CryptoStreamMode.Read))
                {
                    // PKCS7 only adds bytes, so the ciphertext length bounds the plaintext: 100
                    // JSON bytes encrypt to 112, leaving 12 spare bytes.
                    byte[] buf = new byte[data.Length];
                    // With throwOnEndOfStream false, reading stops where the decrypted data ends.
                    // The spare zero bytes are then trimmed off the string.
                    cs.ReadAtLeast(buf, buf.Length, false);
                    json = Encoding.UTF8.GetString(buf).Trim('\0');
                }
            }
        }
    }

    /// <summary>
    /// Sets AES with 128-bit blocks and keys, CBC mode and PKCS7 padding; Encrypto and Decrypto
    /// share it, so both sides stay matched.
    /// </summary>
    private static AesManaged CreateAesManaged()
    {
        var aesManaged = new AesManaged();
        aesManaged.BlockSize = 128;
        aesManaged.KeySize = 128;
        aesManaged.Mode = CipherMode.CBC;
        aesManaged.Padding = PaddingMode.PKCS7;
        return aesManaged;
    }
}
