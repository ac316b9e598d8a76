/*
 * Keeps the money and the remove-ads flag as integers in PlayerPrefs under fixed keys.
 */
using UnityEngine;

public static class Level
{
	public static int GetMoney()
	{
		return PlayerPrefs.GetInt("money");
	}

	public static void SetMoney(int money)
	{
		PlayerPrefs.SetInt("money", money);
	}

	public static void SetRemoveAds(int remove_ads)
	{
		PlayerPrefs.SetInt("remove_ads", remove_ads);
	}
}
