/*
 * Exercises the money, billing, unlock and game-service singletons without loading a scene,
 * checking balances, unlock flags, pop-ups and recorded service state after each call. Coin
 * purchases go straight through the billing manager. Real-money purchases depend on
 * ST_WebServer.IsOfflineMode and on server validation, which PricesUnrewardedItemsAndRestore
 * drives with a local HttpListener that Answer serves. RunUntil pumps engine frames until a
 * condition holds, because those server calls finish asynchronously.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using UnityEngine;
using Xunit;

public class ServicesTests : EngineTest
{
	static MoneyController Money { get { return Singletone<MoneyController>.Instance; } }
	static ST_BillingManager Billing { get { return Singletone<ST_BillingManager>.Instance; } }
	static UnlockController Unlocks { get { return Singletone<UnlockController>.Instance; } }


	/// <summary>
	/// Builds a product priced in coins, so Purchase takes the coin path; the id decides what is
	/// granted and the price what is taken.
	/// </summary>
	static ST_ProductTemplate ForCoins(string id, int price)
	{
		return new ST_ProductTemplate { Id = id, CurrencyType = ST_CurrencyType.Coins, Price = price };
	}

	[Fact]
	public void CoinPurchaseGrantsTheProductAndNothingWithoutTheMoney()
	{
		// With zero coins the purchase grants nothing.
		Billing.Purchase(ForCoins("item_helmet5", 100));
		Assert.Equal(0, Singletone<InventoryController>.Instance.GetItemQuantity(ST_Item.Helmet));

		Money.AddMoney(600, ST_MoneyRewardType.Cheat);
		// 600 coins pay for both 100-coin purchases, and item_coin1 gives 5000 coins, so 600 - 200
		// + 5000 = 5400.
		Billing.Purchase(ForCoins("item_helmet5", 100));
		Billing.Purchase(ForCoins("item_coin1", 100));
		Assert.Equal(5, Singletone<InventoryController>.Instance.GetItemQuantity(ST_Item.Helmet));
		Assert.Equal(5400, Money.CurrentMoneyQuantity);

		// 5400 minus the 400 price leaves 5000, so the special bundle must add 22000 coins besides
		// the bike at level 5 and the green body.
		Billing.Purchase(ForCoins("fastmax_special", 400));
		Assert.True(Data.IsBikeUnlocked("fastmax") && Unlocks.IsCustomizationItemUnlocked("GreenBody"));
		Assert.Equal(5, Data.GetBikeLevel("fastmax"));
		Assert.Equal(5000 + 22000, Money.CurrentMoneyQuantity);

		// Zero-price purchases still unlock; the bike unlocked last, nuker, becomes the current
		// one.
		Billing.Purchase(ForCoins("torpedo_inapp_discount_50", 0));
		Billing.Purchase(ForCoins("nuker_inapp", 0));
		Billing.Purchase(ForCoins("block_desert", 0));
		Assert.True(Data.IsBikeUnlocked("torpedo") && Data.IsBikeUnlocked("nuker") && Data.IsBlockUnlocked("desert"));
		Assert.Equal("nuker", Data.CurrentBikeId);
	}

	[Fact]
	public void RealMoneyPurchaseAsksTheServerOrTheUnpaidStore()
	{
		// Offline mode starts on in these tests, so a real-money product is refused with a No
		// connection pop-up.
		Billing.Purchase(NonMonoSingleton<ST_ProductConfig>.Instance.GetProductTemplate("item_coin5"));
		Assert.Equal("No connection", ShownPopUp().Content2Title.text);
		Singletone<PopUpController>.Instance.DismissPopUp();

		// Online with no server answering, the purchase fails after a frame and grants no coins;
		// finally restores offline mode for later tests.
		ST_WebServer.IsOfflineMode = false;
		try
		{
			Billing.Purchase(NonMonoSingleton<ST_ProductConfig>.Instance.GetProductTemplate("item_coin5"));
			EngineHost.Frame();
			Assert.Equal("Purchase failed", ShownPopUp().Content2Title.text);
			Assert.Equal(0, Money.CurrentMoneyQuantity);
			Singletone<PopUpController>.Instance.DismissPopUp();

			// A purchase the user cancels closes quietly, without any pop-up.
			UM_InAppPurchaseManager.UserCancelsNextPurchaseForTest();
			Billing.Purchase("item_coin5");
			EngineHost.Frame();
			Assert.Null(ShownPopUp());
		}
		finally { ST_WebServer.IsOfflineMode = true; }
	}

	[Fact]
	public void ValidatedPurchaseAwardsRecordsAndStopsInterstitials()
	{
		// A failed validation awards nothing. A passed one awards the product's 5000 coins, marks
		// the first purchase, keeps the id as a key, turns off interstitials and counts the
		// purchase.
		Billing.OnServerValidationResponce("item_coin1", false);
		Assert.Equal(0, Money.CurrentMoneyQuantity);

		Billing.OnServerValidationResponce("item_coin1", true);
		Assert.Equal(5000, Money.CurrentMoneyQuantity);
		Assert.True(Data.WasFirstPurchase && Data.HasKey("item_coin1"));
		Assert.False(Data.IsIntersticialsEnabled);
		Assert.Equal(1, Data.PurchaseCount);
		Assert.Equal("Thank you!", ShownPopUp().Content2Title.text);

		// Validating the same id again awards the coins again and raises the count to 2.
		Billing.OnServerValidationResponce("item_coin1", true);
		Assert.Equal(10000, Money.CurrentMoneyQuantity);
		Assert.Equal(2, Data.PurchaseCount);
	}

	[Fact]
	public void PricesUnrewardedItemsAndRestore()
	{
		// A price registered for a known product is returned; a product without one, and an id not
		// in the config, both read as three dashes.
		Billing.RegisterTmpPriceForProduct("item_coin1", "$0.99");
		Billing.RegisterTmpPriceForProduct("no_such_item", "$5");
		Assert.Equal("$0.99", Billing.GetProductPrice("item_coin1"));
		Assert.Equal("---", Billing.GetProductPrice("item_coin5"));
		Assert.Equal("---", Billing.GetProductPrice("no_such_item"));

		var requests = new List<string>();
		using (var server = new HttpListener())
		{
			// The listener takes the web server's own address, so the billing manager's requests
			// reach Answer.
			server.Prefixes.Add(ST_WebServer.Address);
			server.Start();
			server.BeginGetContext(Answer, Tuple.Create(server, requests));

			// Both products look bought in the store, and CheckUnrewardedItems must send exactly
			// one validation request for nuker_inapp, ending with an empty user.
			UM_InAppPurchaseManager.MarkPurchasedForTest("nuker_inapp");
			UM_InAppPurchaseManager.MarkPurchasedForTest("item_coin1");
			Billing.CheckUnrewardedItems();
			// Waits for that request and for a server reply to turn offline mode off.
			RunUntil(() => requests.Exists(r => r.StartsWith("purchase ")) && !ST_WebServer.IsOfflineMode);
			Assert.Single(requests, r => r.StartsWith("purchase sku=nuker_inapp&") && r.EndsWith("&user="));
			Assert.True(Billing.IsPurchased("nuker_inapp"));
			// Answer replies valid false, so the bike stays locked until a positive validation
			// arrives.
			Assert.False(Data.IsBikeUnlocked("nuker"));
		}
		Billing.OnServerValidationResponce("nuker_inapp", true);
		Assert.True(Data.IsBikeUnlocked("nuker"));

		// With the listener disposed, the social action's send fails and must switch back to
		// offline mode.
		new WS_SocialAction(1, 2).Send();
		RunUntil(() => ST_WebServer.IsOfflineMode);
	}

	/// <summary>
	/// Serves each request once: it replies with a fixed valid-false body, records "path body" in
	/// the shared list and re-arms itself for the next request.
	/// </summary>
	static void Answer(IAsyncResult ar)
	{
		var state = (Tuple<HttpListener, List<string>>)ar.AsyncState;
		HttpListenerContext context;
		// EndGetContext throws once the listener is closed; the callback then returns without
		// re-arming.
		try { context = state.Item1.EndGetContext(ar); } catch (Exception) { return; }
		if (!state.Item1.IsListening) return;
		string body = new StreamReader(context.Request.InputStream).ReadToEnd();
		byte[] answer = System.Text.Encoding.UTF8.GetBytes("{\"valid\":false}");
		context.Response.OutputStream.Write(answer, 0, answer.Length);
		context.Response.Close();
		// The list is locked because this callback runs on a listener thread while the test thread
		// reads the list.
		lock (state.Item2) state.Item2.Add(context.Request.Url.AbsolutePath.Trim('/') + " " + body);
		state.Item1.BeginGetContext(Answer, state);
	}

	static void RunUntil(Func<bool> done)
	{
		// Pumps up to 500 frames with 10 ms sleeps, about five seconds, then asserts the
		// condition, so a timeout fails the test.
		for (int i = 0; i < 500 && !done(); i++) { EngineHost.Frame(); Thread.Sleep(10); }
		Assert.True(done());
	}

	[Fact]
	public void GameServiceConnectsSubmitsAndReloadsTopScores()
	{
		ST_GameServiceManager service = Singletone<ST_GameServiceManager>.Instance;
		TrackTemplate track = TracksConfig.Instance.GetTrackTemplate("Track2");
		// Before connecting, a submitted result is not stored and the user id stays empty.
		service.SubmitResult(track, 50000);
		EngineHost.Frame();
		Assert.Null(ServiceState.GetScore("lb_track2", ServiceState.LocalPlayerId));
		Assert.Equal(string.Empty, ST_GameServiceManager.UserId);

		int attempts = 0;
		Action attempt = () => attempts++;
		ST_GameServiceManager.OnConnectionAtempttDone += attempt;
		// Two Connect calls in a row must raise only one connection-attempt event.
		service.Connect();
		service.Connect();
		EngineHost.Frames(2);
		Assert.Equal(1, attempts);
		Assert.True(service.IsConnected);
		Assert.Equal(ServiceState.LocalPlayerId, ST_GameServiceManager.UserId);

		for (int i = 0; i < 12; i++) ServiceState.AddScore("lb_track2", "p" + i, "Rider " + i, 1000 + i);
		var updates = new List<UM_LeaderboardResult>();
		service.OnLeaderboardsUpdated += updates.Add;
		service.SubmitResult(track, 50000);
		EngineHost.Frames(3);
		// Track2 maps to track index 1.
		Assert.Equal(1, service.LastSubmitedTrackIndex);
		Assert.Equal(50000, ServiceState.GetScore("lb_track2", ServiceState.LocalPlayerId));
		// A submit raises two leaderboard updates; the second must put 1000, the lowest score
		// added, at position 1 of the all-time global board.
		Assert.Equal(2, updates.Count);
		Assert.Equal(1000, updates[1].Leaderboard.GetScore(1, UM_TimeSpan.ALL_TIME, UM_CollectionType.GLOBAL).LongScore);

		// A friends board request raises one more update.
		service.UpdateLeaderboards("lb_track2", 6, UM_CollectionType.FRIENDS);
		EngineHost.Frame();
		Assert.Equal(3, updates.Count);
	}

	[Fact]
	public void UnlocksFollowStarsCoinsAndIds()
	{
		Singletone<ST_GameServiceManager>.Instance.Connect();
		EngineHost.Frame();
		var blocks = new List<string>();
		UnlockController.ActionBlockUnlocked += b => blocks.Add(b.Id);
		// Six gold tracks give 18 stars, three each, and still unlock no block.
		for (int i = 0; i < 6; i++) TracksConfig.Instance.GetTrackTemplate(i).State = TrackState.Gold;
		Unlocks.UpdateState();
		Assert.Equal(18, Data.StarsCount);
		Assert.Empty(blocks);
		// One more track at silver is enough for the desert block and the Discoverer achievement,
		// making two unlocked blocks.
		TracksConfig.Instance.GetTrackTemplate(6).State = TrackState.Silver;
		Unlocks.UpdateState();
		Assert.Equal(new[] { "desert" }, blocks);
		Assert.Contains("Discoverer", ServiceState.Achievements);
		Assert.Equal(2, Unlocks.UnlockedBlocksQuantity);

		BikeTemplate burrito = BikesConfig.Instance.GetBikeTemplate("burrito");
		// Without coins the bike stays locked; with exactly its price it unlocks and becomes
		// current.
		Unlocks.PurchaseBike(burrito);
		Assert.False(Unlocks.IsBikeUnlocked(burrito));
		Money.AddMoney(burrito.Price, ST_MoneyRewardType.Cheat);
		Unlocks.PurchaseBike(burrito);
		Assert.True(Unlocks.IsBikeUnlocked("burrito"));
		Assert.Equal("burrito", Data.CurrentBikeId);

		Assert.False(Unlocks.IsItemForOfferUnlock("item_coin5"));
		Assert.False(Unlocks.IsItemForOfferUnlock("fastmax_special"));
		Assert.False(Unlocks.IsItemForOfferUnlock("nuker_inapp"));
		// Biker is checked before every unlock, so it must arrive only once the last bike in the
		// list is processed.
		foreach (BikeTemplate bike in BikesConfig.Instance.BikesList)
		{
			Assert.DoesNotContain("Biker", ServiceState.Achievements);
			Unlocks.ProcessUnlockBike(bike);
		}
		Assert.Contains("Biker", ServiceState.Achievements);
		// Unlocking all bikes makes these two offers count as unlock offers; item_coin5 is not
		// checked again.
		Assert.True(Unlocks.IsItemForOfferUnlock("fastmax_special") && Unlocks.IsItemForOfferUnlock("nuker_inapp"));

		Assert.True(Unlocks.IsCustomizationItemUnlocked("PumpkinHelmet"));
		Assert.False(Unlocks.IsCustomizationItemUnlocked("SkullBody"));
		Unlocks.UnlockCustomizationtem("SkullBody");
		Assert.True(Unlocks.IsCustomizationItemUnlocked("SkullBody"));
	}

	[Fact]
	public void TutorialPointersShowOneAtATimeAndNoneWhileDisconnected()
	{
		// Without a connection, the tutorial shows no pointer at all.
		MultiplayerTutorialUI pointers = Add<MultiplayerTutorialUI>();
		pointers.ShowDuelPointer();
		Assert.False(pointers.DuelPointer.activeSelf || pointers.MultikPointer.activeSelf);

		SA_Singleton<UM_GameServiceManager>.Instance.Connect();
		EngineHost.Frame();
		pointers.ShowDuelPointer();
		// Showing the pot pointer after the duel pointer leaves only the pot pointer visible.
		pointers.ShowPotPlayPointer();
		Assert.True(pointers.PotPointer.activeSelf);
		Assert.False(pointers.DuelPointer.activeSelf || pointers.MultikPointer.activeSelf);
		pointers.HideAll();
		Assert.False(pointers.PotPointer.activeSelf);
	}
}
