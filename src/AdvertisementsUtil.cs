/*
 * Wraps Unity Ads video playback. Play shows the default placement and calls the action that
 * matches the result, ignoring any action left null.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdvertisementsUtil
{
	public static bool IsSupported{
		get{ return Advertisement.isSupported; }
	}

	public static bool IsReady{
		get{ return Advertisement.IsReady (); }
	}

	public static void Play(System.Action ActFinish = null, System.Action ActSkip = null, System.Action ActFail = null){
		System.Action<ShowResult> callback = (ShowResult result) =>
		{
			// 広告の結果で返す処理を分ける
			if (result == ShowResult.Finished){
				// 動画を最後まで見た時の処理
				if( ActFinish != null){
					ActFinish();
				}
			}else if (result == ShowResult.Skipped){
				// 動画をスキップした時の処理
				if( ActSkip != null){
					ActSkip();
				}
			}else if (result == ShowResult.Failed){
				if( ActFail != null){
					ActFail();
				}
			}
		};

		// Showメソッドの引数にShowOptions型のオブジェクトを渡し、結果を扱う処理を受け取る
		ShowOptions options = new ShowOptions
		{
			resultCallback = callback
		};

		// A null placement id asks Unity Ads for the default placement, and the callback runs once
		// the ad closes or fails.
		Advertisement.Show(null,options);
	}
}
