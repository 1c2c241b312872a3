/*
 * Shows a discount size and a live countdown to the template's target time; CreatePanel must run
 * before FixedUpdate reads the template.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class DiscountOfferPanel : MonoBehaviour {

	public Text OfferSizeText;
	public Text OfferTimerText;

	private DiscountOfferTemplate DiscountTpl;

	public void CreatePanel (DiscountOfferTemplate discountOfferTpl) {

		DiscountTpl = discountOfferTpl;
		OfferSizeText.text = "-" + PlayerData.Instance.GetOfferDiscountByID().ToString() + "%";
	}

	void FixedUpdate () {
		TimeSpan timeLeft = DiscountTpl.TargetTime - DateTime.Now;
		SetTimerText(timeLeft);
	}

	void SetTimerText(TimeSpan time) {
		// TotalHours keeps whole days inside the hours, so 30 hours left shows as 30:00:00.
		OfferTimerText.text = string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
	}


}
