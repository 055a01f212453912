/*
 * Tracks one play's remaining time, score, combo and opened-car count, then folds them into the
 * save data and unlocks achievements. GameCombo and GameScore store each counter XORed with its
 * own key from GlobalMgr.GetKey, and their properties undo the XOR on read. MainInfo's event
 * methods (SuccessOpenCar, MissCar and the rest) adjust the remaining seconds and forward to
 * GameScore. Its Check and Add methods compare this play with SaveDataManager's data and write the
 * results back. GameScore keeps three records of the score: a running total, a dummy total and a
 * per-hit buffer, which CheckScore compares.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GameCombo{
	/// <summary>
	/// The uint fields below hold the stored form; read and write them only through the matching
	/// properties.
	/// </summary>
	long	m_MaxComboEncryptionKey;
	long	m_ComboEncryptionKey;
	long	m_BonusEncryptionKey;

	uint	m_Combo;
	uint	m_ComboBonus;
	uint	m_MaxCombo;

	/// <summary>
	/// Keys are drawn before the setters run, because each setter XORs with the key current at that
	/// moment. Changing a key afterwards would scramble the value it guards.
	/// </summary>
	public GameCombo()
	{
		m_ComboEncryptionKey = GlobalMgr.GetKey();
		m_BonusEncryptionKey = GlobalMgr.GetKey();
		Combo = 0;
		ComboBonus = 0;
		MaxCombo = 0;
	}

	/// <summary>
	/// The key is cast to uint, so only its low 32 bits mask the value, and get returns exactly
	/// what set stored.
	/// </summary>
	public uint Combo{
		get{return(m_Combo ^ (uint)m_ComboEncryptionKey);}
		set{m_Combo = value^ (uint)m_ComboEncryptionKey;}
	}
	public uint ComboBonus{
		get{return(m_ComboBonus ^ (uint)m_BonusEncryptionKey);}
		set{m_ComboBonus = value^ (uint)m_BonusEncryptionKey;}
	}
	public uint MaxCombo{
		get{return(m_MaxCombo ^ (uint)m_MaxComboEncryptionKey);}
		set{m_MaxCombo = value^ (uint)m_MaxComboEncryptionKey;}
	}

	/// <summary>
	/// The bonus starts at 10 and adds, for steps 1 to Combo-1, 3 per step for steps 1-10, 2 for
	/// steps 11-30 and 1 for steps 31-50. Combo 0 or 1 gives 10, and Combo 5 gives 22. The result
	/// is also stored in ComboBonus.
	/// </summary>
	public uint ComboRate(){
		uint ret = 10;
		uint count = Combo;
		// Capping at 51 makes 100 the largest bonus: 10 + 30 + 40 + 20.
		if(count > 51){count = 51;}

		for(int i = 1;i < count;i++){
			uint b = 3;
			if(i >= 11){b = 2;}
			if(i >= 31){b = 1;}
			ret += b;
		}

		ComboBonus = ret;
		return ComboBonus;
	}
}

[System.Serializable]
public class GameScore{
	/// <summary>
	/// One scored hit, kept so BufferScore can rebuild the total from its inputs.
	/// </summary>
	[System.Serializable]
	public class GameSocreBuffer{
		public enum eBuffer{
			Type = 0,
			Flg,
			Bonus
		};

		long m_TypeEncryptionKey;
		long m_FlgEncryptionKey;
		long m_BonusEncryptionKey;

		uint m_Type;
		uint m_Flg;
		uint m_Bonus;

		/// <summary>
		/// Until SetBuffer runs, the stored fields are 0, so each getter returns its key's low bits
		/// rather than 0.
		/// </summary>
		public GameSocreBuffer()
		{
			m_TypeEncryptionKey = GlobalMgr.GetKey();
			m_FlgEncryptionKey = GlobalMgr.GetKey();
			m_BonusEncryptionKey = GlobalMgr.GetKey();
		}

		public uint Type{
			get{return(m_Type ^ (uint)m_TypeEncryptionKey);}
			set{m_Type = value^ (uint)m_TypeEncryptionKey;}
		}
		public uint Flg{
			get{return(m_Flg ^ (uint)m_FlgEncryptionKey);}
			set{m_Flg = value^ (uint)m_FlgEncryptionKey;}
		}
		public uint Bonus{
			get{return(m_Bonus ^ (uint)m_BonusEncryptionKey);}
			set{m_Bonus = value^ (uint)m_BonusEncryptionKey;}
		}
		/// <summary>
		/// Takes type before flg, the reverse of CalcScore's parameter order.
		/// </summary>
		public void SetBuffer(uint type,uint flg,uint bonus)
		{
			Type = type;
			Flg = flg;
			Bonus = bonus;
		}
	}
	/// <summary>
	/// m_DummyScroe is a second running total updated alongside m_Scroe, so CheckScore can compare
	/// the two.
	/// </summary>
	long m_EncryptionKey;
	long m_DummyEncryptionKey;
	long m_OpenCarEncryptionKey;

	uint m_DummyScroe;
	uint m_Scroe;
	uint m_OpenCar;

	GameCombo m_Combo;
	List<GameSocreBuffer> m_Buffer;

	public GameScore()
	{
		m_EncryptionKey = GlobalMgr.GetKey();
		m_DummyEncryptionKey = GlobalMgr.GetKey();
		m_OpenCarEncryptionKey = GlobalMgr.GetKey();
		_Score = 0;
		_Dummy = 0;
		_OpenCar = 0;
		m_Combo = new GameCombo();
		m_Buffer = new List<GameSocreBuffer>();
	}

	/// <summary>
	/// Public access is read-only; every change goes through the private underscore properties,
	/// which apply the XOR.
	/// </summary>
	public uint Score
	{
		get{return _Score;}
	}
	public uint Dummy
	{
		get{return _Dummy;}
	}
	public uint Combo
	{
		get{return m_Combo.Combo;}
	}
	public uint MaxCombo
	{
		get{return m_Combo.MaxCombo;}
	}
	public uint OpenCar
	{
		get{return _OpenCar;}
	}

	private uint _Score{
		get{return m_Scroe ^ (uint)m_EncryptionKey;}
		set{m_Scroe = value ^ (uint)m_EncryptionKey;}
	}
	private uint _Dummy{
		get{return m_DummyScroe ^ (uint)m_DummyEncryptionKey;}
		set{m_DummyScroe = value ^ (uint)m_DummyEncryptionKey;}
	}
	private uint _Combo{
		get{return m_Combo.Combo;}
		set{m_Combo.Combo = value;}
	}
	private uint _MaxCombo{
		get{return m_Combo.MaxCombo;}
		set{m_Combo.MaxCombo = value;}
	}
	private uint _OpenCar{
		get{return m_OpenCar ^ (uint)m_OpenCarEncryptionKey;}
		set{m_OpenCar = value ^ (uint)m_OpenCarEncryptionKey;}
	}



	/// <summary>
	/// flg is 1 for a car opened in crazy mode, and type is 1 for a limousine; each multiplies the
	/// hit's score by 10.
	/// </summary>
	public void AddScoreCar(CarControl car)
	{
		CarMast carmast = MasterDBManager.GetCarMast(car.GetID());
		uint flg = car.GetCrazyOpen() ? 1u:0u;
		uint type = carmast.type == GameDefain.CAR_TYPE_LIMOUSI ? 1u:0u;

		AddScore(flg,type);
	}

	/// <summary>
	/// Returns true only when the running total, the dummy total and the total rebuilt from the
	/// buffer all agree. Otherwise it zeroes score, max combo and opened-car count, leaving the
	/// dummy total, the current combo and the buffer as they were.
	/// </summary>
	public bool CheckScore()
	{
		if(_Score == _Dummy && _Score == BufferScore())
		{
			return true;
		}

		_Score = 0;
		_MaxCombo = 0;
		_OpenCar = 0;
		return false;
	}


/// <summary>
/// The combo is raised before ComboRate runs, so the first hit of a chain sees Combo 1 and bonus
/// 10. A crazy-open limousine then scores 10 × 10 × 10 = 1000.
/// </summary>
private void AddScore(uint flg,uint type)
	{
		AddCombo();
		uint bonus = m_Combo.ComboRate();

		_Score += CalcScore(flg,type,bonus);
		_Dummy += CalcScore(flg,type,bonus);

		GameSocreBuffer buffer = new GameSocreBuffer();
		buffer.SetBuffer(type,flg,bonus);

		m_Buffer.Add(buffer);

		// Clamping after every hit yields the same value as clamping the buffer sum once, so the
		// three totals still match after the limit is reached.
		_Score = CheckScoreLimit(_Score);
		_Dummy = CheckScoreLimit(_Dummy);
	}

	private uint BufferScore()
	{
		uint score = 0;

		for(int i = 0;i < m_Buffer.Count;i++)
		{
			score += CalcScore(m_Buffer[i].Flg,m_Buffer[i].Type,m_Buffer[i].Bonus);
		}

		score = CheckScoreLimit(score);

		return score;
	}

	/// <summary>
	/// Each nonzero flag multiplies by 10: flg 1, type 0 and bonus 22 give 220.
	/// </summary>
	private uint CalcScore(uint flg,uint type,uint bonus)
	{
		uint f = flg !=0 ? 10u:1u;
		uint t = type !=0 ? 10u:1u;

		return f*t*bonus;
	}

	/// <summary>
	/// Public so the combo can grow without scoring, as AvoidBuffalo does.
	/// </summary>
	public void AddCombo()
	{
		_Combo++;
	}
	/// <summary>
	/// MaxCombo changes only here, so a chain that is still running is not counted until a miss
	/// ends it.
	/// </summary>
	public void ComboMiss()
	{
		if(_Combo > _MaxCombo)
		{
			_MaxCombo = _Combo;
		}

		_Combo = 0;
	}
	public void AddOpenCar()
	{
		_OpenCar++;
	}

	private uint CheckScoreLimit(uint score)
	{
		if(score > GameDefain.SCORE_LIMIT)
		{
			score = GameDefain.SCORE_LIMIT;
		}

		return score;
	}
}

[System.Serializable]
public class MainInfo {
	/// <summary>
	/// SEC_MAX_INV must stay equal to 1 / SEC_MAX, because GetSecRate multiplies by it.
	/// </summary>
	public const float SEC_MAX = 10.0f;
	public const float SEC_MAX_INV = 0.1f;

	public const float ADD_SEC = 4.0f;
	public const float ADD_SEC_HIT = 2.6f;
	public const float ADD_SEC_CRAZY = 3.9f;
	public const float ADD_SEC_BUFFALO = 4.0f;

	public const float SUB_SEC = 2.3f;
	public const float SUB_SEC_SWING = 1.6f;
	public const float SUB_SEC_MISS = 2.8f;

	/// <summary>
	/// Remaining seconds; the methods here keep it between 0 and SEC_MAX.
	/// </summary>
	public float m_Sec;
	public bool  IsMiss{
							get;
							set;
	}
	private int m_FinishCause;

	/// <summary>
	/// Extra seconds per hit, picked by AddSecCombo according to how many cars have been opened so
	/// far.
	/// </summary>
	private float[] m_TimeBonus = new float[]{3.0f,2.3f,1.8f,1.3f,0.0f};

	/// <summary>
	/// Indexed by car id, so any id passed to AddCarCount must be below 31;
	/// CheckIndividualOpenCarNum does not read slot 0.
	/// </summary>
	private uint[] m_IndividualOpenCarNum = new uint[31];	//個々の車を開けた回数

	public uint ComboCont {
		get{return m_GameScore.Combo;}
	}
	public uint ComboMax {
		get{return m_GameScore.MaxCombo;}
	}

	public int FinishCause {
		get{return(m_FinishCause);}
	}
	public uint Score {
		get{return (m_GameScore.Score);}
	}
	public uint OpenCar {
		get{return (m_GameScore.OpenCar);}
	}
	public GameScore m_GameScore;

	/// <summary>
	/// Each flag reads the save data afresh on every access; a value of 1 means the item is held.
	/// </summary>
	public bool m_ContinueCoinFlg{ get { return (1 == SaveDataManager.GetSaveData().ItemContinueCoin); } }
	public bool m_Item2Flg { get { return (1 == SaveDataManager.GetSaveData().ItemPowerUp); } }
	public bool m_DoubleCoinFlg { get { return (1 == SaveDataManager.GetSaveData().ItemDoubleTip); } }

	public MainInfo() {
		InitSec();
		IsMiss = false;
		m_FinishCause = 0;
		m_GameScore = new GameScore();
	}

	public void InitSec() {
		m_Sec = SEC_MAX;
	}

	public void AddSec(float sec) {
		m_Sec += sec;
		if(m_Sec > SEC_MAX) { m_Sec = SEC_MAX; }
	}

	public void SubSec(float sec) {
		m_Sec -= sec;
		if(m_Sec < 0.0f) { m_Sec = 0.0f; }
	}

	/// <summary>
	/// Adds sec plus a bonus chosen by OpenCar (under 6: 3.0, 6-9: 2.3, 10-14: 1.8, 15-19: 1.3,
	/// then 0), capped at SEC_MAX. For example, a crazy open with 7 cars already opened adds 3.9 +
	/// 2.3 = 6.2.
	/// </summary>
	public void AddSecCombo(float sec)
	{
		float t = 0.0f;
		if(OpenCar < 6)
			t = m_TimeBonus[0];
		else if(6 <= OpenCar && OpenCar < 10)
			t = m_TimeBonus[1];
		else if(10 <= OpenCar && OpenCar < 15)
			t = m_TimeBonus[2];
		else if(15 <= OpenCar && OpenCar < 20)
			t = m_TimeBonus[3];
		else
			t = m_TimeBonus[4];

		m_Sec += sec + t;
		if(m_Sec > SEC_MAX) { m_Sec = SEC_MAX; }
	}

	/// <summary>
	/// Subtracts this frame's GameTime delta, clamped at 0, and returns true once time has run out.
	/// </summary>
	public bool UpdateSec() {
		m_Sec -= GameTime.deltaTime;
		if(m_Sec < 0.0f) { m_Sec = 0.0f; }
		return(IsEnd());
	}

	/// <summary>
	/// Remaining time as a 0-1 fraction of SEC_MAX; 4 seconds gives 0.4.
	/// </summary>
	public float GetSecRate() {
		return(m_Sec * SEC_MAX_INV);
	}

	public bool IsEnd() {
		return(m_Sec <= 0.0f);
	}

	/// <summary>
	/// The order matters. The time bonus uses OpenCar before this car is counted, then AddScore
	/// raises the combo and adds points, and only then is the open counted.
	/// </summary>
	public void SuccessOpenCar(CarControl car) {
		if(car.GetCrazyOpen() == true)
		{
			AddSecCombo(ADD_SEC_CRAZY);
		}
		else
		{
			AddSecCombo(ADD_SEC_HIT);
		}
		AddScore(car);

		m_GameScore.AddOpenCar();
	}

	/// <summary>
	/// Adds time and extends the combo without adding points or a buffer entry.
	/// </summary>
	public void AvoidBuffalo() {
		AddSec(ADD_SEC_BUFFALO);
		m_GameScore.AddCombo();
	}

	public void MissCar() {
		SubSec(SUB_SEC_MISS);
		m_GameScore.ComboMiss();
	}

	public void MissSwing() {
		SubSec(SUB_SEC_SWING);
		m_GameScore.ComboMiss();
	}

	/// <summary>
	/// Costs no time; it only sets IsMiss and breaks the combo.
	/// </summary>
	public void MissBuffalo() {
		IsMiss = true;
		m_GameScore.ComboMiss();
	}

	public void AddScore(CarControl car) {
		m_GameScore.AddScoreCar(car);
	}
	// プレイ回数を加算
	public void AddPlayCount() {
		// On every call, unlocks each play-count achievement whose threshold is at or below the
		// new count; UnLockAchieve skips any already unlocked.
		SaveData saveData = SaveDataManager.GetSaveData();
		int count = saveData.playCount;

		count += 1;

		List<AchievementMast> list = MasterDBManager.GetAllPlayCountAchieveMast();

		for(int i = 0;i < list.Count;i++)
		{
			if(list[i].count <= count)
			{
				UnLockAchieve(list[i].achieveID);
			}
		}

		saveData.playCount = count;
	}

	public void AddCarCount(int id)
	{
		m_IndividualOpenCarNum[id]++;
	}

	/// <summary>
	/// Adds this play's per-car counts for ids 1 to 30 to the saved totals and unlocks any car
	/// achievements now reached. The array is not cleared, so a second call adds the same counts
	/// again.
	/// </summary>
	public void CheckIndividualOpenCarNum()
	{
		SaveData saveData = SaveDataManager.GetSaveData();
		for(int i = 1;i < m_IndividualOpenCarNum.Length;i++)
		{
			uint count = saveData.GetCarCount(i);
			count += m_IndividualOpenCarNum[i];
			List<AchievementMast> list = MasterDBManager.GetCarAchieveMast(i);
			for(int j = 0;j < list.Count;j++)
			{
				if(list[j].count <= count)
				{
					UnLockAchieve(list[j].achieveID);
				}
			}
			saveData.SetCarCount(i,count);
		}
	}

	public void AddTotalScore()
	{
		SaveData saveData = SaveDataManager.GetSaveData();
		uint score = saveData.totalScore;

		// Comparing the headroom left below SCORE_LIMIT with Score keeps the addition from
		// overflowing. When the score does not fit, the total saturates at the limit.
		if(GameDefain.SCORE_LIMIT - score > Score)
		{
			score += Score;
		}
		else
		{
			score = GameDefain.SCORE_LIMIT;
		}

		List<AchievementMast> list = MasterDBManager.GetAllTotalScoreAchieveMast();

		for(int i = 0;i < list.Count;i++)
		{
			if(list[i].count <= score)
			{
				UnLockAchieve(list[i].achieveID);
			}
		}

		saveData.totalScore = score;
	}

	/// <summary>
	/// Returns true on a new record and only then checks max-score achievements. maxScore is
	/// rewritten either way, and SetScore always receives this play's score.
	/// </summary>
	public bool CheckMaxScore()
	{
		bool flg = false;
		SaveData saveData = SaveDataManager.GetSaveData();
		uint score = saveData.maxScore;

		if(score < Score)
		{
			flg = true;
			score = Score;
			List<AchievementMast> list = MasterDBManager.GetAllMaxScoreAchieveMast();

			for(int i = 0;i < list.Count;i++)
			{
				if(list[i].count <= score)
				{
					UnLockAchieve(list[i].achieveID);
				}
			}
		}

		saveData.maxScore = score;
		saveData.SetScore(Score);

		return flg;
	}

	/// <summary>
	/// Compares against ComboMax, which holds only chains ended by ComboMiss; the saved value
	/// changes only on a new record.
	/// </summary>
	public bool CheckCombo()
	{
		bool flg = false;
		SaveData saveData = SaveDataManager.GetSaveData();
		uint combo = saveData.MaxCombo;

		if(combo < ComboMax)
		{
			flg = true;
			combo = ComboMax;
			List<AchievementMast> list = MasterDBManager.GetAllComboAchieveMast();

			for(int i = 0;i < list.Count;i++)
			{
				if(list[i].count <= combo)
				{
					UnLockAchieve(list[i].achieveID);
				}
			}

			saveData.MaxCombo = combo;
		}

		return flg;
	}

	/// <summary>
	/// Adds this play's opened cars to the saved total and unlocks each total-opened achievement
	/// now reached.
	/// </summary>
	public void CheckOpenCar()
	{
		SaveData saveData = SaveDataManager.GetSaveData();
		uint openCar = saveData.TotalOpenCar;

		openCar += OpenCar;

		List<AchievementMast> list = MasterDBManager.GetAllTotalOpenCarAchieveMast();

		for(int i = 0;i < list.Count;i++)
		{
			if(list[i].count <= openCar)
			{
				UnLockAchieve(list[i].achieveID);
			}
		}

		saveData.TotalOpenCar = openCar;
	}

	/// <summary>
	/// Saves a new single-play record for opened cars and returns true when one is set; it unlocks
	/// no achievements.
	/// </summary>
	public bool CheckOpenCarOneGame()
	{
		bool flg = false;
		SaveData saveData = SaveDataManager.GetSaveData();
		uint openCar = saveData.MaxOpenCar;

		if(openCar < OpenCar)
		{
			flg = true;
			saveData.MaxOpenCar = OpenCar;
		}

		return flg;
	}

	/// <summary>
	/// A held double-coin item doubles the payout and is used up here.
	/// </summary>
	public void CheckPlayerTip()
	{
		SaveData saveData = SaveDataManager.GetSaveData();
		uint tip = saveData.PlayerTip;

		uint addPoint = Score;
		if( m_DoubleCoinFlg )
		{
			addPoint *= 2;
			UseItemDoubleTip();
		}

		// Checks the headroom before adding. For example, a saved 3,999,999,000 with a payout of
		// 2,000 leaves only 1,000, so tip is set to the 4,000,000,000 cap.
		if(4000000000 - tip > addPoint)
		{
			tip += addPoint;
		}
		else
		{
			tip = 4000000000;
		}

		saveData.PlayerTip = tip;
	}

	/// <summary>
	/// Marks an achievement, raises achieveCount, then unlocks any achievement-count achievements
	/// now reached by calling itself.
	/// </summary>
	private void UnLockAchieve(int id)
	{
		SaveData saveData = SaveDataManager.GetSaveData();

		// This early return keeps each achievement counted once and ends the recursion, because a
		// re-entered id is already set.
		if(saveData.GetAchievement(id))
		{
			return;
		}

		saveData.SetAchievement(id,true);
		int count = saveData.achieveCount;
		count++;
		saveData.achieveCount = count;

		List<AchievementMast> list = MasterDBManager.GetAllAchievementAchieveMast();

		for(int i = 0;i < list.Count;i++)
		{
			if(list[i].count <= count)
			{
				UnLockAchieve(list[i].achieveID);
			}
		}
	}

	/// <summary>
	/// Clears the item, so m_DoubleCoinFlg reads false afterwards.
	/// </summary>
	public void UseItemDoubleTip()
	{
		SaveData saveData = SaveDataManager.GetSaveData();
		saveData.ItemDoubleTip = 0;
	}

	/// <summary>
	/// Clears the item, so m_Item2Flg reads false afterwards.
	/// </summary>
	public void UseItem2()
	{
		SaveData saveData = SaveDataManager.GetSaveData();
		saveData.ItemPowerUp = 0;
	}

	public void SetFinishCause(int cause) {
		m_FinishCause = cause;
	}
}
