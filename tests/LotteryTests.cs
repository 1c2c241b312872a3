/*
 * Spins the lottery wheel with fake pointer drags and checks which reward each stopping angle
 * gives, the once-a-day limit and the ad that restores a spin. Drag builds its path from Pointer's
 * screen points, so only the angle and the number of frames change from call to call. The curve
 * set in OpenWheel lets each test aim at a sector just by choosing the drag angle.
 */
using System;
using UnityEngine;
using Xunit;

public class LotteryTests : EngineTest
{

	/// <summary>The wheel on screen, with a curve that keeps it where it was let go.</summary>
	static LotteryController OpenWheel()
	{
		LotteryController wheel = LotteryController.Instance;
		wheel.animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f));
		wheel.ShowLottery();
		EngineHost.Frame();
		return wheel;
	}

	/// <summary>
	/// Gives a point 100 pixels from (640, 360) at the given angle, counted counterclockwise from
	/// the +x axis: 90° gives (640, 460).
	/// </summary>
	static Vector3 Pointer(float degrees)
	{
		float rad = degrees * Mathf.Deg2Rad;
		return new Vector3(640 + 100 * Mathf.Cos(rad), 360 + 100 * Mathf.Sin(rad), 0);
	}

	/// <summary>Drags the wheel from 0 to the angle in that many frames and lets it spin out.</summary>
	static void Drag(LotteryController wheel, float degrees, int frames)
	{
		// Resetting the wheel angle first makes every drag start from 0, whatever the last spin
		// left behind.
		wheel.Wheel.transform.eulerAngles = Vector3.zero;
		Input.mousePosition = Pointer(0);
		wheel.PointDown();
		for (int i = 1; i <= frames; i++)
		{
			// The angle is split evenly over the frames: 20° over 50 frames moves 0.4° a frame,
			// while over 1 frame the whole 20° comes at once.
			Input.mousePosition = Pointer(degrees * i / frames);
			EngineHost.Frame();
		}
		wheel.PointUp();
		// 5.1 s lets the spin run out and the reward appear.
		EngineHost.RunFor(5.1f);
	}

	[Fact]
	public void FastDragSpinsAndTheSectorGivesItsReward()
	{
		LotteryController wheel = OpenWheel();
		Drag(wheel, 20f, 50);
		// The slow drag gives no reward and leaves LastLotteryDate at DateTime.MinValue.
		Assert.False(wheel.RewardPanel.activeSelf);
		Assert.Equal(DateTime.MinValue, Data.LastLotteryDate);

		// A fast 20° drag lands on the 100-coin sector and stamps the lottery date with the
		// current time.
		Drag(wheel, 20f, 1);
		Assert.True(wheel.RewardPanel.activeSelf);
		Assert.Equal("+100 coins", wheel.RewardName.text);
		Assert.Equal(100, Singletone<MoneyController>.Instance.CurrentMoneyQuantity);
		Assert.True((DateTime.Now - Data.LastLotteryDate).TotalSeconds < 5);
		wheel.RewardClickHandler();

		// 65° gives a helmet, 155° the SkullHelmet outfit and 290° Fast Max, without unlocking the
		// Burrito.
		Drag(wheel, 65f, 1);
		Assert.Equal(1, Singletone<InventoryController>.Instance.GetItemQuantity(ST_Item.Helmet));
		Drag(wheel, 155f, 1);
		Assert.Equal("New outfit!", wheel.RewardName.text);
		Assert.True(Singletone<UnlockController>.Instance.IsCustomizationItemUnlocked("SkullHelmet"));
		Drag(wheel, 290f, 1);
		Assert.Equal("Fast Max", wheel.RewardName.text);
		Assert.True(Data.IsBikeUnlocked("fastmax") && !Data.IsBikeUnlocked("burrito"));

		// Once every outfit and bike is owned, the 155° and 290° sectors pay coins instead, 1500
		// between them.
		foreach (CustomizationTemplate item in CustomizationConfig.Instance.Customizations.Values)
			Singletone<UnlockController>.Instance.UnlockCustomizationtem(item.Id);
		foreach (BikeTemplate bike in BikesConfig.Instance.BikesList)
			Data.UnlockBike(bike.Id);
		Drag(wheel, 155f, 1);
		Drag(wheel, 290f, 1);
		Assert.Equal(100 + 500 + 1000, Singletone<MoneyController>.Instance.CurrentMoneyQuantity);
	}

	[Fact]
	public void SpinIsAvailableADayAfterTheLastOrAfterAnAd()
	{
		EngineHost.LoadScene("Garage");
		LotteryController wheel = OpenWheel();
		Assert.Equal("Spin the wheel!", wheel.SpinWheelLabel.GetComponent<UnityEngine.UI.Text>().text);
		Assert.False(wheel.DarkBackground.activeSelf);

		// After one spin the wheel darkens and offers an ad; watching it sets LotteryWasRestored
		// and allows one more spin.
		Drag(wheel, 20f, 1);
		EngineHost.Frame();
		Assert.True(wheel.DarkBackground.activeSelf && wheel.AdButton.activeSelf);

		wheel.WatchAdClick();
		EngineHost.RunFor(0.6f);
		Assert.True(Data.LotteryWasRestored);
		Assert.False(wheel.DarkBackground.activeSelf || wheel.AdButton.activeSelf);

		// After the restored spin no ad is offered, and the label counts down from 23:59 to the
		// next spin.
		Drag(wheel, 20f, 1);
		EngineHost.Frame();
		Assert.False(wheel.AdButton.activeSelf);
		Assert.StartsWith("Next spin in: 23:59:", wheel.SpinWheelLabel.GetComponent<UnityEngine.UI.Text>().text);

		GarageTVController tv = GarageTVController.Instance;
		wheel.HideLottery();
		EngineHost.Frame();
		// With the wheel hidden and no spin due, the TV shows football.
		Assert.True(tv.Football.activeSelf && !tv.Lottery.activeSelf);
		// Moving the last spin 25 hours back makes the TV show the lottery on the next frame and
		// clears the restore flag.
		Data.LastLotteryDate = DateTime.Now.AddHours(-25);
		EngineHost.Frame();
		Assert.True(tv.Lottery.activeSelf && !tv.Football.activeSelf);
		Assert.False(Data.LotteryWasRestored);
	}
}
