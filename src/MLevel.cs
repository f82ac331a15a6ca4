/*
 * Acts as a game manager that persists across scenes: it owns the saved progress in `test` (a
 * LevelPack written as XML under the app's persistent data path), plays music and sound effects,
 * and answers the rest of the game over the global `Events` bus. Start builds the audio sources,
 * then loads or creates the save and sets the ad state. Menu actions, store purchases and
 * level-completion events change `test`, save it, and raise EVTSend events so listeners refresh
 * their displays. Scene changes go through the Load coroutine, which passes through a transition
 * scene, shows a splash, picks music by level pack and restores the menu controller's state. The
 * flags `loading`, `pauseHitted` and `canProceedPause` are shared between the handlers and the
 * coroutine; they drop overlapping loads and gate when pause may open.
 */
using UnityEngine;
using System.Collections;
using AdmobAdLib;
using System;
using System.IO;
using Soomla.Store;

/// <summary>
/// The component is kept across scene loads by DontDestroyOnLoad in Start. OnEnable subscribes its
/// handlers before Start runs, so an event arriving that early finds `test` and the audio sources
/// not yet set.
/// </summary>
[Serializable]
public class MLevel : MonoBehaviour
{
    /// <summary>
    /// Holds the whole save: levels, carrot total (`totalScore`), consumable counts, unlocked and
    /// selected character, sound settings and the ad flag. Start replaces whatever the inspector
    /// holds, and ProceedLevelComplete swaps in a copy reloaded from disk.
    /// </summary>
    public LevelPack test;
    /// <summary>
    /// True while a Load coroutine is past its guard. A second Load that reaches the guard
    /// meanwhile exits, so that scene request is dropped, not queued.
    /// </summary>
    bool loading;

    /// <summary>
    /// These caches hold objects hidden while the shop overlay is open. Unity's tag search returns
    /// only active objects, so the hidden ones can be found again only through these arrays.
    /// ATBackAdditive reactivates them and sets the arrays back to null.
    /// </summary>
    GameObject[] looseTemp;
    GameObject[] cameraTemp;
    GameObject[] winTemp;

    /// <summary>
    /// ProceedAction picks one of these pages by runtime platform and opens it with
    /// Application.OpenURL.
    /// </summary>
    [SerializeField]
    public string rateAndroidURL = string.Empty;
    [SerializeField]
    public string rateiOSURL = string.Empty;
    [SerializeField]
    public string moreGamesAndroidURL = string.Empty;
    [SerializeField]
    public string moreGamesiOSURL = string.Empty;
    
    /// <summary>
    /// Start sets this to the persistent data path plus "/xml". Every save and load in the class
    /// joins it with "/" and `fileName`.
    /// </summary>
    string path = string.Empty;
    string fileName = "levelsData.xml";
    /// <summary>
    /// Instantiated on each non-additive load as the splash object named "!!!SplashScreen".
    /// ProceedExecutionOrder or the Load timeout removes it.
    /// </summary>
    [SerializeField]
    public GameObject loadingScreen;
    /// <summary>
    /// Load picks the music clip from the level pack prefix of the scene name. Prefix "00" and
    /// unknown prefixes use `menuMusic`; "01", "02" and "03" use forest, desert and snow.
    /// </summary>
    [SerializeField]
    public AudioClip menuMusic;
    [SerializeField]
    public AudioClip forestMusic;
    [SerializeField]
    public AudioClip desertMusic;
    [SerializeField]
    public AudioClip snowMusic;
    /// <summary>
    /// Start gives each effect clip its own AudioSource, so different effects can sound at once.
    /// </summary>
    [SerializeField]
    public AudioClip buttonPress;
    [SerializeField]
    public AudioClip checkpoint;
    [SerializeField]
    public AudioClip getCarrot;
    [SerializeField]
    public AudioClip raisePaw;
    [SerializeField]
    public AudioClip raiseStar;
    [SerializeField]
    public AudioClip slam;
    [SerializeField]
    public AudioClip slide;
    [SerializeField]
    public AudioClip win;
    /// <summary>
    /// Loops the current track. Muting sets the volume to 0 (0.6 when on) rather than stopping it,
    /// so the track keeps running while muted.
    /// </summary>
    AudioSource musicSource;
    /// <summary>
    /// Each source plays one clip. PlayEffect stops a source before playing it, so repeating an
    /// effect restarts it from the beginning.
    /// </summary>
    AudioSource effectClick;
    AudioSource effectCheckpoint;
    AudioSource effectRaiseCarrot;
    AudioSource effectRaisePow;
    AudioSource effectRaiseStar;
    AudioSource effectSlam;
    AudioSource effectSlide;
    AudioSource effectwin;

    /// <summary>
    /// Snapshot of the menu controller in scene "00_00", taken by LoadLevel when leaving that
    /// scene. Load writes it back after "00_00" loads again. ATLoadShop overwrites the two states
    /// directly before it asks for "00_00".
    /// </summary>
    MenuState currentMS = MenuState.MSNone;
    MenuState previosMS = MenuState.MSNone;
    int currentMLevelPack;
    int currentMLevelScreen;
    /// <summary>
    /// `pauseHitted` is true while a pause menu is believed open. `canProceedPause` becomes true
    /// only on EVTDie Start or on resume. Restart and most non-overlay loads clear both.
    /// </summary>
    bool pauseHitted;
    bool restoreMenuState;
    bool canProceedPause;

    bool canProceedLoad = true;
    /// <summary>
    /// Only the first Load call requests the interstitial ad and waits 3 seconds; this flag then
    /// turns false for good.
    /// </summary>
    bool initialLoad = true;
    /// <summary>
    /// This character is unlocked on every start and is selected when the save names none.
    /// </summary>
    [SerializeField]
    public CharacterType defaultCharacter;
    /// <summary>
    /// When set, every level is reported selectable and completed, and a newly created save starts
    /// with 50000 carrots.
    /// </summary>
    [SerializeField]
    public bool unlockAllLevels;
    /// <summary>
    /// Starting carrot total for a newly created save when `unlockAllLevels` is off.
    /// </summary>
    [SerializeField]
    public int initialMoneyAmount;

    public int currentLevelPack;

    /// <summary>
    /// Subscribes eleven event handlers plus the store purchase callback. OnDisable removes exactly
    /// the same set, so the two lists must be changed together.
    /// </summary>
    void OnEnable()
    {
        Events.instance.AddListener<EVTLevelComplete>(ProceedLevelComplete);
        Events.instance.AddListener<EVTMenu>(ProceedAction);
        Events.instance.AddListener<EVTCharacter>(ProceedCharacter);
        Events.instance.AddListener<EVTLoadLevel>(LoadLevel);
        Events.instance.AddListener<EVTExecutionOrder>(ProceedExecutionOrder);
        Events.instance.AddListener<EVTRequest>(ProceedRequest);
        Events.instance.AddListener<EVTSend>(ProceedSend);
        Events.instance.AddListener<EVTDie>(ProceedDie);
        Events.instance.AddListener<EVTTakeCurrency>(ProceedCurrency);
        Events.instance.AddListener<EVTRestart>(ProceedRestart);
        Events.instance.AddListener<EVTScore>(ProceedScore);
        StoreEvents.OnMarketPurchase += PurchaseSuccess;
    }

    void OnDisable()
    {
        Events.instance.RemoveListener<EVTLevelComplete>(ProceedLevelComplete);
        Events.instance.RemoveListener<EVTMenu>(ProceedAction);
        // Writes the save while unsubscribing, so progress reaches disk whenever the component is
        // disabled or destroyed.
        test.Save(path + "/" + fileName);
        Events.instance.RemoveListener<EVTCharacter>(ProceedCharacter);
        Events.instance.RemoveListener<EVTLoadLevel>(LoadLevel);
        Events.instance.RemoveListener<EVTExecutionOrder>(ProceedExecutionOrder);
        Events.instance.RemoveListener<EVTRequest>(ProceedRequest);
        Events.instance.RemoveListener<EVTSend>(ProceedSend);
        Events.instance.RemoveListener<EVTDie>(ProceedDie);
        Events.instance.RemoveListener<EVTTakeCurrency>(ProceedCurrency);
        Events.instance.RemoveListener<EVTRestart>(ProceedRestart);
        Events.instance.RemoveListener<EVTScore>(ProceedScore);
        StoreEvents.OnMarketPurchase -= PurchaseSuccess;
    }
    /// <summary>
    /// Matches the bought item by either its ItemId or its ID against the carrot pack names and
    /// adds that pack's amount to `totalScore`. Packs of 3000 and above also turn ads off, save,
    /// and disable ads at once. The 1000 pack only changes the in-memory total, which reaches disk
    /// with the next save. Purchases are started in ProceedAction's buy cases.
    /// </summary>
    void PurchaseSuccess(PurchasableVirtualItem pvi, string payload, System.Collections.Generic.Dictionary<string, string> extra)
    {
        if (pvi.ItemId.Equals("carrots_1000") || pvi.ID.Equals("carrots_1000"))
        {
            test.totalScore += 1000;
        }
        else if (pvi.ItemId.Equals("carrots_3000") || pvi.ID.Equals("carrots_3000"))
        {
            test.totalScore += 3000;
            test.showAd = false;
            test.Save(path + "/" + fileName);
            AdmobAd.Instance().DisableAd();
        }
        else if (pvi.ItemId.Equals("carrots_7000") || pvi.ID.Equals("carrots_7000"))
        {
            test.totalScore += 7000;
            test.showAd = false;
            test.Save(path + "/" + fileName);
            AdmobAd.Instance().DisableAd();
        }
        else if (pvi.ItemId.Equals("carrots_15000") || pvi.ID.Equals("carrots_15000"))
        {
            test.totalScore += 15000;
            test.showAd = false;
            test.Save(path + "/" + fileName);
            AdmobAd.Instance().DisableAd();
        }
        else if (pvi.ItemId.Equals("carrots_45000") || pvi.ID.Equals("carrots_45000"))
        {
            test.totalScore += 45000;
            test.showAd = false;
            test.Save(path + "/" + fileName);
            AdmobAd.Instance().DisableAd();
        }
        else if (pvi.ItemId.Equals("carrots_95000") || pvi.ID.Equals("carrots_95000"))
        {
            test.totalScore += 95000;
            test.showAd = false;
            test.Save(path + "/" + fileName);
            AdmobAd.Instance().DisableAd();
        }
        else
        {
            test.totalScore -= 1;
        }
        // Broadcast with id -1 so every listener updates its carrot display with the new total.
        Events.instance.Raise(new EVTSend(SendRequestType.SRTTotalScore, -1, test.totalScore, 0, false, string.Empty));
    }
    /// <summary>
    /// Pause stays blocked until the next EVTDie Start. The slide sound loops, so it has to be
    /// stopped here or it would keep playing after the restart.
    /// </summary>
    void ProceedRestart(EVTRestart e)
    {
        canProceedPause = false;
        pauseHitted = false;
        effectSlide.Stop();
    }
    /// <summary>
    /// Only the two pickup types listed get a sound; any other taken type plays nothing.
    /// </summary>
    void ProceedCurrency(EVTTakeCurrency e)
    {
        switch(e.takenType)
        {
            case CurrencyShowOption.CSOActive:
                StartCoroutine(PlayEffect(EffectType.ETGetCarrot));
                break;
            case CurrencyShowOption.CSOGold:
                StartCoroutine(PlayEffect(EffectType.ETGetPow));
                break;
        }
    }

    /// <summary>
    /// Maps death and checkpoint events to sounds. Finish stops the music so the win jingle plays
    /// alone. Start is the event that allows pausing during play.
    /// </summary>
    void ProceedDie(EVTDie e)
    {
        switch(e.dieType)
        {
            case DieType.CheckPoint:
                StartCoroutine(PlayEffect(EffectType.ETCheckPoint));
                break;
            case DieType.PushBack:
                StartCoroutine(PlayEffect(EffectType.ETSlam));
                break;
            case DieType.Horizontal:
                StartCoroutine(PlayEffect(EffectType.ETSlam));
                break;
            case DieType.Finish:
                musicSource.Stop();
                StartCoroutine(PlayEffect(EffectType.ETWin));
                break;
            case DieType.Start:
                canProceedPause = true;
                break;
        }
    }

    /// <summary>
    /// A coroutine only so callers can start it uniformly: it plays at once in the same frame and
    /// never waits. When effects are off it ends without touching any source.
    /// </summary>
    IEnumerator PlayEffect(EffectType et)
    {
        if(!test.soundEffectsEnabled)
            yield break;

        switch(et)
        {
            case EffectType.ETButton:
                effectClick.Stop();
                effectClick.Play();
                break;
            case EffectType.ETCheckPoint:
                effectCheckpoint.Stop();
                effectCheckpoint.Play();
                break;
            case EffectType.ETGetCarrot:
                effectRaiseCarrot.Stop();
                effectRaiseCarrot.Play();
                break;
            case EffectType.ETGetPow:
                effectRaisePow.Stop();
                effectRaisePow.Play();
                break;
            case EffectType.ETGetStar:
                effectRaiseStar.Stop();
                effectRaiseStar.Play();
                break;
            case EffectType.ETSlam:
                effectSlam.Stop();
                effectSlam.Play();
                break;
            case EffectType.ETSlide:
                effectSlide.Stop();
                effectSlide.Play();
                break;
            case EffectType.ETWin:
                effectwin.Stop();
                effectwin.Play();
                break;
        }
    }

    /// <summary>
    /// Stops all eight effect sources when the pause menu opens. Stop rather than pause means a
    /// later Play starts the clip from its beginning.
    /// </summary>
    void PauseAllEffects()
    {
        effectClick.Stop();
        effectCheckpoint.Stop();
        effectRaiseCarrot.Stop();
        effectRaisePow.Stop();
        effectRaiseStar.Stop();
        effectSlam.Stop();
        effectSlide.Stop();
        effectwin.Stop();
    }

    void ResumeAllEffects()
    {
    }

    /// <summary>
    /// Answers queries by raising EVTSend of the same type, mostly echoing the request's id so the
    /// asker can tell its reply apart. Values come straight from `test`. SRTNoADS replies with id
    /// -1 whatever id was asked.
    /// </summary>
    void ProceedRequest(EVTRequest e)
    {
        switch(e.type)
        {
            case SendRequestType.SRTNoADS:
                Events.instance.Raise(new EVTSend(SendRequestType.SRTNoADS, -1, 0, 0, test.showAd, string.Empty));
                break;
            case SendRequestType.SRTLevelComplete:
                // A null name gets no reply, and so does a name matching no level. With
                // `unlockAllLevels` the reply says completed whatever was stored.
                if(e._string != null)
                {
                    foreach(var item in test.levels)
                    {
                        if(item.name.Equals(e._string))
                        {
                            if(unlockAllLevels)
                            {
                                Events.instance.Raise(new EVTSend(SendRequestType.SRTLevelComplete, -1, 0, 0, true, e._string));
                            }
                            else
                            {
                                Events.instance.Raise(new EVTSend(SendRequestType.SRTLevelComplete, -1, 0, 0, item.completed, e._string));
                            }
                        }
                    }
                }
                break;
            case SendRequestType.SRTRabbitActive:
                Events.instance.Raise(new EVTSend(SendRequestType.SRTRabbitActive, e.id, 0, 0, test.rabbitActive, string.Empty));
                break;
            case SendRequestType.SRTGirlActive:
                Events.instance.Raise(new EVTSend(SendRequestType.SRTGirlActive, e.id, 0, 0, test.girlActive, string.Empty));
                break;
            case SendRequestType.SRTGrannyActive:
                Events.instance.Raise(new EVTSend(SendRequestType.SRTGrannyActive, e.id, 0, 0, test.grannyActive, string.Empty));
                break;
            case SendRequestType.SRTDogActive:
                Events.instance.Raise(new EVTSend(SendRequestType.SRTDogActive, e.id, 0, 0, test.dogActive, string.Empty));
                break;
            case SendRequestType.SRTBottlesCount:
                Events.instance.Raise(new EVTSend(SendRequestType.SRTBottlesCount, e.id, test.bottlesCount, 0, false, string.Empty));
                break;
            case SendRequestType.SRTPortalsCount:
                Events.instance.Raise(new EVTSend(SendRequestType.SRTPortalsCount, e.id, test.portalsCount, 0, false, string.Empty));
                break;
            case SendRequestType.SRTMagnetsCount:
                Events.instance.Raise(new EVTSend(SendRequestType.SRTMagnetsCount, e.id, test.magnetsCount, 0, false, string.Empty));
                break;
            case SendRequestType.SRTStartsCount:
                Events.instance.Raise(new EVTSend(SendRequestType.SRTStartsCount, e.id, test.starsCount, 0, false, string.Empty));
                break;
            case SendRequestType.SRTTotalScore:
                Events.instance.Raise(new EVTSend(SendRequestType.SRTTotalScore, e.id, test.totalScore, 0, false, string.Empty));
                break;
            case SendRequestType.SRTSoundEffects:
                Events.instance.Raise(new EVTSend(SendRequestType.SRTSoundEffects, e.id, 0, 0, test.soundEffectsEnabled, string.Empty));
                break;
            case SendRequestType.SRTMusic:
                Events.instance.Raise(new EVTSend(SendRequestType.SRTMusic, e.id, 0, 0, test.musicEnabled, string.Empty));
                break;
            case SendRequestType.SRTHighScoreOfLevelWithName:
                // Replies once per level whose name matches, with that level's stored best score.
                // A name matching no level gets no reply.
                foreach(var item in test.levels)
                {
                    if(item.name.Equals(e._string))
                    {
                        //level with name was found complied request
                        Events.instance.Raise(new EVTSend(SendRequestType.SRTHighScoreOfLevelWithName, e.id, item.score, 0, false, e._string));
                    }
                }
                break;
        }
    }

	/// <summary>
	/// EVTSend events raised by this class come back through here too. Only carrots collected on a
	/// level are acted on: they are added to the total and saved. Every other type falls through
	/// the switch.
	/// </summary>
	void ProceedSend (EVTSend e)
	{
        switch(e.type)
        {
            case SendRequestType.SRTCarrotsTakenOnLevel:
                test.totalScore += e._int;
                test.Save(path + "/" + fileName);
            break;
        }
	}

    /// <summary>
    /// Sequences the splash and music: when a camera reports itself placed, the splash is destroyed
    /// and EOSplashDeleted is raised. That event in turn starts the music, so the track begins only
    /// once the splash is gone.
    /// </summary>
    void ProceedExecutionOrder(EVTExecutionOrder e)
    {
        switch(e.type)
        {
            case ExecutionOrderEventType.EOCameraPlaced:
            // Found by the name Load gives the splash. If no splash exists, EOSplashDeleted is not
            // raised from here.
            GameObject temp = GameObject.Find("!!!SplashScreen");
            if(temp != null)
            {
                Destroy(temp);
                Events.instance.Raise(new EVTExecutionOrder(ExecutionOrderEventType.EOSplashDeleted));
            }
            break;
            case ExecutionOrderEventType.EOSplashDeleted:
            musicSource.Play();
            break;
            case ExecutionOrderEventType.EOTCanProceedLoad:
                Debug.Log("can proceed level load");
                canProceedLoad = true;
            break;
        }
    }

    /// <summary>
    /// Runs before any scene change, overlays included. When leaving the menu scene "00_00", it
    /// copies the menu controller's page and state so Load can put them back. `restoreMenuState` is
    /// not reset in the code shown, so after the first capture every later load of "00_00" restores
    /// the latest snapshot.
    /// </summary>
    void LoadLevel (EVTLoadLevel e)
    {
        if(Application.loadedLevelName.Equals("00_00"))
        {
            GameObject temp = GameObject.Find("!!!MenuController");
            if(temp != null)
            {
                currentMS = temp.GetComponent<SCMenuController>().currentState;
                previosMS = temp.GetComponent<SCMenuController>().previosState;
                currentMLevelPack = temp.GetComponent<SCMenuController>().currentLevelPack;
                currentMLevelScreen = temp.GetComponent<SCMenuController>().currentLevelPage;
                restoreMenuState = true;
            }
        }
        StartCoroutine(Load(e.levelName, e.additive));

    }

    /// <summary>
    /// Answers only STRequest. The STSend reply raised here comes back to this handler and is
    /// ignored by the first check, which keeps it from looping.
    /// </summary>
    void ProceedCharacter (EVTCharacter e)
    {
        if(e.sendType != SendType.STRequest)
            return;

        if(test != null)
        {
            Events.instance.Raise(new EVTCharacter(SendType.STSend, test.selectedCharacter));
        }
    }

    void ProceedScore (EVTScore e)
    {
        switch(e.scoreType)
        {
            // Replies for the first level whose name matches, then returns. An unknown name gets
            // no reply.
            case ScoreType.STHighScoreRequest:
                foreach(Level item in test.levels)
                {
                    if(item.name.Equals(e.levelName))
                    {
                        Events.instance.Raise(new EVTScore(ScoreType.STHighScoreSend, item.name, item.score));
                        return;
                    }
                }
            break;
            case ScoreType.STTotalScoreRequest:
                // If `test` is still null, the save is read from disk when the file exists. If it
                // stays null, no reply is sent.
                if(test == null && File.Exists (path + "/" + fileName)) {
                    test = LevelPack.Load (path + "/" + fileName);
                }

                if (test != null) {
                    Events.instance.Raise(new EVTScore(ScoreType.STTotalScoreSend, string.Empty, test.totalScore));
                }
            break;
            }
        return;
    }

    /// <summary>
    /// Central dispatcher for menu and gameplay actions. Most cases change `test`, save it, then
    /// broadcast the changed values through EVTSend so the UI refreshes.
    /// </summary>
    void ProceedAction (EVTMenu e)
    {
        switch(e.whatHappens)
        {
            case ActionType.ATRateButton:
            {
                // Only Android, iPhone, Windows player and Windows editor open a page; any other
                // platform does nothing.
                if(Application.platform == RuntimePlatform.Android)
                {
                    Application.OpenURL(rateAndroidURL);
                }
                else if(Application.platform == RuntimePlatform.IPhonePlayer) 
                {
                    Application.OpenURL(rateiOSURL);
                }
                else if (Application.platform == RuntimePlatform.WindowsPlayer){
                    Application.OpenURL(rateiOSURL);
                } else if (Application.platform == RuntimePlatform.WindowsEditor) {
                  Application.OpenURL (rateiOSURL);
                }
            }
            break;
            case ActionType.ATMoreGamesButton:
            {
                if(Application.platform == RuntimePlatform.Android)
                {
                    Application.OpenURL(moreGamesAndroidURL);
                }
                else if(Application.platform == RuntimePlatform.IPhonePlayer) 
                {
                    Application.OpenURL(moreGamesiOSURL);
                }
                else if (Application.platform == RuntimePlatform.WindowsPlayer){
                    Application.OpenURL(rateiOSURL);
                } else if (Application.platform == RuntimePlatform.WindowsEditor) {
                    Application.OpenURL (rateiOSURL);
                }
            }
            break;
            case ActionType.ATBuy1000:
            // BuyItem only starts the store purchase. Carrots are credited later in
            // PurchaseSuccess through OnMarketPurchase. Any exception thrown here is swallowed, so
            // a failed start gives no feedback.
            try{
                StoreInventory.BuyItem("carrots_1000");
            }
            catch(Exception)
                {
                }
            break;
            case ActionType.ATBuy3000:
            try{
                StoreInventory.BuyItem("carrots_3000");
            }
            catch(Exception)
                {
                }
            break;
            case ActionType.ATBuy7000:
            try{
                StoreInventory.BuyItem("carrots_7000");
            }
            catch(Exception)
                {
                }
            break;
            case ActionType.ATBuy15000:
            try{
                StoreInventory.BuyItem("carrots_15000");
            }
            catch(Exception)
                {
                }
            break;
            case ActionType.ATBuy45000:
            try{
                StoreInventory.BuyItem("carrots_45000");
            }
            catch(Exception)
                {
                }
            break;
            case ActionType.ATBuy95000:
            try{
                StoreInventory.BuyItem("carrots_95000");
            }
            catch(Exception)
                {
                }
            break;
            // Closes the shop overlay: destroys its root, then reactivates the objects hidden when
            // it opened. Each cache is re-queried only if null, and the search then finds only
            // objects that are still active. The lose and win banners get their Animator disabled
            // and their scale set to 1 before being shown.
            case ActionType.ATBackAdditive:
                GameObject bg = GameObject.Find("!!!ShopAdditiveRoot");
                if(bg != null)
                {
                    Destroy(bg);
                }
                if(cameraTemp == null)
                {
                    cameraTemp = GameObject.FindGameObjectsWithTag("CameraButtons");
                }
                if(looseTemp == null)
                {
                    looseTemp = GameObject.FindGameObjectsWithTag("LooseMenuObjects");
                }
                if(winTemp == null)
                {
                    winTemp = GameObject.FindGameObjectsWithTag("WinMenuObjects");
                }

                if(cameraTemp != null)
                {
                    foreach(var item in cameraTemp)
                    {
                        if(item != null)
                        {
                            item.SetActive(true);
                        }
                    }
                    cameraTemp = null;
                }
                if(looseTemp != null)
                {
                    foreach(var item in looseTemp)
                    {
                        if(item != null && item.name.Equals("!!!LooseMenuBanner"))
                        {
                            if(item.GetComponent<Animator>() != null)
                            {
                                item.GetComponent<Animator>().enabled = false;
                            }
                            item.transform.localScale = new Vector3(1f, 1f, 1f);
                        }
                        if(item != null)
                        {
                            item.SetActive(true);
                        }
                    }
                    looseTemp = null;
                }
                if(winTemp != null)
                {
                    foreach(var item in winTemp)
                    {
                        if(item != null && item.name.Equals("!!!WinMenuBanner"))
                        {
                            if(item.GetComponent<Animator>() != null)
                            {
                                item.GetComponent<Animator>().enabled = false;
                            }
                            item.transform.localScale = new Vector3(1f, 1f, 1f);
                        }
                        if(item != null)
                        {
                            item.SetActive(true);
                        }
                    }
                    winTemp = null;
                }
                // Consumables may have been bought in the shop, so the four counts are
                // re-broadcast for the restored screen.
                Events.instance.Raise(new EVTSend(SendRequestType.SRTBottlesCount, -1, test.bottlesCount, 0, false, string.Empty));
                Events.instance.Raise(new EVTSend(SendRequestType.SRTMagnetsCount, -1, test.magnetsCount, 0, false, string.Empty));
                Events.instance.Raise(new EVTSend(SendRequestType.SRTPortalsCount, -1, test.portalsCount, 0, false, string.Empty));
                Events.instance.Raise(new EVTSend(SendRequestType.SRTStartsCount, -1, test.starsCount, 0, false, string.Empty));
            break;
            // Opening the shop from the lose screen hides the camera buttons and lose-menu
            // objects. It caches them first, because once inactive they can no longer be found by
            // tag, and then loads the shop scene additively on top.
            case ActionType.ATLooseAdditive:
                if(cameraTemp == null)
                {
                    cameraTemp = GameObject.FindGameObjectsWithTag("CameraButtons");
                }
                if(looseTemp == null)
                {
                    looseTemp = GameObject.FindGameObjectsWithTag("LooseMenuObjects");
                }
                if(cameraTemp != null)
                {
                    foreach(var item in cameraTemp)
                    {
                        if(item != null)
                        {
                            item.SetActive(false);
                        }
                    }
                }
                if(looseTemp != null)
                {
                    foreach(var item in looseTemp)
                    {
                        if(item != null)
                        {
                            item.SetActive(false);
                        }
                    }
                }
                Events.instance.Raise(new EVTLoadLevel("shop_additive", true));
            break;
            // Same as the lose case, but caches and hides the win-menu objects before loading the
            // shop additively.
            case ActionType.ATWinAdditive:
                if(cameraTemp == null)
                {
                    cameraTemp = GameObject.FindGameObjectsWithTag("CameraButtons");
                }
                if(winTemp == null)
                {
                    winTemp = GameObject.FindGameObjectsWithTag("WinMenuObjects");
                }
                if(cameraTemp != null)
                {
                    foreach(var item in cameraTemp)
                    {
                        if(item != null)
                        {
                            item.SetActive(false);
                        }
                    }
                }
                if(winTemp != null)
                {
                    foreach(var item in winTemp)
                    {
                        if(item != null)
                        {
                            item.SetActive(false);
                        }
                    }
                }
                Events.instance.Raise(new EVTLoadLevel("shop_additive", true));
            break;
            // Character prices are 1000 for girl and rabbit, 2000 for granny and 3000 for dog. For
            // example, a total of 1500 buys the girl and leaves 500, but is refused for the granny
            // with nothing raised. On success all four unlock flags are broadcast together, and
            // the selected character is requested so the shop refreshes.
            case ActionType.ATBuyGigl:
                if(test.totalScore >= 1000)
                {
                    test.totalScore -= 1000;
                    test.girlActive = true;
                    test.Save(path + "/" + fileName);
                    Events.instance.Raise(new EVTSend(SendRequestType.SRTTotalScore, -1, test.totalScore, 0, false, string.Empty));
                    Events.instance.Raise(new EVTSend(SendRequestType.SRTDogActive, -1, 0, 0, test.dogActive, string.Empty));
                    Events.instance.Raise(new EVTSend(SendRequestType.SRTRabbitActive, -1, 0, 0, test.rabbitActive, string.Empty));
                    Events.instance.Raise(new EVTSend(SendRequestType.SRTGrannyActive, -1, 0, 0, test.grannyActive, string.Empty));
                    Events.instance.Raise(new EVTSend(SendRequestType.SRTGirlActive, -1, 0, 0, test.girlActive, string.Empty));
                    Events.instance.Raise(new EVTRequest(SendRequestType.SRTSelectedCharacter, -1, string.Empty));
                }
            break;
            case ActionType.ATBuyRabbit:
                if(test.totalScore >= 1000)
                {
                    test.totalScore -= 1000;
                    test.rabbitActive = true;
                    test.Save(path + "/" + fileName);
                    Events.instance.Raise(new EVTSend(SendRequestType.SRTTotalScore, -1, test.totalScore, 0, false, string.Empty));
                    Events.instance.Raise(new EVTSend(SendRequestType.SRTDogActive, -1, 0, 0, test.dogActive, string.Empty));
                    Events.instance.Raise(new EVTSend(SendRequestType.SRTRabbitActive, -1, 0, 0, test.rabbitActive, string.Empty));
                    Events.instance.Raise(new EVTSend(SendRequestType.SRTGrannyActive, -1, 0, 0, test.grannyActive, string.Empty));
                    Events.instance.Raise(new EVTSend(SendRequestType.SRTGirlActive, -1, 0, 0, test.girlActive, string.Empty));
                    Events.instance.Raise(new EVTRequest(SendRequestType.SRTSelectedCharacter, -1, string.Empty));
                }
            break;
            case ActionType.ATBuyGranny:
                if(test.totalScore >= 2000)
                {
                    test.totalScore -= 2000;
                    test.grannyActive = true;
                    test.Save(path + "/" + fileName);
                    Events.instance.Raise(new EVTSend(SendRequestType.SRTTotalScore, -1, test.totalScore, 0, false, string.Empty));
                    Events.instance.Raise(new EVTSend(SendRequestType.SRTDogActive, -1, 0, 0, test.dogActive, string.Empty));
                    Events.instance.Raise(new EVTSend(SendRequestType.SRTRabbitActive, -1, 0, 0, test.rabbitActive, string.Empty));
                    Events.instance.Raise(new EVTSend(SendRequestType.SRTGrannyActive, -1, 0, 0, test.grannyActive, string.Empty));
                    Events.instance.Raise(new EVTSend(SendRequestType.SRTGirlActive, -1, 0, 0, test.girlActive, string.Empty));
                    Events.instance.Raise(new EVTRequest(SendRequestType.SRTSelectedCharacter, -1, string.Empty));
                }
            break;
            case ActionType.ATBuyDog:
                if(test.totalScore >= 3000)
                {
                    test.totalScore -= 3000;
                    test.dogActive = true;
                    test.Save(path + "/" + fileName);
                    Events.instance.Raise(new EVTSend(SendRequestType.SRTTotalScore, -1, test.totalScore, 0, false, string.Empty));
                    Events.instance.Raise(new EVTSend(SendRequestType.SRTDogActive, -1, 0, 0, test.dogActive, string.Empty));
                    Events.instance.Raise(new EVTSend(SendRequestType.SRTRabbitActive, -1, 0, 0, test.rabbitActive, string.Empty));
                    Events.instance.Raise(new EVTSend(SendRequestType.SRTGrannyActive, -1, 0, 0, test.grannyActive, string.Empty));
                    Events.instance.Raise(new EVTSend(SendRequestType.SRTGirlActive, -1, 0, 0, test.girlActive, string.Empty));
                    Events.instance.Raise(new EVTRequest(SendRequestType.SRTSelectedCharacter, -1, string.Empty));
                }
            break;
            // Stars cost 500, and `starsCount + 10 < 100` caps the count at 90. At 89 the test is
            // 99 < 100, so the buy goes through to 90. At 90 it is 100 < 100, so the buy is
            // refused. Portals, magnets and bottles use the same cap.
            case ActionType.ATBuyStar:
                if(test.totalScore >= 500 && test.starsCount + 10 < 100)
                {
                    test.totalScore -= 500;
                    test.starsCount += 1;
                    test.Save(path + "/" + fileName);
                    Events.instance.Raise(new EVTSend(SendRequestType.SRTTotalScore, -1, test.totalScore, 0, false, string.Empty));
                    Events.instance.Raise(new EVTSend(SendRequestType.SRTStartsCount, -1, test.starsCount, 0, false, string.Empty));
                }
            break;
            case ActionType.ATBuyPortal:
                if(test.totalScore >= 1000 && test.portalsCount + 10 < 100)
                {
                    test.totalScore -= 1000;
                    test.portalsCount += 1;
                    test.Save(path + "/" + fileName);
                    Events.instance.Raise(new EVTSend(SendRequestType.SRTTotalScore, -1, test.totalScore, 0, false, string.Empty));
                    Events.instance.Raise(new EVTSend(SendRequestType.SRTPortalsCount, -1, test.portalsCount, 0, false, string.Empty));
                }
            break;
            // The check cases only announce that a consumable may be used. The count changes
            // later, when the matching Proceed or Fail action arrives.
            case ActionType.TACheckMagnetCount:
                if(test.magnetsCount > 0)
                {
                    Events.instance.Raise(new EVTMenu(ActionType.ATApplyMagnet));
                }
            break;
            case ActionType.ATMagnetProceed:
                // Spends one magnet once it has actually been applied, then saves and broadcasts
                // the new count.
                test.magnetsCount -= 1;
                test.Save(path + "/" + fileName);
                Events.instance.Raise(new EVTSend(SendRequestType.SRTMagnetsCount, -1, test.magnetsCount, 0, false, string.Empty));
            break;
            case ActionType.ATCheckBottleCount:
                if(test.bottlesCount > 0)
                {
                    Events.instance.Raise(new EVTMenu(ActionType.ATApplyBottle));
                }
            break;
            case ActionType.ATBottleProceed:
                test.bottlesCount -= 1;
                test.Save(path + "/" + fileName);
                Events.instance.Raise(new EVTSend(SendRequestType.SRTBottlesCount, -1, test.bottlesCount, 0, false, string.Empty));
            break;
            case ActionType.ATCheckPortalCount:
                if(test.portalsCount > 0)
                {
                    Events.instance.Raise(new EVTMenu(ActionType.ATApplyPortal));
                }
            break;
            // Gives back a portal that was taken but could not be used, then saves.
            case ActionType.ATPortalFail:
                test.portalsCount += 1;
                test.Save(path + "/" + fileName);
                Events.instance.Raise(new EVTSend(SendRequestType.SRTPortalsCount, -1, test.portalsCount, 0, false, string.Empty));
            break;
            case ActionType.ATPortalProceed:
                // Takes one portal without saving here. The lower count reaches disk with the next
                // save of `test`.
                test.portalsCount -= 1;
                Events.instance.Raise(new EVTSend(SendRequestType.SRTPortalsCount, -1, test.portalsCount, 0, false, string.Empty));
            break;
            case ActionType.ATBuyMagnet:
                if(test.totalScore >= 2000 && test.magnetsCount + 10 < 100)
                {
                    test.totalScore -= 2000;
                    test.magnetsCount += 1;
                    test.Save(path + "/" + fileName);
                    Events.instance.Raise(new EVTSend(SendRequestType.SRTTotalScore, -1, test.totalScore, 0, false, string.Empty));
                    Events.instance.Raise(new EVTSend(SendRequestType.SRTMagnetsCount, -1, test.magnetsCount, 0, false, string.Empty));
                }
            break;
            case ActionType.ATBuyBottle:
                if(test.totalScore >= 3000 && test.bottlesCount + 10 < 100)
                {
                    test.totalScore -= 3000;
                    test.bottlesCount += 1;
                    test.Save(path + "/" + fileName);
                    Events.instance.Raise(new EVTSend(SendRequestType.SRTTotalScore, -1, test.totalScore, 0, false, string.Empty));
                    Events.instance.Raise(new EVTSend(SendRequestType.SRTBottlesCount, -1, test.bottlesCount, 0, false, string.Empty));
                }
            break;
            // Flips the effects setting. PlayEffect reads it on every play, so the change applies
            // at once.
            case ActionType.ATSoundEffects:
                test.soundEffectsEnabled = !test.soundEffectsEnabled;
                test.Save(path + "/" + fileName);
                Events.instance.Raise(new EVTSend(SendRequestType.SRTSoundEffects, -1, 0, 0, test.soundEffectsEnabled, string.Empty));
            break;
            case ActionType.ATMusic:
                test.musicEnabled = !test.musicEnabled;
                test.Save(path + "/" + fileName);
                Events.instance.Raise(new EVTSend(SendRequestType.SRTMusic, -1, 0, 0, test.musicEnabled, string.Empty));
                // Muting by volume leaves the track running, so turning music back on continues
                // where it is rather than restarting.
                if(test.musicEnabled)
                {
                    musicSource.volume = 0.6f;
                }
                else
                {
                    musicSource.volume = 0.0f;
                }
            break;
            // The slide source loops, so it sounds until ATSlideEnd, a restart or PauseAllEffects
            // stops it.
            case ActionType.ATSlideStart:
                StartCoroutine(PlayEffect(EffectType.ETSlide));
            break;
            case ActionType.ATSlideEnd:
                effectSlide.Stop();
            break;
            case ActionType.ATButtonPressed:
                StartCoroutine(PlayEffect(EffectType.ETButton));
            break;
            case ActionType.ATSetLevels:
                SetLevels();
            break;
            // Selecting a character only records and saves it. Unlocking happens in the buy cases
            // and in Start.
            case ActionType.ATSelectGirl:
                test.selectedCharacter = CharacterType.CTGirl;
                test.Save(path + "/" + fileName);
            break;
            case ActionType.ATSelectRabbit:
                test.selectedCharacter = CharacterType.CTRabbit;
                test.Save(path + "/" + fileName);
            break;
            case ActionType.ATSelectGranny:
                test.selectedCharacter = CharacterType.CTGranny;
                test.Save(path + "/" + fileName);
            break;
            case ActionType.ATSelectDog:
                test.selectedCharacter = CharacterType.CTDog;
                test.Save(path + "/" + fileName);
            break;
            // Hides the banner before leaving, since Load shows it again only on win or lose
            // screens.
            case ActionType.ATLoadLevelAtLevelsPage:
                AdmobAd.Instance().HideBannerAd();
                Events.instance.Raise(new EVTLoadLevel("00_00", false));
            break;
            case ActionType.ATLoadLevelManager:
                AdmobAd.Instance().HideBannerAd();
                Events.instance.Raise(new EVTLoadLevel("00_00", false));
            break;
            case ActionType.ATLoadShop:
                AdmobAd.Instance().HideBannerAd();
                previosMS = MenuState.MSLevels;
                currentMS = MenuState.MSShop;
                Events.instance.Raise(new EVTLoadLevel("00_00", false));
            break;
            // Reloads the current scene non-additively, going through the transition scene and
            // splash again.
            case ActionType.ATRestartLevel:
                AdmobAd.Instance().HideBannerAd();
                Events.instance.Raise(new EVTLoadLevel(Application.loadedLevelName, false));
            break;
            // Removes every object tagged PauseMenu and gives input back to the buttons. It turns
            // MInput off as gameplay scenes do, unpauses, and allows pausing again.
            case ActionType.ATResume:
                GameObject[] temp = GameObject.FindGameObjectsWithTag("PauseMenu");
                if(temp != null)
                {
                    for(int i = 0; i < temp.Length; i++)
                    {
                        Destroy(temp[i]);
                    }
                }
                Events.instance.Raise(new EVTMenu(ActionType.ATEnableButtons));
                ResumeAllEffects();
                GetComponent<MInput>().enabled = false;
                Events.instance.Raise(new EVTPause(false));
                pauseHitted = false;
                canProceedPause = true;
            break;
            // Advances only if the current scene is recorded as completed. The scene name is read
            // as "PP_LL". For example, "02_05" leads to "02_06", "01_24" leads to "02_01", and
            // "03_24" returns to the menu "00_00". A name without two numeric parts makes
            // int.Parse throw.
            case ActionType.ATNextLevel:
                AdmobAd.Instance().HideBannerAd();
                foreach (Level item in test.levels) {
                    if(item.name.Equals(Application.loadedLevelName)
                       && item.completed)
                    {
                        string loadLevel = string.Empty;
                        
                        string[] tempString = Application.loadedLevelName.Split('_');
                        
                        int i = int.Parse (tempString [0]);
                        int j = int.Parse (tempString [1]);
                        
                        if (j < 24) {
                            j += 1;
                            loadLevel = i.ToString ("00") + "_" + j.ToString ("00");
                        } else {
                            if (i < 3) {
                                i += 1;
                                loadLevel = i.ToString ("00") + "_" + "01";
                            } else if (i == 3) {
                                loadLevel = "00_00";
                            }
                        }
                        
                        Events.instance.Raise (new EVTLoadLevel (loadLevel, false));
                    }
                }
            break;
            // Clears a stale `pauseHitted` when no PauseMenu object is present. A new pause then
            // opens only when pausing is allowed: it raises the pause event, loads "pause_menu"
            // additively and stops all effects.
            case ActionType.ATPause:
                if(pauseHitted)
                {
                    GameObject temp2 = GameObject.FindWithTag("PauseMenu");
                    if(temp2 == null)
                    {
                        pauseHitted = false;
                    }
                }
                if(!pauseHitted && canProceedPause)
                {
                    Events.instance.Raise(new EVTPause(true));
                    Events.instance.Raise(new EVTLoadLevel("pause_menu", true));
                    PauseAllEffects();
                    pauseHitted = true;
                }
            break;

            
            // Needs at least one star. It removes the lose-menu objects, spends the star, saves,
            // then asks gameplay to restart from the checkpoint. With zero stars only the banner
            // is hidden.
            case ActionType.ATStartFromCheckpoint:
                AdmobAd.Instance().HideBannerAd();
                if(test.starsCount > 0)
                {
                    Events.instance.Raise(new EVTMenu(ActionType.ATEnableButtons));
                    if(looseTemp == null)
                    {
                        looseTemp = GameObject.FindGameObjectsWithTag("LooseMenuObjects");
                    }
                    if(looseTemp != null)
                    {
                        foreach(var item in looseTemp)
                        {
                            if(item != null)
                            {
                                Destroy(item);
                            }
                        }
                        looseTemp = null;
                    }
                    test.starsCount -= 1;
                    test.Save(path + "/" + fileName);
                    Events.instance.Raise(new EVTStartFromCheckpoint());
                    test.Save(path + "/" + fileName);
                }
            break;
        }
    }

    /// <summary>
    /// Records a finished level only when the event asks to go to the menu. The entry is found by
    /// the loaded scene's name. The best score is kept, so a stored 120 stays 120 after a run of
    /// 90. `moSlams` and `allCups` stay true once earned, and the level is marked completed. A
    /// level not yet in the list is appended.
    /// </summary>
    void ProceedLevelComplete (EVTLevelComplete e)
    {
        if(e.loadMenu)
        {
            bool add = true;
            if(test.levels != null)
            {
                for(int i = 0; i < test.levels.Length; i++)
                {
                    if(test.levels[i].name.Equals(Application.loadedLevelName))
                    {
                        add = false;
                        if(e.score > test.levels[i].score)
                        {
                            test.levels[i].score = e.score;
                        }
                        if(!test.levels[i].moSlams)
                        {
                            test.levels[i].moSlams = e.noSlams;
                        }
                        if(!test.levels[i].allCups)
                        {
                            test.levels[i].allCups = e.allCups;
                        }
                        test.levels[i].completed = true;
                        break;
                    }
                }
            }
            if(add)
            {
                Level level = new Level();
                level.name = Application.loadedLevelName;
                level.allCups = e.allCups;
                level.completed = true;
                level.moSlams = e.noSlams;
                level.score = e.score;
                test.AddLevel(level);
            }
            // Saves, then replaces `test` with what was just written, so the in-memory copy
            // matches the file.
            test.Save(path + "/" + fileName);
            test = LevelPack.Load(path + "/" + fileName);
        }
    }
	// Use this for initialization
	void Start ()
    {
        // Music and slide loop; every other source plays once per trigger. All sources are created
        // before the save is read, because handlers may play sounds as soon as `test` exists.
        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.loop = true;
        musicSource.clip = menuMusic;

        effectCheckpoint = gameObject.AddComponent<AudioSource>();
        effectCheckpoint.loop = false;
        effectCheckpoint.clip = checkpoint;
        effectCheckpoint.Stop();

        effectClick = gameObject.AddComponent<AudioSource>();
        effectClick.clip = buttonPress;
        effectClick.loop = false;
        effectClick.Stop();

        effectRaiseCarrot = gameObject.AddComponent<AudioSource>();
        effectRaiseCarrot.clip = getCarrot;
        effectRaiseCarrot.loop = false;
        effectRaiseCarrot.Stop();

        effectRaisePow = gameObject.AddComponent<AudioSource>();
        effectRaisePow.clip = raisePaw;
        effectRaisePow.loop = false;
        effectRaisePow.Stop();

        effectRaiseStar = gameObject.AddComponent<AudioSource>();
        effectRaiseStar.clip = raiseStar;
        effectRaiseStar.loop = false;
        effectRaiseStar.Stop();

        effectSlam = gameObject.AddComponent<AudioSource>();
        effectSlam.clip = slam;
        effectSlam.loop = false;
        effectSlam.Stop();

        effectSlide = gameObject.AddComponent<AudioSource>();
        effectSlide.clip = slide;
        effectSlide.loop = true;
        effectSlide.Stop();

        effectwin = gameObject.AddComponent<AudioSource>();
        effectwin.clip = win;
        effectwin.loop = false;
        effectwin.Stop();



        // Vsync is turned off so the 60 frames per second target takes effect instead of the
        // display's refresh rate.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;
        DontDestroyOnLoad (this);
        // Replaces any LevelPack set in the inspector. One of the three branches below then fills
        // it.
        test = new LevelPack();

        path = Application.persistentDataPath + "/xml";
            
        // When the xml folder is missing, the folder and a fresh save are created. When the folder
        // and file exist, the save is loaded. When the folder exists but the file does not, a
        // fresh save with larger starting stocks is made. The first branch does not publish the
        // level list; the other two call SetLevels.
        if (!Directory.Exists (path)) {

            Directory.CreateDirectory(path);
            // Builds 72 entries named "01_01" through "03_24", two digits each. These names match
            // the scene names that ATNextLevel, Load's music choice and ProceedLevelComplete rely
            // on.
            for(int i = 1; i <= 3; i++)
            {
                for(int j = 1; j <= 24; j++)
                {
                    Level e = new Level();
                    e.name = i.ToString ("00") + "_" + j.ToString ("00");
                    e.allCups = false;
                    e.completed = false;
                    e.moSlams = false;
                    e.score = 0;
                    test.AddLevel(e);
                }
            }
                if(unlockAllLevels)
                {
                test.totalScore = 50000;
                }
                else
                {
                    test.totalScore = initialMoneyAmount;
                }
            test.selectedCharacter = defaultCharacter;
            // Starting stocks for a save created together with its folder: 3 stars, 5 bottles, 3
            // portals and 7 magnets.
            test.starsCount = 3;
            test.bottlesCount = 5;
            test.portalsCount = 3;
            test.magnetsCount = 7;
            test.soundEffectsEnabled = true;
            test.musicEnabled = true;
            test.grannyActive = false;
            test.dogActive = false;
            test.girlActive = false;
            test.rabbitActive = false;
            test.showAd = true;

            test.Save(path + "/" + fileName);
        } else if (File.Exists (path + "/" + fileName)) {
            // Loads the existing save and publishes the level list so a menu present at start can
            // show it.
            test = LevelPack.Load (path + "/" + fileName);
            SetLevels();
        } else {
            for(int i = 1; i <= 3; i++)
            {
                for(int j = 1; j <= 24; j++)
                {
                    Level e = new Level();
                    e.name = i.ToString ("00") + "_" + j.ToString ("00");
                    e.allCups = false;
                    e.completed = false;
                    e.moSlams = false;
                    e.score = 0;
                    test.AddLevel(e);
                }
            }
                if(unlockAllLevels)
                {
                test.totalScore = 50000;
                }
                else
                {
                    test.totalScore = initialMoneyAmount;
                }
            test.selectedCharacter = defaultCharacter;
            // A save recreated in an existing folder starts with 10 of each consumable.
            test.starsCount = 10;
            test.bottlesCount = 10;
            test.portalsCount = 10;
            test.magnetsCount = 10;
            test.soundEffectsEnabled = true;
            test.musicEnabled = true;
            test.grannyActive = false;
            test.dogActive = false;
            test.girlActive = false;
            test.rabbitActive = false;
            test.showAd = true;

            test.Save(path + "/" + fileName);

            SetLevels();
        }
        // Applies the saved music setting through volume. The track is not started here; it starts
        // on EOSplashDeleted.
        if(test.musicEnabled)
        {
            musicSource.volume = 0.6f;
        }
        else
        {
            musicSource.volume = 0.0f;
        }
        // On every start the default character is unlocked, and made the selected one when the
        // save names none; a selection saved in an earlier session stays.
        switch(defaultCharacter)
        {
            case CharacterType.CTRabbit:
            test.rabbitActive = true;
            break;
            case CharacterType.CTDog:
            test.dogActive = true;
            break;
            case CharacterType.CTGirl:
            test.girlActive = true;
            break;
            case CharacterType.CTGranny:
            test.grannyActive = true;
            break;
        }
        if(test.selectedCharacter == CharacterType.CTNone)
        {
            test.selectedCharacter = defaultCharacter;
        }
        // Saves again so the unlock and selection just applied reach disk.
        test.Save(path + "/" + fileName);

        // With ads on, ads are enabled and an interstitial is shown at start. Otherwise they are
        // disabled, matching what PurchaseSuccess does for the larger packs.
        if(test.showAd)
        {
            AdmobAd.Instance().EnableAd();
            AdmobAd.Instance().ShowInterstitialAd();
        }
        else
        {
            AdmobAd.Instance().DisableAd();
        }
	}

    /// <summary>
    /// Publishes one EVTLevelItem per saved level, in array order. A level is selectable when
    /// completed, when it is the first, or when the one before it is completed. For example, with
    /// indices 0 and 1 done and 2 not, index 2 is selectable and index 3 is not. Because the order
    /// runs across packs, the first level of a pack depends on the entry before it in the array.
    /// </summary>
    void SetLevels()
    {
        for(int i = 0; i < test.levels.Length; i++)
        {
            bool can = false;
            if(!test.levels[i].completed)
            {
                if(i != 0)
                {
                    if(test.levels[i-1].completed)
                    {
                        can = true;
                    }
                }
                else
                {
                    can = true;
                }
            }
            else
            {
                can = true;
            }
            if(unlockAllLevels)
            {
                can = true;
            }
            Events.instance.Raise(new EVTLevelItem(
                test.levels[i].score,
                test.levels[i].allCups,
                test.levels[i].moSlams,
                test.levels[i].name,
                can));
        }
    }

    /// <summary>
    /// Performs every scene change requested through EVTLoadLevel.
    /// </summary>
    IEnumerator Load(string levelName, bool isAdditive)
    {
        // Only the first call waits 3 seconds after requesting the interstitial, and it clears the
        // flag before waiting. A second request made during that wait skips the wait and takes the
        // `loading` guard first. The first call then exits when it resumes, unless the second has
        // already finished.
        if(initialLoad)
        {
            AdmobAd.Instance().LoadInterstitialAd();
            initialLoad = false;
            yield return new WaitForSeconds(3.0f);
        }

        if(loading)
            yield break;
        loading = true;

        // Menu and overlay scenes take MInput; gameplay scenes turn it off.
        if(levelName.Equals("00_00") || levelName.Equals("pause_menu") || levelName.Equals("win_menu") || levelName.Equals("loose_menu") || levelName.Equals("shop_additive"))
        {
            this.GetComponent<MInput>().enabled = true;
        }
        else
        {
            this.GetComponent<MInput>().enabled = false;
        }

        // Overlay scenes disable the buttons of the scene underneath. ATResume re-enables them,
        // and ATBackAdditive reactivates the hidden objects.
        if(levelName.Equals("pause_menu") || levelName.Equals("win_menu") || levelName.Equals("loose_menu") || levelName.Equals("shop_additive"))
        {
            Events.instance.Raise(new EVTMenu(ActionType.ATDisableButtons));
        }

        // Opening the pause menu marks the game paused and blocks another pause. Win and lose
        // screens leave the pause flags as they are. Any other scene clears both flags until
        // EVTDie Start or resume allows pausing again.
        if(levelName.Equals("pause_menu"))
        {
            canProceedPause = false;
            pauseHitted = true;
        }
        else if(!levelName.Equals("win_menu") && !levelName.Equals("loose_menu"))
        {
            canProceedPause = false;
            pauseHitted = false;
        }

        // A full scene change stops the music, goes through the "transition" scene and creates a
        // splash kept across loads. It then sets the music clip and loads the target.
        if(!isAdditive)
        {
            if (musicSource != null && musicSource.clip != null)
                musicSource.Stop();

            Application.LoadLevel("transition");

            GameObject splash = (GameObject)Instantiate(loadingScreen);
            splash.name = "!!!SplashScreen";
            DontDestroyOnLoad(splash);
            splash.AddComponent<SCTrackMainCamera>();
            // The part before the first underscore picks the track. For example, "02_07" gives
            // desert music, and "00_00" or any unknown prefix gives menu music.
            string[] levelPack = levelName.Split('_');
            if(levelPack != null)
            {
                if(levelPack[0].Equals("00"))
                {
                    musicSource.clip = menuMusic;
                }
                else if(levelPack[0].Equals("01"))
                {
                    musicSource.clip = forestMusic;
                }
                else if(levelPack[0].Equals("02"))
                {
                    musicSource.clip = desertMusic;
                }
                else if(levelPack[0].Equals("03"))
                {
                    musicSource.clip = snowMusic;
                }
                else
                {
                    musicSource.clip = menuMusic;
                }
            }
            else
            {
                Debug.Log("no level pack");
            }
            Application.LoadLevel(levelName);
            // Waits for the scene to finish loading, plus 0.1 seconds, before touching its
            // objects.
            while(Application.isLoadingLevel)
            {
                
                yield return null;
            }
            yield return new WaitForSeconds(0.1f);

            // Puts back the menu controller's state captured by LoadLevel. It then calls Restore
            // on the controller if it has one, so the menu rebuilds the page it was showing.
            if(restoreMenuState && Application.loadedLevelName.Equals("00_00"))
            {
                GameObject temp = GameObject.Find("!!!MenuController");
                if(temp != null)
                {
                    temp.GetComponent<SCMenuController>().currentState = currentMS;
                    temp.GetComponent<SCMenuController>().previosState = previosMS;
                    temp.GetComponent<SCMenuController>().currentLevelPack = currentMLevelPack;
                    temp.GetComponent<SCMenuController>().currentLevelPage = currentMLevelScreen;
                    temp.SendMessage("Restore", SendMessageOptions.DontRequireReceiver);
                }
            }

            // Announces the loaded scene, then waits up to 3 seconds of frame time for something
            // else to remove the splash. Setting `timePass` to 3.1 ends the wait early once the
            // splash is gone. If the splash is still there after the wait, it is destroyed here,
            // and EOSplashDeleted is raised so the music starts anyway.
            Events.instance.Raise(new EVTExecutionOrder(ExecutionOrderEventType.EOLevelLoaded));
            float timePass = 0f;
            while(timePass < 3f)
            {
                if(GameObject.Find("!!!SplashScreen") != null)
                {
                    timePass += Time.deltaTime;
                }
                else
                {
                    timePass = 3.1f;
                }
                yield return null;
            }
            if(GameObject.Find("!!!SplashScreen") != null)
            {
                Destroy(splash);
                Events.instance.Raise(new EVTExecutionOrder(ExecutionOrderEventType.EOSplashDeleted));
            }
        }
        else
        {
            // Overlays load on top of the current scene and get no splash, no transition and no
            // music change.
            Application.LoadLevelAdditive(levelName);
        }

        while(Application.isLoadingLevel)
        {
            yield return null;
        }


        // Banners appear only on the win and lose screens, and only while ads are on.
        if(levelName.Equals("win_menu") || levelName.Equals("loose_menu"))
        {
            if(test.showAd)
            AdmobAd.Instance().ShowBannerAd();
        }

        // Any object named "!!!TraectoryMarker" is removed at once after each load.
        GameObject traectoryMarker = GameObject.Find("!!!TraectoryMarker");
        if(traectoryMarker != null)
        {
            DestroyImmediate(traectoryMarker);
        }

        // When the shop opens, the unlock flags are broadcast and the selected character is
        // requested, so the shop screen starts from the saved values.
        if(levelName.Equals("shop_additive"))
        {
            Events.instance.Raise(new EVTSend(SendRequestType.SRTDogActive, -1, 0, 0, test.dogActive, string.Empty));
            Events.instance.Raise(new EVTSend(SendRequestType.SRTRabbitActive, -1, 0, 0, test.rabbitActive, string.Empty));
            Events.instance.Raise(new EVTSend(SendRequestType.SRTGrannyActive, -1, 0, 0, test.grannyActive, string.Empty));
            Events.instance.Raise(new EVTSend(SendRequestType.SRTGirlActive, -1, 0, 0, test.girlActive, string.Empty));
            Events.instance.Raise(new EVTRequest(SendRequestType.SRTSelectedCharacter, -1, string.Empty));
            Events.instance.Raise(new EVTCharacter(SendType.STRequest, CharacterType.CTNone));
        }
        // Releases the guard only after all the steps above, so a request made during this load is
        // dropped.
        loading = false;
        yield break;
    }

	// Update is called once per frame
	void Update ()
    {
	
	}
}
