/*
 * Game-wide constants; SCORE_LIMIT is a uint because 4,000,000,000 exceeds int's maximum.
 */
using UnityEngine;

public class GameDefain
{
	public const int CAR_TYPE_NUM = 30;
    public const int SCORE_RANKING_MAX = 10;
	public const int ACHIEVE_NUM = 157;
	public const string CAR_TYPE_LIMOUSI = "LIMOUSI";

	public const uint SCORE_LIMIT = 4000000000u;
}
