/*
 * Drives the shop screen: three tabs, four character buttons and a swipeable carrots panel. On
 * Start it asks through Events which characters are unlocked and which one is selected. EVTSend
 * answers set the select or buy button for each character and store the unlocked flags, and
 * EVTCharacter answers highlight the chosen character. Menu actions then switch tabs, move the
 * highlight between characters and slide the carrots panel, and every tab switch asks for the
 * current currency type again.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SCAdditiveShopController : MonoBehaviour {
	[SerializeField]
	private Sprite selectButtonSprite;
	[SerializeField]
	private Sprite selectedButtonSprite;
	[SerializeField]
	private Sprite selectLettersSprite;
	[SerializeField]
	private Sprite selectedLettersSprite;

	[SerializeField]
	private SpriteRenderer rabbitButton;
	[SerializeField]
	private SpriteRenderer girlButton;
	[SerializeField]
	private SpriteRenderer dogButton;
	[SerializeField]
	private SpriteRenderer grannyButton;

	[SerializeField]
	private SpriteRenderer rabbitButtonLetters;
	[SerializeField]
	private SpriteRenderer girlButtonLetters;
	[SerializeField]
	private SpriteRenderer dogButtonLetters;
	[SerializeField]
	private SpriteRenderer grannyButtonLetters;

	[SerializeField]
	private GameObject girlSelectButton;
	[SerializeField]
	private GameObject girlBuyButton;
	[SerializeField]
	private GameObject grannySelectButton;
	[SerializeField]
	private GameObject grannyBuyButton;
	[SerializeField]
	private GameObject dogSelectButton;
	[SerializeField]
	private GameObject dogBuyButton;
	[SerializeField]
	private GameObject rabbitSelectButton;
	[SerializeField]
	private GameObject rabbitBuyButton;

	[SerializeField]
	private GameObject characterTab;
	[SerializeField]
	private GameObject powerupsTab;
	[SerializeField]
	private GameObject getCarrotsTab;

	[SerializeField]
	private GameObject carrots;

	/// <summary>
	/// Set while Shift runs, so a second swipe during the slide is ignored rather than starting an
	/// overlapping move.
	/// </summary>
	private bool shifting = false;

	/// <summary>
	/// Filled from EVTSend answers; ProceedAction reads the girl, granny and dog flags to decide
	/// whether a select action may move the highlight.
	/// </summary>
	private bool girlActive = false;
	private bool grannyActive = false;
	private bool dogActive = false;
	private bool rabbitActive = false;

	ShopState currentState;

	CharacterType selectedCharacter;

	/// <summary>
	/// Listeners are added here and removed in OnDisable, so the shop reacts to events only while
	/// enabled.
	/// </summary>
	private void OnEnable() {
		Events.instance.AddListener<EVTCharacter>(ProceedCharacter);
		Events.instance.AddListener<EVTMenu>(ProceedAction);
		Events.instance.AddListener<EVTSend>(ProceedSend);
	}

	private void OnDisable() {
		Events.instance.RemoveListener<EVTCharacter>(ProceedCharacter);
		Events.instance.RemoveListener<EVTMenu>(ProceedAction);
		Events.instance.RemoveListener<EVTSend>(ProceedSend);
	}

	/// <summary>
	/// Each answer shows exactly one of the character's select and buy buttons: true shows select
	/// and hides buy, false does the reverse. Types other than the four character flags are
	/// ignored.
	/// </summary>
	private void ProceedSend(EVTSend e) {
		switch(e.type) {
		case SendRequestType.SRTGirlActive:
			if(e._bool) {
				girlSelectButton.SetActive(true);
				girlBuyButton.SetActive(false);
			} else {
				girlSelectButton.SetActive(false);
				girlBuyButton.SetActive(true);
			}
			girlActive = e._bool;
			break;
		case SendRequestType.SRTDogActive:
			if(e._bool) {
				dogSelectButton.SetActive(true);
				dogBuyButton.SetActive(false);
			} else {
				dogSelectButton.SetActive(false);
				dogBuyButton.SetActive(true);
			}
			dogActive = e._bool;
			break;
		case SendRequestType.SRTGrannyActive:
			if(e._bool) {
				grannySelectButton.SetActive(true);
				grannyBuyButton.SetActive(false);
			} else {
				grannySelectButton.SetActive(false);
				grannyBuyButton.SetActive(true);
			}
			grannyActive = e._bool;
			break;
		case SendRequestType.SRTRabbitActive:
			if(e._bool) {
				rabbitSelectButton.SetActive(true);
				rabbitBuyButton.SetActive(false);
			} else {
				rabbitSelectButton.SetActive(false);
				rabbitBuyButton.SetActive(true);
			}
			Debug.Log("rabbit " + e._bool);
			rabbitActive = e._bool;
			break;
		}
	}

	/// <summary>
	/// Only answers (STSend) are handled, so the STRequest raised in Start is not taken as a
	/// selection. The chosen character's button and letters get the selected sprites without the
	/// others being cleared, which Start has already done. CTNone matches no case and changes
	/// nothing.
	/// </summary>
	private void ProceedCharacter(EVTCharacter e) {
		if(e.sendType != SendType.STSend)
			return;
		selectedCharacter = e.selected;
		switch(selectedCharacter) {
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
	/// Each request is expected to come back as an EVTSend or EVTCharacter answer, handled by
	/// ProceedSend and ProceedCharacter.
	/// </summary>
	private void Start() {
		Events.instance.Raise(new EVTRequest(SendRequestType.SRTDogActive));
		Events.instance.Raise(new EVTRequest(SendRequestType.SRTGirlActive));
		Events.instance.Raise(new EVTRequest(SendRequestType.SRTGrannyActive));
		Events.instance.Raise(new EVTRequest(SendRequestType.SRTRabbitActive));

		Events.instance.Raise(new EVTRequest(SendRequestType.SRTSelectedCharacter));

		characterTab.SetActive(true);
		powerupsTab.SetActive(false);
		getCarrotsTab.SetActive(false);

		// Asks for the currency type, which SCCurrencyManager answers with EVTSetCurrencyType.
		Events.instance.Raise(new EVTRequestCurrencyType());

		characterTab.SetActive(true);
		powerupsTab.SetActive(false);
		getCarrotsTab.SetActive(false);

		// Sets every button to the unselected look; the selection is asked for afterwards.
		rabbitButton.sprite = selectButtonSprite;
		dogButton.sprite = selectButtonSprite;
		girlButton.sprite = selectButtonSprite;
		grannyButton.sprite = selectButtonSprite;
		rabbitButtonLetters.sprite = selectLettersSprite;
		girlButtonLetters.sprite = selectLettersSprite;
		grannyButtonLetters.sprite = selectLettersSprite;
		dogButtonLetters.sprite = selectLettersSprite;
		Events.instance.Raise(new EVTCharacter(SendType.STRequest, CharacterType.CTNone));
	}

	/// <summary>
	/// Puts all four buttons and letters back to the unselected sprites; select actions call it
	/// before highlighting, so only one character shows as chosen. As Unity's Reset message, it
	/// also runs when the component is reset in the Inspector.
	/// </summary>
	private void Reset() {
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
	/// For girl, granny and dog, a locked character's select action leaves the current highlight
	/// untouched, since Reset runs only inside the unlocked check.
	/// </summary>
	private void ProceedAction(EVTMenu e) {
		switch(e.whatHappens) {
		case ActionType.ATSelectGirl:
			if(girlActive) {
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
			if(grannyActive) {
				Reset();
				grannyButton.sprite = selectedButtonSprite;
				grannyButtonLetters.sprite = selectedLettersSprite;
			}
			break;
		case ActionType.ATSelectDog:
			if(dogActive) {
				Reset();
				dogButton.sprite = selectedButtonSprite;
				dogButtonLetters.sprite = selectedLettersSprite;
			}
			break;
		case ActionType.ATCharacterTab:
			characterTab.SetActive(true);
			powerupsTab.SetActive(false);
			getCarrotsTab.SetActive(false);
			currentState = ShopState.SSCharacters;
			Events.instance.Raise(new EVTRequestCurrencyType());
			break;
		case ActionType.ATPowerupsTab:
			characterTab.SetActive(false);
			powerupsTab.SetActive(true);
			getCarrotsTab.SetActive(false);
			currentState = ShopState.SSPowerups;
			Events.instance.Raise(new EVTRequestCurrencyType());
			break;
		case ActionType.ATGetCarrotsTab:
			characterTab.SetActive(false);
			powerupsTab.SetActive(false);
			getCarrotsTab.SetActive(true);
			// Swipes are honoured only in the carrots state.
			currentState = ShopState.SSCarrots;
			Events.instance.Raise(new EVTRequestCurrencyType());
			break;
		// carrots has two resting places, x = 0 and 9.34 to the left of it. A left swipe works
		// only from 0 and a right swipe only from elsewhere, so the panel toggles between two
		// pages.
		case ActionType.ATSwipeLeft:
			if(carrots.transform.localPosition.x == 0.0f && currentState == ShopState.SSCarrots)
				StartCoroutine(Shift(carrots, MoveDirection.MDLeft));
			break;
		case ActionType.ATSwipeRight:
			if(carrots.transform.localPosition.x != 0.0f && currentState == ShopState.SSCarrots)
				StartCoroutine(Shift(carrots, MoveDirection.MDRight));
			break;
		}
	}

	/// <summary>
	/// Slides the object at 20 units per second for 9.34 units, then snaps it to the exact end
	/// point. At 0.02 s per frame each step is 0.4; passDistance reaches 9.2 after 23 frames, still
	/// within the limit, so a 24th step runs to 9.6 and the snap removes the 0.26 overshoot.
	/// </summary>
	private IEnumerator Shift(GameObject objectToShift, MoveDirection whereToShift) {
		if(shifting)
			yield break;
		shifting = true;
		Vector3 shiftVector = Vector3.zero;
		Vector3 endPoint = objectToShift.transform.localPosition;
		switch(whereToShift) {
		case MoveDirection.MDRight:
			shiftVector = Vector3.right;
			endPoint.x += 9.34f;
			break;
		case MoveDirection.MDLeft:
			shiftVector = Vector3.left;
			endPoint.x -= 9.34f;
			break;
		}
		float passDistance = 0.0f;
		while(passDistance <= 9.34f) {
			objectToShift.transform.Translate(shiftVector * Time.deltaTime * 20);
			passDistance += Time.deltaTime*20;
			yield return new WaitForEndOfFrame();
		}
		objectToShift.transform.localPosition = endPoint;
		shifting = false;
		yield break;
	}
}
