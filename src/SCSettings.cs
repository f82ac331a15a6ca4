/*
 * Opens and closes a settings panel of music, sound-effect and help buttons over a background in
 * response to EVTMenu actions. It also mirrors the music and sound flags it receives through
 * EVTSend onto pairs of on/off sprites. On Start it hides everything and raises requests for both
 * flags, whose replies come back through ProceedSend. ATSettings toggles the panel at once using
 * settingsActive, and ATPlayPressed closes everything and resets both state flags. Two coroutines
 * animate the background growing and shrinking; progressPopUp guards them against running twice at
 * the same time.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SCSettings : MonoBehaviour 
{
	[SerializeField] public GameObject  music_object;
	[SerializeField] public GameObject  sound_effects_object;
	[SerializeField] public GameObject  help_object;
	[SerializeField] public GameObject  bg_object;

	[SerializeField] public SpriteRenderer music_on;
	[SerializeField] public SpriteRenderer music_off;

	[SerializeField] public SpriteRenderer sound_effects_on;
	[SerializeField] public SpriteRenderer sound_effects_off;

	[SerializeField] public SpriteRenderer help;
	[SerializeField] public SpriteRenderer bg;
	[SerializeField] public Sprite bg_sprite;

	[SerializeField] public GameObject help_display;
	/// <summary>
	/// True while ShowSettings or HideSettings is running; a second call made during that time
	/// returns at once.
	/// </summary>
	private  bool progressPopUp    = false;
	/// <summary>
	/// Records whether the panel is open; every ATSettings action flips it.
	/// </summary>
	private  bool settingsActive   = false;

	/// <summary>
	/// These are local copies of the last EVTSend values and stay true until a reply arrives.
	/// </summary>
	private bool sound_effects_enabled  = true;
	private bool music_enabled          = true;

	private void OnEnable()
	{
		// Unity runs OnEnable before Start, so both listeners are already in place when Start
		// raises its requests.
		Events.instance.AddListener<EVTMenu>     (ProceedAction);
		Events.instance.AddListener<EVTSend>	(ProceedSend);
	}
	private void OnDisable()
	{
		Events.instance.RemoveListener<EVTMenu> (ProceedAction);
		Events.instance.RemoveListener<EVTSend>	(ProceedSend);
	}

	/// <summary>
	/// For each flag, exactly one renderer of its on/off pair is enabled; any other SendRequestType
	/// is ignored.
	/// </summary>
	private void ProceedSend(EVTSend e)
	{
		switch(e.type)
		{
		case SendRequestType.SRTMusic:
			music_enabled = e._bool;
			if(music_enabled)
			{
				music_on.enabled = true;
				music_off.enabled= false;
			}
			else
			{
				music_on.enabled = false;
				music_off.enabled= true;
			}
			
			break;
		case SendRequestType.SRTSoundEffects:
			sound_effects_enabled = e._bool;
			if(sound_effects_enabled)
			{
				sound_effects_on.enabled = true;
				sound_effects_off.enabled= false;
			}
			else
			{
				sound_effects_on.enabled = false;
				sound_effects_off.enabled= true;
			}
			
			break;
		}
	}
	private	 void Start () 
	{
		music_object.SetActive (false);
		sound_effects_object.SetActive (false);
		help_object.SetActive (false);
		bg_object.SetActive (false);
		help_display.SetActive (false);

		progressPopUp = false;
		settingsActive = false;

		// These ask for the current sound and music flags; the replies are handled in ProceedSend.
		Events.instance.Raise (new EVTRequest (SendRequestType.SRTSoundEffects, -1));
		Events.instance.Raise (new EVTRequest (SendRequestType.SRTMusic, -1));
	}
	
	/// <summary>
	/// ATSettings switches the four panel objects together; opening or closing this way leaves
	/// help_display unchanged, and only ATPlayPressed or ATHideHelp hides it.
	/// </summary>
	private void ProceedAction(EVTMenu e)
	{
		switch(e.whatHappens)
		{
		case ActionType.ATSettings:
			if(!settingsActive)
			{
				bg_object.SetActive(true);
				sound_effects_object.SetActive(true);
				music_object.SetActive(true);				
				help_object.SetActive (true);				
				settingsActive = true;
			}
			else
			{
				settingsActive = false;
				bg_object.SetActive(false);
				sound_effects_object.SetActive(false);
				music_object.SetActive(false);				
				help_object.SetActive (false);		
			}
			break;
		// Clearing both flags here means the next ATSettings opens the panel from a clean state.
		case ActionType.ATPlayPressed:
			music_object.SetActive(false);
			sound_effects_object.SetActive(false);
			help_object.SetActive (false);
			bg_object.SetActive(false);
			help_display.SetActive (false);
			progressPopUp = false;
			settingsActive = false;
			break;
		case ActionType.ATShowHelp:
			help_display.SetActive(true);
			break;
		case ActionType.ATHideHelp:
			help_display.SetActive(false);
			break;
		default:
			break;
		}
	}
	/// <summary>
	/// Grows the background upward from its bottom edge in steps of 0.1 per frame, so it takes
	/// about ten frames. The pivot (0.5, 0) anchors the bottom centre, and 50 is the
	/// pixels-per-unit value. For a 200 px tall sprite, progress 0.5 gives a 100 px slice. The
	/// buttons appear in order: sound effects at 0.4, music at 0.7 and help at 0.9.
	/// </summary>
	private IEnumerator ShowSettings()
	{
		if (progressPopUp) 
			yield break;
		progressPopUp = true;

		bg_object.SetActive (true);
		bg.enabled = true;

		float progress = 0;
		Sprite currentBG;

		Rect currentRect;
		Rect bgRect = bg_sprite.rect;
		
		while (progress < 1) 
		{
			currentRect = bgRect;
			currentRect.height = bgRect.height * progress;
			// A new Sprite is created every frame from a cropped rect of the same texture.
			currentBG = Sprite.Create(bg_sprite.texture,currentRect, new Vector2(0.5f, 0f),50 );
			if(progress >= 0.4f)
			{
				sound_effects_object.SetActive(true);
			}
			if(progress >= 0.7f)
			{
				music_object.SetActive(true);
			}
			if(progress >= 0.9f)
			{
				help_object.SetActive (true);
			}

			bg.sprite = currentBG;
			progress += 0.1f;
			// Any yielded value that is not a YieldInstruction, this float included, just waits
			// one frame.
			yield return Time.deltaTime;
		}
		// Setting the full rect at the end means accumulated float steps can never leave the
		// background short.
		bg.sprite = Sprite.Create(bg_sprite.texture,bgRect, new Vector2(0.5f, 0f),50 );
		progressPopUp = false;
		settingsActive = true;
		yield break;
	}

	/// <summary>
	/// Shrinks the background by adding Time.deltaTime each frame, so it takes about one second
	/// whatever the frame rate. The buttons vanish in the reverse order of ShowSettings: help at
	/// 0.1, music at 0.3 and sound effects at 0.6. When it finishes it clears both flags and hides
	/// help_display.
	/// </summary>
	private IEnumerator HideSettings()
	{
		if (progressPopUp) 
		{Debug.Log ("aaa");
			yield break;
		}Debug.Log ("bbB");
		progressPopUp = true;
		float progress = 0;
		Sprite currentBG;		

		Rect currentRect;
		Rect bgRect = bg_sprite.rect;
		
		while (progress < 1) 
		{
			currentRect = bgRect;
			currentRect.height = bgRect.height - bgRect.height * progress;
			currentBG = Sprite.Create(bg_sprite.texture,currentRect, new Vector2(0.5f, 0f),50 );
			if(progress >= 0.6f)
			{
				sound_effects_object.SetActive(false);
			}
			if(progress >= 0.3f)
			{
				music_object.SetActive(false);
			}
			if(progress >= 0.1f)
			{
			help_object.SetActive (false);	
			}
			bg.sprite = currentBG;
			progress += Time.deltaTime;
			yield return null;
		}
		progressPopUp = false;
		settingsActive = false;
		help_display.SetActive (false);
		yield break;
	}
}
