/*
 * Keeps a text label showing the player's money. Start writes the current amount and subscribes to
 * MoneyChanged, and OnDestroy unsubscribes so a destroyed label is no longer updated.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyLabelUI : MonoBehaviour
{
	public Text MoneyText;

    // Use this for initialization
    void Start()
    {
        OnCashUpdate(Singletone<MoneyController>.Instance.CurrentMoneyQuantity);
        MoneyController.MoneyChanged += OnCashUpdate;
    }

    private void OnCashUpdate(int money) 
    {
        MoneyText.text = money.ToString();
    }

    private void OnDestroy()
    {
        MoneyController.MoneyChanged -= OnCashUpdate;
    }

}
