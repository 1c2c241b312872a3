/*
 * Follows the bike and track-block choices in the Garage from button clicks to saved data: failed
 * purchases, coins spent after the cheat button, the free-bike offer, and the tutorial and comics
 * prompts. Results are read from Data, from the coin count and from the text rows of the choice
 * lists, which Row finds by the name of their GameObject.
 */
using UnityEngine;
using Xunit;

public class GarageChoiceTests : EngineTest
{
	static GarageUIController Garage { get { return GarageUIController.Instance; } }
	static ChooseBikeController Bikes { get { return ChooseBikeController.Instance; } }

	/// <summary>
	/// Scans the Text components that EngineHost.FindAll returns and gives the text of the first
	/// one whose object has that name; null means no such row.
	/// </summary>
	static string Row(string id)
	{
		foreach (UnityEngine.UI.Text t in EngineHost.FindAll(typeof(UnityEngine.UI.Text), false))
			if (t.gameObject.name == id) return t.text;
		return null;
	}

	[Fact]
	public void FailedPurchaseOffersTheFreeBikeOnceAndItsLoginGivesTheBurrito()
	{
		LoadGarage();
		Garage.ButtonGarageInWelcomeClick();
		Bikes.BikeButtonClick("nuker");
		EngineHost.Frame();
		// The paid bike fails to buy here, and the popup must be closed before Back can show the
		// next one.
		Assert.Equal("Purchase failed", ShownPopUp().Content2Title.text);
		ShownPopUp().ButtonClick(PopUpResults.CLOSE);
		Garage.ButtonBackClick();
		// Leaving the bike screen after the failure offers the free bike; once that offer is
		// closed, coming back shows no popup and the Burrito still has its price.
		Assert.Equal("Free bike!", ShownPopUp().Content1Title.text);
		ShownPopUp().ButtonClick(PopUpResults.CLOSE);
		Garage.ButtonGarageInWelcomeClick();
		Assert.Null(ShownPopUp());
		Assert.Equal("Burrito: 1000 coins", Row("burrito"));

		Bikes.BikeButtonClick("torpedo");
		EngineHost.Frame();
		ShownPopUp().ButtonClick(PopUpResults.CLOSE);
		Garage.ButtonBackClick();
		// After a second failed purchase, answering NO to the popup shown on Back is what unlocks
		// the Burrito, while neither paid bike gets unlocked.
		ShownPopUp().ButtonClick(PopUpResults.NO);
		Assert.True(Data.IsBikeUnlocked("burrito"));
		Assert.Equal("Burrito: Owned", Row("burrito"));
		Assert.False(Data.IsBikeUnlocked("torpedo") || Data.IsBikeUnlocked("nuker"));
	}

	[Fact]
	public void BikeChoiceRidesOwnedBikesAndBuysOthersForCoins()
	{
		LoadGarage();
		Garage.ButtonGarageInWelcomeClick();
		Assert.Equal("Mad Daddy: Owned", Row("maddaddy"));
		Bikes.BikeButtonClick("fastmax");
		// Without coins, a click on a bike the player does not own changes nothing.
		Assert.Equal("maddaddy", Data.CurrentBikeId);
		Assert.Equal("Fast Max: 5000 coins", Row("fastmax"));

		Garage.ClickCheatButton();
		Bikes.BikeButtonClick("fastmax");
		Assert.Equal("fastmax", Data.CurrentBikeId);
		// The cheat gives 66666 coins and Fast Max costs 5000, leaving 61666, and Fast Max becomes
		// the current bike; going back to the owned Mad Daddy costs nothing.
		Assert.Equal(61666, Singletone<MoneyController>.Instance.CurrentMoneyQuantity);
		Assert.Equal("Fast Max: Owned", Row("fastmax"));
		Assert.Equal("Thank you!", ShownPopUp().Content2Title.text);
		Bikes.BikeButtonClick("maddaddy");
		Assert.Equal("maddaddy", Data.CurrentBikeId);
		Assert.Equal(61666, Singletone<MoneyController>.Instance.CurrentMoneyQuantity);
	}

	[Fact]
	public void BlockChoiceOpensBlocksMapsAndLeadsBack()
	{
		LoadGarage();
		Garage.ClickCheatButton();
		Garage.ButtonGoOnMap();
		EngineHost.Frames(2);
		Assert.Equal("forest", Row("forest"));
		// An open block's row shows only its name, while the locked desert row also shows its 20
		// stars.
		Assert.Equal("desert: 20 stars, ---", Row("desert"));
		TrackBlocksUIController blocks = TrackBlocksUIController.Instance;
		blocks.BlockButtonClick("desert");
		EngineHost.Frame();
		// With a product id set, the click goes through the purchase, which fails here.
		Assert.Equal("Purchase failed", ShownPopUp().Content2Title.text);
		Assert.False(Data.IsBlockUnlocked("desert"));

		TrackBlockTemplate desert = TrackBlocksConfig.Instance.Blocks["desert"];
		// With the product id cleared, the click opens the block without spending coins; finally
		// puts the id back, because the config instance outlives this test.
		desert.ProductId = "";
		try { blocks.BlockButtonClick("desert"); }
		finally { desert.ProductId = "block_desert"; }
		Assert.Equal(61666, Singletone<MoneyController>.Instance.CurrentMoneyQuantity);
		Assert.Equal("desert", Row("desert"));
		// A click on an open block loads the Map scene on the next frame, with that block current
		// and its sector built.
		blocks.BlockButtonClick("desert");
		EngineHost.Frame();
		Assert.Equal("Map", EngineHost.SceneName);
		Assert.Equal("desert", Data.CurrentTrackBlock);
		Assert.NotNull(GameObject.Find("MapSector_desert"));

		EngineHost.LoadScene("TrackBlocks");
		// Back from the blocks screen returns to the Garage without the welcome panel, just as
		// after a return from the map.
		TrackBlocksUIController.Instance.ButtonBackClick();
		EngineHost.Frames(2);
		Assert.Equal("Garage", EngineHost.SceneName);
		Assert.False(Data.UserReturnedFromMap || Garage.WelcomePanel.Panel.activeSelf);
	}

	[Fact]
	public void TutorialPointsAtMultiplayerOnceConnectedAndWhenItStarts()
	{
		// With the tutorial in progress, the pointer shows only after about 2 s, the time the
		// services take to connect in ServicesStartOncePerRun.
		Data.TutorialMultiplayerState = MultiplayerTutorialState.InProgress;
		LoadGarage(true);
		Assert.False(MultiplayerTutorialUI.Instance.MultikPointer.activeSelf);
		EngineHost.RunFor(2.1f);
		Assert.True(MultiplayerTutorialUI.Instance.MultikPointer.activeSelf);

		Data.TutorialMultiplayerState = MultiplayerTutorialState.NotStarted;
		LoadGarage();
		Assert.False(MultiplayerTutorialUI.Instance.MultikPointer.activeSelf);
		// Before the tutorial has started, marking the first 11 tracks as played makes the next
		// Garage load show the pointer.
		for (int i = 0; i < 11; i++) Data.SetTrackState(TracksConfig.Instance.GetTrackTemplate(i).Id, TrackState.Played);
		LoadGarage();
		Assert.True(MultiplayerTutorialUI.Instance.MultikPointer.activeSelf);
	}

	[Fact]
	public void ComicsCloseOnATapOnlyOnceTheirPromptShows()
	{
		LoadGarage();
		Garage.OnCustomizationButtonClick();
		ComicsSingle page = ComicsUIController.Instance.GetComponentInChildren<ComicsSingle>();
		// This first HideComics comes before the tap label shows and is ignored; after about 2 s
		// the label is up and the same call hides the page.
		ComicsUIController.Instance.HideComics();
		Assert.True(page.gameObject.activeSelf);
		EngineHost.RunFor(2.1f);
		Assert.True(page.TapLabelObject.activeSelf);
		ComicsUIController.Instance.HideComics();
		Assert.False(page.gameObject.activeSelf);
	}
}
