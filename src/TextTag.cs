/// <summary>
/// ローカライズテキストのタグ（値が LocalTextMast の行番号）
/// </summary>
public enum TextTag
{
	COMMON_DUMMY = 0,
	COMMON_OK,
	RMC_SCORE_SUCCESS,
	RMC_SCORE_FAILED,
	RMC_BUTTON_RANKING,
	RMC_BUTTON_R1APP,
}
