/*
 * Holds the pause menu's labels; UpdateStats rewrites the money label from the saved money.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour
{
	public Text money_text;
	public Text price_money0;
	public Text price_money1;
	public Text price_money2;
	public Text price_money3;
	public Text price_money4;
	public Text price_ads;

	public void UpdateStats()
	{
		money_text.text = Level.GetMoney().ToString();
	}
}
