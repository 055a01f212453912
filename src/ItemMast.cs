/*
 * Item row with an ID, a tag and a price, plus its JsonUtility list wrapper.
 */
using System.Collections.Generic;

[System.Serializable]
public class ItemMast
{
	public int itemID;
	public string tag;
	public int price;
}

[System.Serializable]
public class ItemMastContainer
{
	public List<ItemMast> item;
}
