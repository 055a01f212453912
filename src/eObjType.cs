/// <summary>
/// 走行オブジェクトの種類
/// </summary>
public enum eObjType
{
	None,
	Car,
	Buffalo,
}
