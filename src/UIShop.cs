/*
 * Runs the item shop window. It must sit on a GameObject that also carries a UISetupObject, whose
 * button clicks go to OnClick. The window shows the coin total, item prices from the master data
 * and a check mark on each option that is unavailable. A paid item can be bought only while the
 * player holds none of it, and the free option grants a random unheld item after an ad. Buy
 * changes the save, then refreshes all three displays and saves.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShop : MonoBehaviour
{

	/// <summary>
	/// Ordinals double as master item ids (Continue 1, Power 2, DoubleCoin 3), so reordering the
	/// enum changes the price lookups.
	/// </summary>
	private enum eShopType
	{
		Free,			// フリー広告アイテム
		Continue,		// コンテニューアイテム
		Power,			// おかかパワーアップアイテム
		DoubleCoin,		// コイン２倍アイテム
	}

	private UISetupObject m_UISetupObj = null;
	private Text m_TipTxt = null;					// 所持金数


	//--------------------------------------------------------------------------
	void Awake() 
	{
		// Looked up on this GameObject rather than on a spawned child, so the shop prefab must
		// include UISetupObject.
		m_UISetupObj = gameObject.GetComponent<UISetupObject>();
		m_UISetupObj.SetOnClickButton( OnClick );

		m_TipTxt = m_UISetupObj.Find("null/window/coin/Text_num").GetComponent<Text>();

		SetPlayerMoney();
		SetPrice();
		SetCheck();
	}

	//--------------------------------------------------------------------------
	void Update()
	{
		//escで閉じる
		if( GameInput.GetKeyEscape() )
		{
			Object.Destroy( this.gameObject );
		}
	}

	//-----------------------------------------------------------------------
	void OnClick(string value)
	{
		SaveData save = SaveDataManager.GetSaveData();
		if( value == "free" ) 
		{ 
			// The free option needs an ad that is ready and supported, and a non-zero
			// playAdvertisement counter.
			if( !( AdvertisementsUtil.IsReady && AdvertisementsUtil.IsSupported ) ) { return; }
			if( save.playAdvertisement != 0 )
			{
				// The counter is cleared before the ad plays, so the option counts as used even if
				// the reward callback never runs.
				save.playAdvertisement = 0;
				AdvertisementsUtil.Play( 
					() => { Buy( eShopType.Free ); }, null, null );
				// Refreshes the check mark at once; Buy refreshes again when the reward arrives.
				SetCheck();
			}
		}
		else if( value == "item1" ) 
		{ 
			if( save.ItemContinueCoin == 0u )
			{
				Buy( eShopType.Continue );
				// The sound plays once Buy is called, whether or not the player could afford the
				// item.
				SoundManager.PlaySE("SE_SWITCH");
			}
		}
		else if( value == "item2" ) 
		{ 
			if( save.ItemPowerUp == 0u )
			{
				Buy( eShopType.Power );
				SoundManager.PlaySE("SE_SWITCH");
			}
		}
		else if( value == "item3" ) 
		{
			if( save.ItemDoubleTip == 0u )
			{
				Buy( eShopType.DoubleCoin );
				SoundManager.PlaySE("SE_SWITCH");
			}
		}
		else if( value == "close" ) 
		{ 
			Object.Destroy( this.gameObject );
			// Destroy is deferred to the end of the frame, so this sound call still runs.
			SoundManager.PlaySE("SE_SWITCH");
		}
	}

	//--------------------------------------------------------------------------
	private void SetPlayerMoney()
	{
		SaveData save = SaveDataManager.GetSaveData();
		m_TipTxt.text = save.PlayerTip.ToString();
	}

	//--------------------------------------------------------------------------
	private void SetPrice()
	{
		Text free = m_UISetupObj.Find("null/window/winin/mask/list/ui09_shoplist1/Text_num").GetComponent<Text>();
		Text item1 = m_UISetupObj.Find("null/window/winin/mask/list/ui09_shoplist2/Text_num").GetComponent<Text>();
		Text item2 = m_UISetupObj.Find("null/window/winin/mask/list/ui09_shoplist3/Text_num").GetComponent<Text>();
		Text item3 = m_UISetupObj.Find("null/window/winin/mask/list/ui09_shoplist4/Text_num").GetComponent<Text>();

		free.text = "Free";
		// Prices come from the master item rows that match the enum ordinals.
		item1.text = MasterDBManager.GetItemMast( (int)eShopType.Continue ).price.ToString();
		item2.text = MasterDBManager.GetItemMast( (int)eShopType.Power ).price.ToString();
		item3.text = MasterDBManager.GetItemMast( (int)eShopType.DoubleCoin ).price.ToString();
	}

	//--------------------------------------------------------------------------
	private void SetCheck()
	{
		SaveData save = SaveDataManager.GetSaveData();

		GameObject checkFree = m_UISetupObj.Find("null/window/winin/mask/list/ui09_shoplist1/check");
		GameObject checkitem1 = m_UISetupObj.Find("null/window/winin/mask/list/ui09_shoplist2/check");
		GameObject checkitem2 = m_UISetupObj.Find("null/window/winin/mask/list/ui09_shoplist3/check");
		GameObject checkitem3 = m_UISetupObj.Find("null/window/winin/mask/list/ui09_shoplist4/check");

		// Without a usable ad, the free option always shows as taken.
		if( !( AdvertisementsUtil.IsReady && AdvertisementsUtil.IsSupported ) ) 
		{ 
			checkFree.SetActive( true );
		}
		else
		{
			checkFree.SetActive( save.playAdvertisement == 0 );
		}

		// A check means the item is held, which also blocks buying another.
		checkitem1.SetActive( !(save.ItemContinueCoin == 0u) );
		checkitem2.SetActive( !(save.ItemPowerUp == 0u) );
		checkitem3.SetActive( !(save.ItemDoubleTip == 0u) );
	}

	//-----------------------------------------------------------------------
	private void Buy( eShopType type )
	{
		SaveData save = SaveDataManager.GetSaveData();

		switch (type)
		{
		case eShopType.Free: 
		{
			int[] idxList = new int[3]; 
			int num = 0;

			// Lists the unheld items and picks one uniformly; if all three are held, nothing is
			// granted.
			if(save.ItemContinueCoin == 0u){ idxList[ num ] = 1; num++; }
			if(save.ItemPowerUp == 0u){ idxList[ num ] = 2; num++; }
			if(save.ItemDoubleTip == 0u){ idxList[ num ] = 3; num++; }

			if(num == 0) { break; }

			int r = Random.Range( 0, num );

			if(idxList[ r ] == 1){ save.ItemContinueCoin ++; }
			if(idxList[ r ] == 2){ save.ItemPowerUp ++; }
			if(idxList[ r ] == 3){ save.ItemDoubleTip ++; }
			break;
		}

		case eShopType.Continue:
			// Price check: for example, 500 coins and price 300 leaves 200 coins and one item,
			// while 200 coins and price 300 changes nothing.
			if( (long)save.PlayerTip >= MasterDBManager.GetItemMast( (int)eShopType.Continue ).price )
			{
				save.PlayerTip -= (uint)MasterDBManager.GetItemMast( (int)eShopType.Continue ).price;
				save.ItemContinueCoin ++;
			}
			break;

		case eShopType.Power:
			if( (long)save.PlayerTip >= MasterDBManager.GetItemMast( (int)eShopType.Power ).price  )
			{
				save.PlayerTip -= (uint)MasterDBManager.GetItemMast( (int)eShopType.Power ).price;
				save.ItemPowerUp ++;
			}
			break;

		case eShopType.DoubleCoin:
			if( (long)save.PlayerTip >= MasterDBManager.GetItemMast( (int)eShopType.DoubleCoin ).price  )
			{
				save.PlayerTip -= (uint)MasterDBManager.GetItemMast( (int)eShopType.DoubleCoin ).price;
				save.ItemDoubleTip ++;
			}
			break;

		}


		// The displays refresh and the save is written even when nothing was bought.
		SetPlayerMoney();
		SetPrice();
		SetCheck();

		SaveDataManager.Save();

	}

}
