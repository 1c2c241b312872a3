/*
 * Checks the pop-up controller's queue and the shared view it draws into. A pop-up of higher
 * priority replaces the one on screen. Dismissing the top pop-up brings back the one it replaced,
 * then any waiting ones, and the view hides when the queue is empty. Each template sets its button
 * layout, texts, sprites and glow. A click passes its result code to the caller's callback and
 * closes the pop-up unless the template turns that off.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PopUpTests : EngineTest
{
	static PopUpController Controller { get { return Singletone<PopUpController>.Instance; } }

	static PopUpUI ViewAny()
	{
		// Returns the first pop-up view found, inactive ones included, or null when there is none.
		foreach (Object o in EngineHost.FindAll(typeof(PopUpUI), true)) return (PopUpUI)o;
		return null;
	}

	[Fact]
	public void QueueShowsTheHighestPriorityAndReturnsThePreemptedOne()
	{
		Controller.ShowPopUp(PopUp.multiplayer_closed);
		PopUpUI view = ViewAny();
		Assert.Equal("Multiplayer is locked", view.Content2Title.text);
		// The camera depth rises from 7 to 8 when a pop-up of higher priority is shown over this
		// one.
		Assert.Equal(7, view.PopUpCamera.depth);

		// A lower-priority pop-up waits behind the one on screen and appears only after that one
		// is dismissed.
		Controller.ShowPopUp(PopUp.multiplayer_bad_connection);
		Assert.Equal("Multiplayer is locked", view.Content2Title.text);

		Controller.ShowPopUp(PopUp.purchase_well);
		Assert.Equal("Thank you!", view.Content2Title.text);
		Assert.Equal(8, view.PopUpCamera.depth);

		Controller.DismissPopUp();
		Assert.Equal("Multiplayer is locked", view.Content2Title.text);
		Controller.DismissPopUp();
		Assert.Equal("No connection", view.Content2Title.text);
		Controller.DismissPopUp();
		Assert.False(view.gameObject.activeSelf);
	}

	[Fact]
	public void ButtonsFollowTheCountWithColoursTextsAndGlow()
	{
		Controller.ShowPopUp(PopUp.purchase_well);
		PopUpUI view = ViewAny();
		Assert.True(view.Button1.gameObject.activeSelf && !view.Button2.gameObject.activeSelf);
		Assert.Equal(view.Buttons1List, Controller.ButtonsList);
		Controller.DismissPopUp();

		Controller.ShowPopUp(PopUp.mopedka_fb);
		Assert.True(view.Button2Facebook.gameObject.activeSelf && !view.Button2.gameObject.activeSelf);
		Assert.Equal("Log in with Facebook", view.Buttons2FacebookList[0].GetComponentInChildren<UnityEngine.UI.Text>().text);
		Controller.DismissPopUp();

		Controller.ShowPopUp(PopUp.multiplayer_give_up);
		Assert.True(view.Button2.gameObject.activeSelf);
		Assert.Same(view.ButtonPinkSprite, view.Buttons2List[0].GetComponent<UnityEngine.UI.Image>().sprite);
		Controller.DismissPopUp();

		// Templates are shared objects, so setting the additive text here changes the template the
		// controller will show. Only the first of three buttons glows and shows that text.
		PopUpTemplate pop = SA_Singleton<PopUpConfig>.instance.GetPopUpTemplate(PopUp.no_efforts_left);
		pop.Buttons[0].AdditiveText = "200";
		Controller.ShowPopUp(pop);
		Assert.True(view.Button3.gameObject.activeSelf);
		Assert.True(view.Buttons3List[0].GlowAnimation.activeSelf && !view.Buttons3List[1].GlowAnimation.activeSelf);
		Assert.Equal("200", view.Buttons3List[0].AdditiveTextObject.GetComponentInChildren<UnityEngine.UI.Text>().text);
		Assert.False(view.Buttons3List[1].AdditiveTextObject.activeSelf);
		Assert.Equal("Restore", view.Buttons3List[0].GetComponentInChildren<UnityEngine.UI.Text>().text);
	}

	[Fact]
	public void ClickHandsTheCodeToTheCallbackAndClosesWhenAnyClickCloses()
	{
		var codes = new List<int>();
		Controller.ShowPopUp(PopUp.next_block_unlocked, "SkullHelmet", codes.Add);
		PopUpUI view = ViewAny();
		Assert.True(view.Content2Img.enabled);
		Assert.Equal("SkullHelmet", view.Content2Img.sprite.name);

		// A note shows only while a pop-up is up. It closes with the pop-up, and after that a new
		// note stays hidden.
		Controller.ShowNote("saved");
		Assert.True(view.Note.activeSelf);
		view.ButtonClick(PopUpResults.CLOSE);
		Assert.Equal(new[] { PopUpResults.CLOSE }, codes);
		Assert.False(view.gameObject.activeSelf);

		Controller.ShowNote("nothing up");
		Assert.False(view.Note.activeSelf);

		PopUpTemplate pop = SA_Singleton<PopUpConfig>.instance.GetPopUpTemplate(PopUp.everyplay_warning);
		// With closing by any click turned off, a click still reaches the callback but the pop-up
		// stays up.
		pop.CloseByAnyClick = false;
		Controller.ShowPopUp(pop, codes.Add);
		view.ButtonClick(PopUpResults.NO);
		Assert.Equal(PopUpResults.NO, codes[1]);
		Assert.True(view.gameObject.activeSelf);

		Controller.DismissPopUp();
		// A callback that dismisses the pop-up runs against the queue as it stands at click time.
		// With a higher-priority pop-up on top, the view stays visible and shows that pop-up.
		Controller.ShowPopUp(pop, code => Controller.DismissPopUp());
		Controller.ShowPopUp(PopUp.multiplayer_closed);
		view.ButtonClick(PopUpResults.NO);
		Assert.True(view.gameObject.activeSelf);
		Assert.Equal("Multiplayer is locked", view.Content2Title.text);
	}
}
