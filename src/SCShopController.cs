/*
 * Drives the shop screen: four character buttons, three tabs and a carrots strip that is moved by
 * swipes. On Start it asks for each character's unlock flag, the selected character and the
 * currency type. The EVTSend replies switch each character between its select and buy objects and
 * store the flag. ProceedAction then highlights a character only if it is unlocked; the rabbit is
 * the exception and is always highlighted. Tab actions set currentState, and swipes move the
 * carrots strip 9.34 units through the Shift coroutine, but only while the carrots tab is current.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SCShopController : MonoBehaviour 
{
	[SerializeField] private Sprite selectButtonSprite;
	[SerializeField] private Sprite selectedButtonSprite;
	
	[SerializeField] private Sprite selectLettersSprite;
	[SerializeField] private Sprite selectedLettersSprite;

	[SerializeField] private SpriteRenderer rabbitButton;
	[SerializeField] private SpriteRenderer girlButton;
	[SerializeField] private SpriteRenderer dogButton;
	[SerializeField] private SpriteRenderer grannyButton;

	[SerializeField] private SpriteRenderer rabbitButtonLetters;
	[SerializeField] private SpriteRenderer girlButtonLetters;
	[SerializeField] private SpriteRenderer dogButtonLetters;
	[SerializeField] private SpriteRenderer grannyButtonLetters;

	[SerializeField] private GameObject girlSelectButton;
	[SerializeField] private GameObject girlBuyButton;
	[SerializeField] private GameObject grannySelectButton;
	[SerializeField] private GameObject grannyBuyButton;
	[SerializeField] private GameObject dogSelectButton;
	[SerializeField] private GameObject dogBuyButton;
	[SerializeField] private GameObject rabbitSelectButton;
	[SerializeField] private GameObject rabbitBuyButton;

	[SerializeField] private GameObject characterTab;
	[SerializeField] private GameObject powerupsTab;
	[SerializeField] private GameObject getCarrotsTab;
	[SerializeField] private GameObject carrots;

	/// <summary>
	/// True while Shift is running, which blocks an overlapping shift; OnDisable also clears it.
	/// </summary>
	private bool shifting;

	/// <summary>
	/// These stay false until the matching EVTSend reply arrives, so those characters cannot be
	/// highlighted before then.
	/// </summary>
	private bool girlActive;
	private bool grannyActive;
	private bool dogActive;
	private bool rabbitActive;

	/// <summary>
	/// This starts at SSNone, the enum's default, so swipes are ignored until ATGetCarrotsTab is
	/// handled.
	/// </summary>
	private ShopState currentState;
	/// <summary>
	/// Holds the character from the last EVTCharacter message whose sendType is STSend.
	/// </summary>
	private CharacterType selectedCharacter;

	#region reaction_setup
	
	private void OnEnable()
	{
		Events.instance.AddListener<EVTCharacter>	(ProceedCharacter);
		Events.instance.AddListener<EVTMenu> 		(ProceedAction);
		Events.instance.AddListener<EVTSend>	(ProceedSend);
	}
	private void OnDisable()
	{
		Events.instance.RemoveListener<EVTCharacter>	(ProceedCharacter);
		Events.instance.RemoveListener<EVTMenu> 		(ProceedAction);
		Events.instance.RemoveListener<EVTSend>	(ProceedSend);
		// If the component is disabled mid-shift, the strip snaps back to local x 0 with y and z
		// kept, and the guard is cleared so later swipes still work.
		if(shifting)
		{
			shifting = false;
			carrots.transform.localPosition = new Vector3(0, carrots.transform.localPosition.y, carrots.transform.localPosition.z);
		}
	}
	#endregion

	/// <summary>
	/// A true flag shows the character's select object and a false flag shows its buy object;
	/// exactly one of the pair is active.
	/// </summary>
	private void ProceedSend(EVTSend e)
	{
		switch(e.type)
		{
		case SendRequestType.SRTGirlActive:
			if(e._bool)
			{
				girlSelectButton.SetActive(true);
				girlBuyButton.SetActive(false);
			}
			else
			{
				girlSelectButton.SetActive(false);
				girlBuyButton.SetActive(true);
			}
			girlActive = e._bool;
			break;
		case SendRequestType.SRTDogActive:
			if(e._bool)
			{
				dogSelectButton.SetActive(true);
				dogBuyButton.SetActive(false);
			}
			else
			{
				dogSelectButton.SetActive(false);
				dogBuyButton.SetActive(true);
			}
			dogActive = e._bool;
			break;
		case SendRequestType.SRTGrannyActive:
			if(e._bool)
			{
				grannySelectButton.SetActive(true);
				grannyBuyButton.SetActive(false);
			}
			else
			{
				grannySelectButton.SetActive(false);
				grannyBuyButton.SetActive(true);
			}
			grannyActive = e._bool;
			break;
		case SendRequestType.SRTRabbitActive:
			if(e._bool)
			{
				rabbitSelectButton.SetActive(true);
				rabbitBuyButton.SetActive(false);
			}
			else
			{
				rabbitSelectButton.SetActive(false);
				rabbitBuyButton.SetActive(true);
			}
			rabbitActive = e._bool;
			break;
		}
	}
	/// <summary>
	/// Messages other than STSend, such as requests or changes, are ignored. This highlights the
	/// named character without calling Reset first, and CTNone changes nothing.
	/// </summary>
	private void ProceedCharacter(EVTCharacter e)
	{
		if(e.sendType != SendType.STSend)
			return;
		selectedCharacter = e.selected;
		switch(selectedCharacter)
		{
		case CharacterType.CTRabbit:
			rabbitButton.sprite = selectedButtonSprite;
			rabbitButtonLetters.sprite = selectedLettersSprite;
			break;
		case CharacterType.CTGirl:
			girlButton.sprite = selectedButtonSprite;
			girlButtonLetters.sprite = selectedLettersSprite;
			break;
		case CharacterType.CTGranny:
			grannyButton.sprite = selectedButtonSprite;
			grannyButtonLetters.sprite = selectedLettersSprite;
			break;
		case CharacterType.CTDog:
			dogButton.sprite = selectedButtonSprite;
			dogButtonLetters.sprite = selectedLettersSprite;
			break;
		}
	}

	/// <summary>
	/// The replies to these requests may arrive through the listeners registered in OnEnable.
	/// Afterwards the character tab is opened and all four buttons are set to their unselected
	/// sprites.
	/// </summary>
	private void Start () 
	{
		Events.instance.Raise (new EVTRequest (SendRequestType.SRTDogActive, -1));
		Events.instance.Raise (new EVTRequest (SendRequestType.SRTGirlActive, -1));
		Events.instance.Raise (new EVTRequest (SendRequestType.SRTGrannyActive, -1));
		Events.instance.Raise (new EVTRequest (SendRequestType.SRTRabbitActive, -1));
		Events.instance.Raise (new EVTRequest (SendRequestType.SRTSelectedCharacter, -1));
	
		Events.instance.Raise (new EVTRequestCurrencyType ());
		characterTab.SetActive (true);
		powerupsTab.SetActive (false);
		getCarrotsTab.SetActive (false);
		rabbitButton.sprite = selectButtonSprite;
		dogButton.sprite = selectButtonSprite;
		girlButton.sprite = selectButtonSprite;
		grannyButton.sprite = selectButtonSprite;

		rabbitButtonLetters.sprite = selectLettersSprite;
		girlButtonLetters.sprite = selectLettersSprite;
		grannyButtonLetters.sprite = selectLettersSprite;
		dogButtonLetters.sprite = selectLettersSprite;
	}
	
	/// <summary>
	/// Puts every button and its letters back to the unselected sprites, so the one highlighted
	/// next is the only selected one. Unity also calls a method named Reset in the Editor when the
	/// component is added or reset.
	/// </summary>
	private void Reset()
	{
		rabbitButton.sprite = selectButtonSprite;
		dogButton.sprite = selectButtonSprite;
		girlButton.sprite = selectButtonSprite;
		grannyButton.sprite = selectButtonSprite;

		rabbitButtonLetters.sprite = selectLettersSprite;
		girlButtonLetters.sprite = selectLettersSprite;
		grannyButtonLetters.sprite = selectLettersSprite;
		dogButtonLetters.sprite = selectLettersSprite;	
	}
	private void ProceedAction(EVTMenu e)
	{
		switch(e.whatHappens)
		{
		// Girl, granny and dog are highlighted only when owned; rabbit has no check.
		case ActionType.ATSelectGirl:
			if(girlActive)
			{
				Reset();
				girlButton.sprite = selectedButtonSprite;
				girlButtonLetters.sprite = selectedLettersSprite;
			}
			break;
			
		case ActionType.ATSelectRabbit:
			Reset();
			rabbitButton.sprite = selectedButtonSprite;
			rabbitButtonLetters.sprite = selectedLettersSprite;
			break;
			
		case ActionType.ATSelectGranny:
			if(grannyActive)
			{
				Reset();
				grannyButton.sprite = selectedButtonSprite;
				grannyButtonLetters.sprite = selectedLettersSprite;
			}
			break;
			
		case ActionType.ATSelectDog:
			if(dogActive)
			{
				Reset();
				dogButton.sprite = selectedButtonSprite;
				dogButtonLetters.sprite = selectedLettersSprite;
			}
			break;
			
			//Tabs and stuff like sjsut scrolling
		case ActionType.ATCharacterTab:
			characterTab.SetActive(true);
			powerupsTab.SetActive(false);
			getCarrotsTab.SetActive(false);
			currentState = ShopState.SSCharacters;
			// Each tab switch raises the currency-type request again, as Start does.
			Events.instance.Raise (new EVTRequestCurrencyType ());
			
			break;
			
		case ActionType.ATPowerupsTab:
			characterTab.SetActive(false);
			powerupsTab.SetActive(true);
			getCarrotsTab.SetActive(false);
			currentState = ShopState.SSPowerups;
			Events.instance.Raise (new EVTRequestCurrencyType ());
			break;
			
		case ActionType.ATGetCarrotsTab:
			characterTab.SetActive(false);
			powerupsTab.SetActive(false);
			getCarrotsTab.SetActive(true);
			// Swipes are honoured only in SSCarrots.
			currentState = ShopState.SSCarrots;
			Events.instance.Raise (new EVTRequestCurrencyType ());
			break;
			
		case ActionType.ATSwipeLeft:
			// The strip has two stops. A left swipe starts only while its world x is exactly 0,
			// and a right swipe only while it is not. From local x 0, one left swipe ends at -9.34
			// and one right swipe brings it back.
			if(carrots.transform.position.x == 0 && currentState == ShopState.SSCarrots)
				StartCoroutine(Shift (carrots, MoveDirection.MDLeft));
			break;
			
		case ActionType.ATSwipeRight:
			if(carrots.transform.position.x != 0 && currentState == ShopState.SSCarrots)
				StartCoroutine(Shift (carrots, MoveDirection.MDRight));
			break;
		}
	}

	/// <summary>
	/// Moves the object at 20 units per second until 9.34 units have been covered, which takes
	/// about 0.47 s. It then snaps it to an end point worked out from the starting local x, which
	/// removes the last frame's overshoot. For MDUp or MDDown the vector stays zero, so it waits
	/// the same time and ends where it began.
	/// </summary>
	private IEnumerator Shift(GameObject objectToShift, MoveDirection whereToShift)
	{
		if(shifting)
		    yield break;
		shifting = true;
		Vector3 shiftVector = Vector3.zero;
		Vector3 endPoint = objectToShift.transform.localPosition;
		float initialX = objectToShift.transform.localPosition.x;
		switch(whereToShift)
		{
		case MoveDirection.MDRight:
			shiftVector = Vector3.right;
			endPoint.x += 9.34f;
			break;
			
		case MoveDirection.MDLeft:
			shiftVector = Vector3.left;
			endPoint.x -= 9.34f;
			break;
		}	
		float passDistance = 0;

		while(passDistance <= 9.34f)
		{
			// Translate defaults to Space.Self, so the motion follows the object's own axes.
			objectToShift.transform.Translate(shiftVector*Time.deltaTime  *20);
			passDistance+= Time.deltaTime * 20;
			// Resumes once per frame, after rendering.
			yield return new WaitForEndOfFrame();
		}
		objectToShift.transform.localPosition = endPoint;
		shifting = false;
		yield break;
	}
}
