/*
 * Drives the garage through the MAIN object's message handlers and colour-button clicks, then
 * checks the printed screen lines, which widgets are active, the painted body colour and what
 * PlayerInfo saved. Each test starts from the reset done by the GameTest constructor. The helpers
 * look up GarageController2 and the shown car each time they are read, so they always see the
 * objects of the current scene. Most tests end by requiring Host.Errors to be empty, so any logged
 * error fails them.
 */
using System;
using System.Linq;
using RALNEDEX;
using Stubs;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class GarageTests : GameTest
{
	static GarageController2 G { get { return MainPart<GarageController2>(); } }

	/// <summary>
	/// Single throws unless exactly one child of carContainer is active, so every read also checks
	/// that the garage shows one car.
	/// </summary>
	static GameObject Car { get { return G.carContainer.Cast<Transform>().Single(t => t.gameObject.activeSelf).gameObject; } }

	/// <summary>
	/// The "_RedColor" value of the first renderer's shared material is what these tests treat as
	/// the car's paint.
	/// </summary>
	static Color Body { get { return Car.GetComponent<CarPainter>().renderers[0].sharedMaterial.GetColor("_RedColor"); } }

	static int Saved { get { return PlayerInfo.CurrentCarColorIndex; } }

	/// <summary>
	/// The child order of colorButtons matches the saved colour index: Paint(1) followed by a video
	/// leaves Saved at 1.
	/// </summary>
	static ColorButton Btn(int i) { return G.colorButtons.GetChild(i).GetComponent<ColorButton>(); }

	static void Paint(int i)
	{
		// Invokes onClick directly rather than sending a message, then steps one frame so the
		// handler's effects reach the screen.
		Btn(i).button.onClick.Invoke();
		Host.Step();
	}

	[Fact]
	public void BrowseCars()
	{
		Boot();
		Assert.False(G.btnPrevious.activeSelf);
		// Two presses from the first car reach the third car, a locked Sport model: Play and Next
		// are hidden and the lock line is shown.
		Press("Next");
		Press("Next");
		Assert.StartsWith("Sport", Car.name);
		Assert.True(Shows("CarLocked: This car is locked"));
		Assert.False(G.startButton.activeSelf || G.btnNext.activeSelf);
		Press("Previous");
		Assert.StartsWith("Police", Car.name);
		// Going back to the unlocked Police car at index 1 stores that index as the current car.
		Assert.Equal(1, PlayerInfo.CurrentCarIndex);
		Assert.True(Shows("BtnPlay: Play") && G.btnNext.activeSelf && G.btnPrevious.activeSelf);
		Assert.False(G.lockObject.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PaintWithFreeColourIsSavedAndRestored()
	{
		// Colour 3 is given a reward time of now, which puts it inside its timed window, so the
		// garage boots showing green.
		PlayerInfo.SetCarColorIndex(0, 3);
		PlayerInfo.SetLastRewardTime(0, 3, DateTime.Now.Ticks);
		Boot();
		Assert.Equal(Color.green, Body);
		// Colour 0 is free: it is applied and saved at once, with no dialog.
		Paint(0);
		Assert.Equal(Color.white, Body);
		Assert.Equal(0, Saved);
		Open(OGScene.GARAGE);
		Assert.Equal(Color.white, Body);
		// A saved index of 9 does not survive reopening the garage; it comes back as 0.
		PlayerInfo.SetCarColorIndex(0, 9);
		Open(OGScene.GARAGE);
		Assert.Equal(0, Saved);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AdLockedColourNeedsVideo()
	{
		Boot();
		// With no provider reporting an ad, the video cannot play, and only a failure dialog can
		// follow.
		ChartboostSDK.Chartboost.hasAd = AdColony.hasAd = UnityEngine.Advertisements.Advertisement.hasAd = false;
		Paint(1);
		Assert.True(Shows("DialogShowVideo: Watch a video to unlock this colour"));
		Press("OnApplyWatchingRewardVideo");
		// The connection check takes real time, so frames run until a dialog appears or 15 real
		// seconds pass.
		RunUntil(() => G.dialogNoConnection.activeSelf || G.dialogNoVideo.activeSelf);
		// Offline (as here) the check shows no connection; online it would say there is no video.
		Assert.True(Shows("DialogNoConnection: No internet connection") || Shows("DialogNoVideo: No video available, try later"));
		Assert.Equal(0, Saved);
		Assert.True(Btn(1).lockObject.activeSelf);

		// Once one provider has an ad, the same call succeeds within that frame: colour 1 is
		// saved, its reward is recorded and its lock icon is hidden.
		AdColony.hasAd = true;
		Press("OnApplyWatchingRewardVideo");
		Assert.Equal(1, Saved);
		Assert.True(PlayerInfo.IsRewardRecieved(0, 1));
		Assert.False(Btn(1).lockObject.activeSelf);
		Open(OGScene.GARAGE);
		Assert.Equal(Color.red, Body);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DialogButtonsUnlockOrCloseAndRepaint()
	{
		Boot();
		Paint(1);
		// Clicking the video dialog's button closes the dialog and applies colour 1 (red).
		Program.Click("BtnWatchVideo");
		Host.Step();
		Assert.False(G.dialogShowVideo.activeSelf);
		Assert.Equal(Color.red, Body);
		Assert.False(Btn(1).lockObject.activeSelf);
		Paint(2);
		// Closing the time dialog opened by colour 2 removes every Dialog line and keeps the red
		// paint.
		Program.Click("BtnCloseTimeRemain");
		Host.Step();
		Assert.DoesNotContain(Screen(), line => line.StartsWith("Dialog"));
		Assert.Equal(Color.red, Body);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TimeLockedAndTimedColours()
	{
		Boot();
		Paint(2);
		Assert.True(Shows("DialogTimeRemain: This colour unlocks in"));
		// The pattern allows 01:59:50 to 01:59:59, just under two hours left, which leaves room
		// for the seconds that pass after boot.
		Assert.Matches("^01:59:5\\d$", G.dialogTimeRemain.GetComponent<TimeDialogHolder>().timeRemainingText.text);
		Assert.Matches("^01:59:5\\d$", Btn(2).timeText.text);
		// Colour 4 opens neither dialog and does not change the saved colour.
		Paint(4);
		Assert.False(G.dialogTimeRemain.activeSelf || G.dialogShowVideo.activeSelf);
		Assert.Equal(0, Saved);

		Paint(3);
		Assert.True(G.dialogShowVideo.activeSelf);
		Press("OnApplyWatchingRewardVideo");
		Assert.Equal(3, Saved);
		Assert.Equal(Color.green, Body);
		// After the video, colour 3 counts down from five minutes, while the free colour 0 shows
		// no timer text.
		Assert.Matches("^04:5\\d$", Btn(3).timeText.text);
		Assert.Equal("", Btn(0).timeText.text);
		// The window has passed: both the saved reward time and the car's copy of it are old.
		PlayerInfo.SetLastRewardTime(0, 3, 1);
		Btn(3).colorEntity.lastRewardTime = 1;
		// Just over a second of frames is enough for the garage to revert to colour 0 (white) and
		// lock button 3 again.
		Host.Run(1.1f);
		Assert.Equal(0, Saved);
		Assert.Equal(Color.white, Body);
		Assert.True(Btn(3).lockObject.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void NumberPlatePreviewThenSave()
	{
		Boot();
		// A change only previews the plate; the saved number stays empty until the finished
		// handler stores it, and it is still there after the garage reopens.
		Press("OnCarNumberChanged", "A123BC");
		Assert.True(Shows("Plate: A123BC"));
		Assert.Equal("", PlayerInfo.CurrentCarNumber);
		Press("OnCarNumberChangeFinished", "A123BC");
		Open(OGScene.GARAGE);
		Assert.True(Shows("Plate: A123BC"));
		Assert.Equal("A123BC", G.numberField.text);
	}

	[Fact]
	public void SprayButtonTogglesColourPanel()
	{
		Open(OGScene.GARAGE);
		Press("OnSprayButtonPressed");
		Assert.True(G.colorButtons.gameObject.activeSelf);
		Assert.Equal(G.pressedSprayColor, G.sprayButton.color);
		Press("OnSprayButtonPressed");
		Assert.False(G.colorButtons.gameObject.activeSelf);
		Assert.Equal(G.defaultSprayColor, G.sprayButton.color);
	}

	[Fact]
	public void PlayExitAndRate()
	{
		Boot();
		// Rate opens the store URL. Play shows LOAD_SCENE and reaches LEVEL_1 one frame later.
		// Exit loads MENU.
		Press("OnRateButtonClick");
		Assert.Equal(AdsManager.Instance.googlePlayUrl, Host.OpenedUrls.Single());
		Press("OnPlayButtonClick");
		Assert.Equal(Constants.LOAD_SCENE, Host.SceneName);
		Host.Step();
		Assert.Equal("LEVEL_1", Host.SceneName);
		Open(OGScene.GARAGE);
		Press("OnBtnExit");
		Assert.Equal("MENU", Host.SceneName);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void NoAdsPurchaseTurnsAdsOff()
	{
		Open(OGScene.GARAGE);
		// Only the "no_ads" product turns ads off; the "coins" purchase leaves them on.
		Press("OnPurchaseComplete", new Product("coins"));
		Assert.True(AdsManager.AdsEnabled);
		Press("OnPurchaseComplete", new Product("no_ads"));
		Assert.False(AdsManager.AdsEnabled);
	}
}
