using UnityEngine;

/// <summary>
/// The trailing notes mark which listeners handle each action: eve, char, shop or pwrup.
/// </summary>
public enum ActionType
{
	ATPlayPressed, // eve+char
	ATBackPressed, // eve
	ATSwipeRight,  // eve+shop
	ATSwipeLeft,   // eve+shop
	
	ATLevelPack1,  // eve
	ATLevelPack2,  // eve
	ATLevelPack3,  // eve
	
	ATSetLevels,   // eve
	ATShopPressed, // eve+char
	ATExit,        // eve
	
	/// <summary>
	/// The select actions go to the shop controller, which checks the unlock state.
	/// </summary>
	ATSelectRabbit,// eve
	ATSelectDog,   // eve
	ATSelectGirl,  // eve
	ATSelectGranny,// eve
	
	ATCharacterTab,// eve
	ATPowerupsTab, // eve
	ATGetCarrotsTab, //eve
	
	ATNone,
	ATSettings,
	ATShowHelp,
	ATHideHelp,
	ATSoundEffects,
	ATMusic,
	ATLoadLevelAtLevelsPage,
	ATRestartLevel,
	ATNextLevel,
	ATLoadLevelManager,
	ATResume,
	ATPause,
	ATStartFromCheckpoint,
	ATLoadShop,

	ATButtonPressed, //eve+char

	ATSlideStart, //eve
	ATSlideEnd, //eve

	ATBuyStar, //eve
	ATBuyPortal, //eve
	ATBuyMagnet, //eve
	ATBuyBottle, //eve

	ATBuyGigl, //eve
	ATBuyGranny, //eve
	ATBuyDog, //eve

	ATApplyPortal, // eve
	ATCheckPortalCount, // eve+pwrup

	ATPortalFail, // pwrup
	ATPortalProceed, // pwrup

	TACheckMagnetCount, //eve
	ATMagnetProceed, //pwrup
	ATApplyMagnet, //eve

	ATCheckBottleCount, //eve
	ATApplyBottle, //eve
	ATBottleProceed, //eve

	ATBackAdditive,
	ATLooseAdditive,
	ATWinAdditive,

	/// <summary>
	/// Buy actions for the six market packs in StoreImplementation.
	/// </summary>
	ATBuy1000,
	ATBuy3000,
	ATBuy7000,
	ATBuy15000,
	ATBuy45000,
	ATBuy95000,
	ATBuyRabbit,


	ATDisableButtons,
	ATEnableButtons,


	ATRateButton,
	ATMoreGamesButton,

	ATBottleEffectEnded,
}
