/*
 * Letterboxes or pillarboxes the main camera so its viewport keeps a 960x540 aspect on any screen.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{

	private float  mAndTargetWidth = 960f;        // 作成時の解像度, Inspector 上で変更可能にしても良い変数
	private float  mAndTargetHeight = 540f;        // 作成時の解像度, Inspector 上で変更可能にしても良い変数


	void Awake()
	{
		float  targetAspect = mAndTargetWidth / mAndTargetHeight;
		float  windowAspect = (float)Screen.width / (float)Screen.height;
		float  scaleheight = windowAspect / targetAspect;

		Rect  rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);

		// For a 1280x960 screen, 1.333/1.778 gives 0.75, so the view is 0.75 tall starting at y
		// 0.125. For 2400x1080 the ratio is 1.25, giving width 0.8 starting at x 0.1.
		if (scaleheight < 1.0f)
		{
			rect.x = 0.0f;
			rect.width = 1.0f;
			rect.y = (1.0f - scaleheight) / 2.0f;
			rect.height = scaleheight;
		}
		else
		{
			float  scalewidth = 1.0f / scaleheight;

			rect.x = (1.0f - scalewidth) / 2.0f;
			rect.width = scalewidth;
			rect.y = 0.0f;
			rect.height = 1.0f;
		}

		Camera.main.rect = rect;
	}

}
