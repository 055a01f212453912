/*
 * Forwards a text tag to the master database's localized text lookup.
 */
using UnityEngine;

public static class TextManager
{
    public static string GetText(TextTag tag)
	{
		return MasterDBManager.GetLocalText(tag);
	}
}
