/*
 * Drives the menu and shop through simulated taps, swipes, raised actions and store callbacks, and
 * checks the saved game and the visible widgets after each step. OpenShop, Tap and Earn all go
 * through the shared Host and Engine, so every test begins with Host.Fresh and StartGame before
 * using them. Engine.Run advances the game by the given number of seconds so that tap handlers and
 * transitions finish before the assertions read state. Carrot totals come from EVTSend events, and
 * paid packs come only from StoreEvents.OnMarketPurchase.
 */
using System.Collections.Generic;
using System.Linq;
using AdmobAdLib;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class ShopTests
{
	/// <summary>
	/// Taps play on the last built menu and then the shop button, running 4 and 1 seconds so each
	/// transition settles before the shop parts are read.
	/// </summary>
	static MenuScene OpenShop()
	{
		var m = MenuScene.Last;
		Host.Tap(m.play); Engine.Run(4);
		Host.Tap(m.shopButton); Engine.Run(1);
		return m;
	}

	/// <summary>
	/// Credits carrots the way a finished level does: an EVTSend of type SRTCarrotsTakenOnLevel
	/// with the carrot count as its last argument.
	/// </summary>
	static void Earn(int carrots) => Events.instance.Raise(new EVTSend(SendRequestType.SRTCarrotsTakenOnLevel, 0, carrots));

	/// <summary>
	/// Each tap is followed by 0.6 seconds of game time so the handler's effects are visible to the
	/// next assertion.
	/// </summary>
	static void Tap(Component button) { Host.Tap(button); Engine.Run(0.6f); }

	[Fact]
	public void ShopSellsAndSelectsCharactersForCarrots()
	{
		Host.Fresh();
		// Builds the menu scene and also the additive shop overlay, which the win screen opens
		// further down.
		var level = Host.StartGame(("00_00", MenuScene.Build), ("shop_additive", ShopParts.Overlay));
		var s = OpenShop().shopParts;
		Assert.Equal(s.selected, s.rabbitButton.sprite);
		Assert.True(s.rabbitSelect.gameObject.activeSelf && !s.rabbitBuy.gameObject.activeSelf);
		Assert.True(s.girlBuy.gameObject.activeSelf && !s.girlSelect.gameObject.activeSelf);

		// With no carrots yet, neither the purchase nor the select tap changes the character.
		Tap(s.girlBuy);
		Tap(s.girlSelect);
		Assert.False(Host.Saved.girlActive);
		Assert.Equal(s.selected, s.rabbitButton.sprite);

		Earn(4500);
		Tap(s.girlBuy);
		Tap(s.dogBuy);
		Tap(s.grannyBuy);
		// Girl and dog together cost 4000 of the 4500 earned; the remaining 500 is not enough for
		// the granny, whose buy button stays shown.
		Assert.Equal(500, Host.Saved.totalScore);
		Assert.True(s.girlSelect.gameObject.activeSelf && s.dogSelect.gameObject.activeSelf && s.grannyBuy.gameObject.activeSelf);
		Tap(s.girlSelect);
		// The chosen character's button takes the selected sprite, and the previous choice falls
		// back to the plain select sprite.
		Assert.Equal((s.selected, s.select), (s.girlButton.sprite, s.rabbitButton.sprite));
		Assert.Equal(CharacterType.CTGirl, Host.Saved.selectedCharacter);

		Tap(s.powerupsTab);
		Assert.True(s.powerups.activeSelf && !s.characters.activeSelf && !s.carrotPacks.activeSelf);
		// Only the carrot packs page scrolls: swiping on the powerups or characters tab leaves it
		// at x 0, while on the carrots tab a left swipe moves it to -9.34 and a right swipe brings
		// it back.
		Host.Swipe(left: true); Engine.Run(1);
		Assert.Equal(0f, s.carrots.transform.position.x);
		Tap(s.carrotsTab);
		Host.Swipe(left: true); Engine.Run(1);
		Assert.Equal(-9.34f, s.carrots.transform.position.x, 3);
		Host.Swipe(left: false); Engine.Run(1);
		Assert.Equal(0f, s.carrots.transform.position.x, 3);
		Tap(s.characterTab);
		Host.Swipe(left: true); Engine.Run(1);
		Assert.Equal(0f, s.carrots.transform.position.x, 3);

		Host.Raise(ActionType.ATWinAdditive);
		Engine.Run(1);
		// The overlay reads the saved choice, so it already shows the girl as selected.
		Assert.Equal((ShopParts.overlay.selected, ShopParts.overlay.select), (ShopParts.overlay.girlButton.sprite, ShopParts.overlay.rabbitButton.sprite));
		Tap(ShopParts.overlay.carrotsTab);
		Tap(ShopParts.overlay.characterTab);
		Host.Swipe(left: true); Engine.Run(1);
		Assert.Equal(0f, ShopParts.overlay.carrots.transform.localPosition.x, 3);
		Assert.True(ShopParts.overlay.dogSelect.gameObject.activeSelf && ShopParts.overlay.grannyBuy.gameObject.activeSelf);
		Tap(ShopParts.overlay.dogSelect);
		Assert.Equal(ShopParts.overlay.selected, ShopParts.overlay.dogButton.sprite);
		Assert.Equal(CharacterType.CTDog, Host.Saved.selectedCharacter);
		LevelScene.AddScenes("01_01");
		Scenes.Load("01_01");
		// A level instantiates the prefab of the saved character, so choosing the dog in the
		// overlay gives a player named after it.
		Assert.Equal("dog(Clone)", LevelScene.Player.name);
	}

	[Fact]
	public void PowerUpsCostCarrotsUpToNinetyAndShowTheirCounts()
	{
		Host.Fresh();
		Host.StartGame(("00_00", MenuScene.Build));
		var s = OpenShop().shopParts;
		Earn(50000);
		Tap(s.powerupsTab);
		// Counters are zero-padded to two digits and start from the first-start stock of 7 magnets
		// and 3 stars.
		Assert.Equal(("07", "03"), (s.magnets.GetComponentsInChildren<SCSpriteNumbers>()[0].text, s.stars.GetComponentsInChildren<SCSpriteNumbers>()[0].text));
		Tap(s.buyStar);
		Tap(s.buyPortal);
		Tap(s.buyMagnet);
		Tap(s.buyBottle);
		var saved = Host.Saved;
		Assert.Equal(50000 - 500 - 1000 - 2000 - 3000, saved.totalScore);
		// Each purchase adds one to its counter, up from 3 stars, 3 portals, 7 magnets and 5
		// bottles.
		Assert.Equal((4, 4, 8, 6), (saved.starsCount, saved.portalsCount, saved.magnetsCount, saved.bottlesCount));
		Assert.Equal("08", s.magnets.GetComponentsInChildren<SCSpriteNumbers>()[0].text);

		// 43500 carrots remain; the result fits 86 star purchases at 500 each until the 90 cap
		// stops them, which leaves 500.
		for (int i = 0; i < 90; i++) Host.Raise(ActionType.ATBuyStar);
		// With only 500 carrots left the bottle purchase is refused and the count stays at 6.
		Host.Raise(ActionType.ATBuyBottle);
		saved = Host.Saved;
		Assert.Equal((90, 500, 6), (saved.starsCount, saved.totalScore, saved.bottlesCount));
	}

	/// <summary>
	/// Simulates the store completing a market purchase, with an empty payload and no extra fields.
	/// </summary>
	static void Purchase(PurchasableVirtualItem item) => StoreEvents.OnMarketPurchase(item, string.Empty, new Dictionary<string, string>());

	[Fact]
	public void CarrotPacksAreNeverPaidHereAndOnlyACompletedPurchaseCreditsOne()
	{
		Host.Fresh();
		Host.StartGame(("00_00", MenuScene.Build));
		var m = OpenShop();
		Tap(m.shopParts.carrotsTab);
		// Tapping a pack only asks the store; nothing is credited until the store reports a
		// completed purchase.
		Assert.Contains("carrots_3000 asked: not paid", Host.Printed(() => Tap(m.shopParts.buy3000)));
		foreach (var pack in new[] { ActionType.ATBuy1000, ActionType.ATBuy7000, ActionType.ATBuy15000, ActionType.ATBuy45000, ActionType.ATBuy95000 })
			Host.Raise(pack);
		Engine.Run(0.5f);
		Assert.Equal((0, true), (Host.Saved.totalScore, Host.Saved.showAd));

		Purchase(StoreImplementation.CARROTS_1000);
		// The 1000 pack alone leaves ads on; after the 3000 pack too, 4000 carrots are credited
		// and ads are switched off both in the save and in the ad plugin.
		Assert.True(AdmobAd.Instance().AdsEnabled);
		Purchase(StoreImplementation.CARROTS_3000);
		Assert.Equal((4000, false), (Host.Saved.totalScore, Host.Saved.showAd));
		Assert.False(AdmobAd.Instance().AdsEnabled);
		// A market item that is none of the carrot packs is also delivered, after which the menu
		// total label is checked.
		Purchase(new SingleUseVG("gems", "gems", "gems", new PurchaseWithMarket("gems", 1)));
		Engine.Run(0.1f);
		Assert.Equal("003999", m.total.text);
	}

	[Fact]
	public void SettingsToggleAndSaveSoundAndMusicAndOpenTheStoreAddresses()
	{
		Host.Fresh();
		var level = Host.StartGame(("00_00", MenuScene.Build));
		var m = MenuScene.Last;
		var music = level.GetComponents<AudioSource>().First(a => a.clip == level.menuMusic);
		var click = level.GetComponents<AudioSource>().First(a => a.clip == level.buttonPress);
		Assert.False(m.music.gameObject.activeSelf);
		Tap(m.settings);
		Assert.True(m.music.gameObject.activeSelf && m.effects.gameObject.activeSelf && m.help.gameObject.activeSelf);
		Assert.True(m.panel.music_on.enabled && !m.panel.music_off.enabled);

		Tap(m.effects);
		// Stopped here so the later isPlaying check sees only a click played after this point.
		click.Stop();
		Tap(m.music);
		Assert.Equal((false, false), (Host.Saved.soundEffectsEnabled, Host.Saved.musicEnabled));
		Assert.True(m.panel.sound_effects_off.enabled && m.panel.music_off.enabled && !m.panel.music_on.enabled);
		Assert.Equal(0f, music.volume);
		// With effects off, the music tap plays no click.
		Assert.False(click.isPlaying);
		Tap(m.music);
		Tap(m.effects);
		// Turning music back on restores the menu volume of 0.6 rather than full volume.
		Assert.Equal(0.6f, music.volume);
		Assert.True(click.isPlaying && m.panel.sound_effects_on.enabled);

		Tap(m.help);
		Assert.True(m.panel.help_display.activeSelf);
		Tap(m.hideHelp);
		Assert.False(m.panel.help_display.activeSelf);
		Tap(m.help);
		// Opening settings again while help is shown closes the settings buttons.
		Tap(m.settings);
		Assert.False(m.music.gameObject.activeSelf);
		Tap(m.settings);
		// Pressing play closes both the settings buttons and the help panel.
		Host.Raise(ActionType.ATPlayPressed);
		Assert.False(m.music.gameObject.activeSelf || m.panel.help_display.activeSelf);

		// Store links are not opened here; the calls are printed, so the test looks for the
		// Android addresses in the output.
		Assert.Contains("OpenURL: " + level.rateAndroidURL, Host.Printed(() => Tap(m.rate)));
		Assert.Contains("OpenURL: " + level.moreGamesAndroidURL, Host.Printed(() => Host.Raise(ActionType.ATMoreGamesButton)));
	}

	[Fact]
	public void AdsShowWhileAllowedAndStopAfterANoAdsPack()
	{
		Host.Fresh();
		// win_menu is an empty scene and 01_01 a camera scene; the first start enables ads and
		// shows an interstitial.
		string printed = Host.Printed(() => Host.StartGame(("win_menu", () => { }), ("01_01", Program.CameraScene)));
		Assert.Contains("EnableAd", printed);
		Assert.Contains("ShowInterstitialAd", printed);
		Scenes.Load("01_01");
		Events.instance.Raise(new EVTLoadLevel("win_menu", true));
		Engine.Run(0.5f);
		// The banner appears on the win screen and is hidden once the level restarts.
		Assert.True(AdmobAd.Instance().BannerShown);
		Host.Raise(ActionType.ATRestartLevel);
		Assert.False(AdmobAd.Instance().BannerShown);
		Engine.Run(3.5f);

		// After the 7000 pack the win screen no longer shows a banner.
		Purchase(StoreImplementation.CARROTS_7000);
		Events.instance.Raise(new EVTLoadLevel("win_menu", true));
		Engine.Run(0.5f);
		Assert.False(AdmobAd.Instance().BannerShown);

		string path = Application.persistentDataPath;
		Host.Fresh();
		// The fresh host is pointed back at the previous save folder, so this start reads the save
		// in which ads were turned off.
		System.Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", path);
		printed = Host.Printed(() => Host.StartGame());
		Assert.Contains("DisableAd", printed);
		Assert.DoesNotContain("ShowInterstitialAd", printed);
	}
}
