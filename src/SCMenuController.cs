/*
 * Runs the menu as a state machine over four screens (start, level packs, the levels of one pack,
 * shop), driven by EVTMenu actions that arrive through the Events hub while the component is
 * enabled. currentState and previosState together decide what the back and shop actions hide and
 * show. Move scrolls the camera vertically between the start and pack screens with fade
 * animations. Shift slides a pack row or page row sideways by one screen width, then broadcasts
 * the new pack or page number as an SRTPoint send. Start must run first, since it measures
 * cameraWidth and lays out every row.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SCMenuController : MonoBehaviour {
	
	#region SerializeField
	[SerializeField]
	private GameObject backButton;
	[SerializeField]
	private GameObject shopButton;
	[SerializeField]
	private GameObject playButton;
	[SerializeField]
	private  GameObject moreGames;
	[SerializeField]
	private GameObject settings;
	[SerializeField]
	private GameObject rate;	
	[SerializeField]
	private GameObject levelPack1;
	/// <summary>
	/// levelPacks is the row that Shift slides on pack swipes, while levelPack1 to levelPack3 are
	/// placed one cameraWidth apart in Start and by Restore.
	/// </summary>
	[SerializeField]
	private GameObject levelPack2, levelPack3, levelPacks;
	/// <summary>
	/// Each lp_N_levels row holds the pages of pack N. Start places its four page objects 0, 1, 2
	/// and 3 camera widths to the right, and the row itself is what Shift and the page placement
	/// code move.
	/// </summary>
	[SerializeField]
	private GameObject lp_1_levels, 
					   lp_1_l_00_06, lp_1_l_07_12, lp_1_l_13_18, lp_1_l_19_24,
					   lp_2_levels,
					   lp_2_l_00_06, lp_2_l_07_12, lp_2_l_13_18, lp_2_l_19_24,
					   lp_3_levels, 
					   lp_3_l_00_06, lp_3_l_07_12, lp_3_l_13_18, lp_3_l_19_24;
	[SerializeField]
	private GameObject lpPoints;
	[SerializeField]
	private GameObject levelPoints;
	[SerializeField]
	private GameObject shop;
	[SerializeField]
	private GameObject totalScore;
	[SerializeField]
	public Sprite greenButton;
	[SerializeField]
	public Sprite blueButton;
	/// <summary>
	/// Camera y of the pack screen. Move goes to y = yValue going up and to y = -yValue going down,
	/// so with the default 5 the down target matches the y of -5 that Start gives the camera.
	/// </summary>
	[SerializeField]
	public float yValue = 5;
	/// <summary>
	/// Camera speed in units per second for the MoveTowards step in Move.
	/// </summary>
	[SerializeField]
	public float speed = 5;
	/// <summary>
	/// Slide speed in units per second for Shift.
	/// </summary>
	[SerializeField]
	public float shiftSpeed = 5;
	/// <summary>
	/// While this sprite is enabled, pack 2 counts as locked and ATLevelPack2 does nothing.
	/// ProceedSend turns it on or off.
	/// </summary>
	[SerializeField]
	private SpriteRenderer levelPack2Lock;
	[SerializeField]
	private SpriteRenderer levelPack3Lock;
	#endregion
	
	
	[HideInInspector]
	public MenuState currentState = MenuState.MSNone;
	/// <summary>
	/// Holds the screen the current one was entered from. Back from the shop reads it to choose
	/// which screen to rebuild.
	/// </summary>
	[HideInInspector]
	public MenuState previosState = MenuState.MSNone;
	
	/// <summary>
	/// Pack shown on the pack screen, kept in 1..3 by the swipe checks.
	/// </summary>
	[HideInInspector]
	public int currentLevelPack = 1;
	/// <summary>
	/// Page shown inside the open pack, kept in 1..4 by the swipe checks and recomputed from the
	/// row position whenever a pack is opened.
	/// </summary>
	[HideInInspector]
	public int currentLevelPage = 1;	
	
	/// <summary>
	/// Each flag is set while a Move or Shift coroutine runs. A second run started meanwhile exits
	/// at once, and swipes are ignored while shifting is set.
	/// </summary>
	private bool moving = false, shifting = false;
	/// <summary>
	/// Visible width of the orthographic main camera in world units, measured once in Start. Every
	/// horizontal layout step is a multiple of it.
	/// </summary>
	private float cameraWidth;
	
	/// <summary>
	/// Listeners are added here and removed in OnDisable, so a disabled menu ignores all three
	/// event types.
	/// </summary>
	void OnEnable(){
		
		// subscribe to the action request event		
		Events.instance.AddListener<EVTMenu>(ProceedAction);
		// subscribe to request event
		Events.instance.AddListener<EVTRequest>(ProceedRequest);		
		// subscribe to send event
		Events.instance.AddListener<EVTSend>(ProceedSend);
	}
	
	void OnDisable(){
		// unsubscribe from the action request event
		Events.instance.RemoveListener<EVTMenu>(ProceedAction);
		// unsubscribe from request event
		Events.instance.RemoveListener<EVTRequest>(ProceedRequest);
		// unsubscribe from Send event
		Events.instance.RemoveListener<EVTSend>(ProceedSend);
	}

	/// <summary>
	/// Handles the replies to the SRTLevelComplete requests raised in Start. For "01_24", _bool
	/// true hides pack 2's lock sprite and false shows it; "02_24" does the same for pack 3. Other
	/// strings and other send types leave both locks alone.
	/// </summary>
	private void ProceedSend(EVTSend e){
		switch (e.type){
		case SendRequestType.SRTLevelComplete:
			if (e._string.Equals("01_24") && e._bool){
				levelPack2Lock.enabled = false;
			}
			else if (e._string.Equals("01_24") && !e._bool){
				levelPack2Lock.enabled = true;
			}
			if (e._string.Equals("02_24") && e._bool){
				levelPack3Lock.enabled = false;
			}
			else if (e._string.Equals("02_24") && !e._bool){
				levelPack3Lock.enabled = true;
			}			
			break;
		}
	}
	
	/// <summary>
	/// Answers SRTPoint requests with the current index, sent back under the requester's id: "lp"
	/// gets currentLevelPack and "levels" gets currentLevelPage. Any other string or request type
	/// gets no reply.
	/// </summary>
	private void ProceedRequest(EVTRequest e){

		switch (e.type){
		
		case SendRequestType.SRTPoint:
			// request for lp routnine -> beggining
			if (e._string.Equals("lp")){
				Events.instance.Raise(new EVTSend(SendRequestType.SRTPoint, e.id, currentLevelPack, 0, false));
			}
			if (e._string.Equals("levels")){
				Events.instance.Raise(new EVTSend(SendRequestType.SRTPoint, e.id, currentLevelPage, 0, false));
			}
			// request for lp routnine -> end
			break;
			
		
		default: break;
			
		}
	}

	/// <summary>
	/// Dispatches menu actions. Each branch changes the visible objects and the two state fields
	/// together, so the next back or shop action can tell which screen is showing.
	/// </summary>
	private void ProceedAction(EVTMenu e){
		
		switch (e.whatHappens){
			// PLAY BUTTON ROUTINE -> beginning
			case ActionType.ATPlayPressed:
				if (currentState != MenuState.MSInitial){ // do nothing if we are not at the main screen
					break;
				}
				// Play and every back to the pack or start screen set blueButton; opening a pack
				// or the shop sets greenButton.
				backButton.GetComponent<SpriteRenderer>().sprite = blueButton;
				previosState = MenuState.MSInitial;
				currentState = MenuState.MSLevelPacks;
				// Move sets currentState again to MSLevelPacks when the move finishes, unless the
				// shop was opened meanwhile.
				StartCoroutine(Move(MoveDirection.MDUp));
			break;
			// PLAY BUTTON ROUTINE -> end
			// BACKBUTTON ROUTINE -> beginning
			case ActionType.ATBackPressed:				
				// do this depending on current state
				switch (currentState){
					case MenuState.MSLevelPacks:
						// Going back to the start screen. Move down fades out the pack screen's
						// buttons and sets currentState to MSInitial again when it finishes.
						previosState = MenuState.MSLevelPacks;
						currentState = MenuState.MSInitial;
						StartCoroutine(Move(MoveDirection.MDDown));
						backButton.GetComponent<SpriteRenderer>().sprite = blueButton;
						lpPoints.SetActive(false);
						break;
					case MenuState.MSLevels:
						// Returns to the pack row without moving it, so currentLevelPack still
						// names the pack that was open.
						backButton.GetComponent<SpriteRenderer>().sprite = blueButton;
						levelPacks.SetActive(true);
						levelPoints.SetActive(false);
						lpPoints.SetActive(true);
						levelPoints.SetActive(false);
						lp_1_levels.SetActive(false);
						lp_2_levels.SetActive(false);
						lp_3_levels.SetActive(false);
						levelPack1.SetActive(true);
						levelPack2.SetActive(true);
						levelPack3.SetActive(true);
						previosState = MenuState.MSLevels;
						currentState = MenuState.MSLevelPacks;
						break;
					case MenuState.MSShop:
						
						shop.SetActive(false);
						// Opening the shop changes the screen only from MSLevelPacks or MSLevels,
						// so previosState names the screen to rebuild here.
						switch (previosState){			// on what screen did we open shop?
							case MenuState.MSLevelPacks:// from level packs
								levelPacks.SetActive(true);
								lpPoints.SetActive(true);
								backButton.GetComponent<SpriteRenderer>().sprite = blueButton;
								previosState = MenuState.MSShop;
								currentState = MenuState.MSLevelPacks;
							break;
							case MenuState.MSLevels:	// from levels
								currentState = MenuState.MSLevels;
								previosState = MenuState.MSShop;
								levelPoints.SetActive(true);
								lp_1_levels.SetActive(false);
								lp_2_levels.SetActive(false);
								lp_3_levels.SetActive(false);
								// Sets the open pack's row to x = -cameraWidth * (currentLevelPage
								// - 1), which matches the page slides made so far. For example,
								// page 3 with a 16-unit width gives x = -32.
								switch (currentLevelPack){
									case 1: 
										lp_1_levels.SetActive(true);
										lp_1_levels.transform.position = new Vector3(cameraWidth * (currentLevelPage - 1)*-1, lp_1_levels.transform.position.y, 0);
										break;
									case 2:
										lp_2_levels.SetActive(true);
										lp_2_levels.transform.position = new Vector3(cameraWidth * (currentLevelPage - 1)*-1, lp_2_levels.transform.position.y, 0);
										break;
									case 3:
										lp_3_levels.SetActive(true);
										lp_3_levels.transform.position = new Vector3(cameraWidth * (currentLevelPage - 1)*-1, lp_3_levels.transform.position.y, 0);
										break;
								}
								Events.instance.Raise(new EVTMenu(ActionType.ATSetLevels));	// a routine for levels scroll update
								break;
						}
						// The shop hid this button when it opened.
						shopButton.SetActive(true);
						break;
				}			
			break;
			// BACKBUTTON ROUTINE -> end
			// LEFT ROUTINE -> beginning
			case ActionType.ATSwipeLeft:				
				// Swiping left advances to the next pack or page. The index changes before the
				// slide starts, so Shift and its final broadcast already see the new value.
				if (currentLevelPack < 3 && currentState == MenuState.MSLevelPacks && !shifting){ // if we have room and allowed to shift
					currentLevelPack++;
					StartCoroutine(Shift(levelPacks, MoveDirection.MDLeft, true));
				}
				else if (currentLevelPage < 4 && currentState == MenuState.MSLevels && !shifting){
					currentLevelPage++;
					switch (currentLevelPack){
						case 1: 
							StartCoroutine(Shift(lp_1_levels, MoveDirection.MDLeft));
							break;
						case 2:
							StartCoroutine(Shift(lp_2_levels, MoveDirection.MDLeft));
							break;
						case 3: 
							StartCoroutine(Shift (lp_3_levels, MoveDirection.MDLeft));
							break;
					}				
				}
			break;
			// LEFT ROUTINE -> end
			// RIGHT ROUTINE -> beginning
			case ActionType.ATSwipeRight:
				// Mirrors the left swipe, stepping back toward pack 1 or page 1.
				if (currentLevelPack > 1 && currentState == MenuState.MSLevelPacks && !shifting){ // if we have room and allowed to shift
					currentLevelPack--;
					StartCoroutine(Shift(levelPacks, MoveDirection.MDRight, true));
				}
				else if (currentLevelPage > 1 && currentState == MenuState.MSLevels && !shifting){ 
					currentLevelPage--;
					switch (currentLevelPack){
						case 1: 
							StartCoroutine(Shift(lp_1_levels, MoveDirection.MDRight));
						break;
						case 2:
							StartCoroutine(Shift(lp_2_levels, MoveDirection.MDRight));
						break;
						case 3: 
							StartCoroutine(Shift (lp_3_levels, MoveDirection.MDRight));
							break;
					}	
				}
			break;
			// RIGHT ROUTINE -> end
			// LEVEL PACK 1 -> begin
			case ActionType.ATLevelPack1:
				
				// determine current level, to open levels on right page

				currentLevelPage = (int)Mathf.Abs(Mathf.RoundToInt(lp_1_levels.transform.localPosition.x / cameraWidth)) + 1;
							
				// The page above comes from the row's offset as |round(x / cameraWidth)| + 1, so a
				// row at x = -32 with a 16-unit width gives page 3 and a row at 0 gives page 1.
				// Pack 1 has no lock check, unlike packs 2 and 3.
				backButton.GetComponent<SpriteRenderer>().sprite = greenButton;
				levelPacks.SetActive(false);
				lpPoints.SetActive(false);
				levelPoints.SetActive(true);
				lp_1_levels.SetActive(true);
				lp_2_levels.SetActive(false);
				lp_3_levels.SetActive(false);
				previosState = MenuState.MSLevelPacks;
				currentState = MenuState.MSLevels;
				Events.instance.Raise(new EVTMenu(ActionType.ATSetLevels)); // update the scroll
			break;
			// LEVEL PACK 1 -> end
		
			// LEVEL PACK 2 -> begin
			case ActionType.ATLevelPack2:
				// Opens only while the lock sprite is hidden, that is after ProceedSend reported
				// "01_24" with _bool true. The page is derived from the row offset the same way as
				// for pack 1.
				if (!levelPack2Lock.enabled){
					// determine current level, to open levels on right page
					
					currentLevelPage = (int)Mathf.Abs(Mathf.RoundToInt(lp_2_levels.transform.localPosition.x / cameraWidth)) + 1;
					
					backButton.GetComponent<SpriteRenderer>().sprite = greenButton;
					levelPacks.SetActive(false);
					lpPoints.SetActive(false);
					levelPoints.SetActive(true);
					lp_1_levels.SetActive(false);
					lp_2_levels.SetActive(true);
					lp_3_levels.SetActive(false);
					previosState = MenuState.MSLevelPacks;
					currentState = MenuState.MSLevels;
					Events.instance.Raise(new EVTMenu(ActionType.ATSetLevels)); // update the scroll
				}
			break;
			// LEVEL PACK 2 -> end
			
			// LEVEL PACK 3 -> begin
			case ActionType.ATLevelPack3:
				// Opens only while the lock sprite is hidden, that is after ProceedSend reported
				// "02_24" with _bool true.
				if (!levelPack3Lock.enabled){
					// determine current level, to open levels on right page
					
					currentLevelPage = (int)Mathf.Abs(Mathf.RoundToInt(lp_3_levels.transform.localPosition.x / cameraWidth)) + 1;
					
					backButton.GetComponent<SpriteRenderer>().sprite = greenButton;
					levelPacks.SetActive(false);
					lpPoints.SetActive(false);
					levelPoints.SetActive(true);
					lp_1_levels.SetActive(false);
					lp_2_levels.SetActive(false);
					lp_3_levels.SetActive(true);
					previosState = MenuState.MSLevelPacks;
					currentState = MenuState.MSLevels;
					Events.instance.Raise(new EVTMenu(ActionType.ATSetLevels)); // update the scroll
				}
			break;
			// LEVEL PACK 3 -> end
			
			// OPEN SHOP
			case ActionType.ATShopPressed:
			
				backButton.GetComponent<SpriteRenderer>().sprite = greenButton;
			
				// From any other state, such as MSInitial, neither case matches. The shop below
				// still opens, but currentState is left unchanged.
				switch (currentState){	// depending we are shoping from level packs or levels choices others simmilar
					case MenuState.MSLevelPacks:
						previosState = MenuState.MSLevelPacks;
						currentState = MenuState.MSShop;
						levelPacks.SetActive(false);
						lpPoints.SetActive(false);
					break;
					case MenuState.MSLevels:
						previosState = MenuState.MSLevels;
						currentState = MenuState.MSShop;
						lp_1_levels.SetActive(false);
						levelPoints.SetActive(false);
						lp_2_levels.SetActive(false);
						levelPoints.SetActive(false);
						lp_3_levels.SetActive(false);
						levelPoints.SetActive(false);
					break;
				}
				
				// Hiding the shop button stops the shop from being reopened while it is shown.
				// Back shows the button again.
				shopButton.SetActive(false);
				shop.SetActive(true);
			
				// request characters -> begins
				Events.instance.Raise(new EVTRequest(SendRequestType.SRTDogActive));
				Events.instance.Raise(new EVTRequest(SendRequestType.SRTGirlActive));
				Events.instance.Raise(new EVTRequest(SendRequestType.SRTGrannyActive));
				Events.instance.Raise(new EVTRequest(SendRequestType.SRTRabbitActive));
				Events.instance.Raise(new EVTRequest(SendRequestType.SRTSelectedCharacter));
				// Asks for the current character data, the same request Restore raises when it
				// rebuilds the shop.
				Events.instance.Raise(new EVTCharacter(SendType.STRequest, CharacterType.CTNone));
				break;
			// request characters -> ends
			// OPEN SHOP END
			
			
			// EXIT GAME
			case ActionType.ATExit:
					// Application.Quit has no effect when running inside the Unity editor.
					Application.Quit();
			break;
		}
	}	

	/// <summary>
	/// Sets up the start screen. It asks whether the last levels of packs 1 and 2 are complete (the
	/// answers arrive in ProceedSend), measures the screen width, and lays out packs and pages one
	/// width apart. It then hides the pack, level, shop and header objects, shows the play button
	/// and puts the camera at y = -5.
	/// </summary>
	void Start () {
		Events.instance.Raise(new EVTRequest(SendRequestType.SRTLevelComplete, -1, "01_24")); 
		Events.instance.Raise(new EVTRequest(SendRequestType.SRTLevelComplete, -1, "02_24"));
		
		// For an orthographic camera the visible width is 2 * orthographicSize * aspect. For
		// example, size 5 at aspect 1.6 gives 16 units.
		cameraWidth = Camera.main.orthographicSize * 2 * Camera.main.aspect;
		levelPack1.transform.localPosition = Vector3.zero;
		levelPack2.transform.localPosition = new Vector3(cameraWidth, levelPack2.transform.localPosition.y, 0);
		levelPack3.transform.localPosition = new Vector3(cameraWidth*2, levelPack2.transform.localPosition.y, 0);
		lp_1_l_00_06.transform.localPosition = new Vector3(0, lp_1_l_00_06.transform.localPosition.y, 0);
		lp_1_l_07_12.transform.localPosition = new Vector3(cameraWidth, lp_1_l_07_12.transform.localPosition.y, 0);
		lp_1_l_13_18.transform.localPosition = new Vector3(cameraWidth*2, lp_1_l_13_18.transform.localPosition.y, 0);
		lp_1_l_19_24.transform.localPosition = new Vector3(cameraWidth*3, lp_1_l_19_24.transform.localPosition.y, 0);
		// Pages of packs 2 and 3 take their y from the matching pack 1 page, so all three rows
		// share one vertical layout.
		lp_2_l_00_06.transform.localPosition = new Vector3(0, lp_1_l_00_06.transform.localPosition.y, 0);
		lp_2_l_07_12.transform.localPosition = new Vector3(cameraWidth, lp_1_l_07_12.transform.localPosition.y, 0);
		lp_2_l_13_18.transform.localPosition = new Vector3(cameraWidth*2, lp_1_l_13_18.transform.localPosition.y, 0);
		lp_2_l_19_24.transform.localPosition = new Vector3(cameraWidth*3, lp_1_l_19_24.transform.localPosition.y, 0);
		lp_3_l_00_06.transform.localPosition = new Vector3(0, lp_1_l_00_06.transform.localPosition.y, 0);
		lp_3_l_07_12.transform.localPosition = new Vector3(cameraWidth, lp_1_l_07_12.transform.localPosition.y, 0);
		lp_3_l_13_18.transform.localPosition = new Vector3(cameraWidth*2, lp_1_l_13_18.transform.localPosition.y, 0);
		lp_3_l_19_24.transform.localPosition = new Vector3(cameraWidth*3, lp_1_l_19_24.transform.localPosition.y, 0);
		backButton.SetActive(false);
		shopButton.SetActive(false);
		levelPack1.SetActive(false);
		levelPack2.SetActive(false);
		levelPack3.SetActive(false);
		lp_1_levels.SetActive(false);
		lp_2_levels.SetActive(false);
		lp_3_levels.SetActive(false);
		shop.SetActive(false);
		totalScore.SetActive(false);
		playButton.SetActive(true);
		lpPoints.SetActive(false);
		levelPoints.SetActive(false);
		// Resetting the indices matches the layout above, where pack 1 and page 1 sit at x = 0.
		currentLevelPack = 1;
		currentLevelPage = 1;
		Camera.main.transform.position = new Vector3(0, -5, 0);
		// Until this line currentState is MSNone, which the play action rejects.
		currentState = MenuState.MSInitial;
	}
	
	// shifting routine
	IEnumerator Shift(GameObject objectToShift, MoveDirection whereToShift, bool levelPack = false){
		
		// Slides objectToShift one screen width left or right. The shifting flag drops a second
		// slide started meanwhile, and nothing slides on the start screen.
		if (shifting || currentState == MenuState.MSInitial){
			yield break;
		}
		shifting = true;
		
		// For pack slides the Animator triggers are reset first, so a trigger left set by an
		// earlier slide cannot fire. Then the pack now in currentLevelPack gets Focus and the
		// other two get Shift.
		if (levelPack && currentState == MenuState.MSLevelPacks){
			levelPack1.GetComponent<Animator>().ResetTrigger("Focus");
			levelPack2.GetComponent<Animator>().ResetTrigger("Focus");
			levelPack3.GetComponent<Animator>().ResetTrigger("Focus");
			levelPack1.GetComponent<Animator>().ResetTrigger("Shift");
			levelPack2.GetComponent<Animator>().ResetTrigger("Shift");
			levelPack3.GetComponent<Animator>().ResetTrigger("Shift");
			switch (currentLevelPack){
				case 1: 
					levelPack1.GetComponent<Animator>().SetTrigger("Focus");
					levelPack2.GetComponent<Animator>().SetTrigger("Shift");
					levelPack3.GetComponent<Animator>().SetTrigger("Shift");
					break;
				case 2:
					levelPack1.GetComponent<Animator>().SetTrigger("Shift");
					levelPack2.GetComponent<Animator>().SetTrigger("Focus");
					levelPack3.GetComponent<Animator>().SetTrigger("Shift");
					break;
				case 3: 
					levelPack1.GetComponent<Animator>().SetTrigger("Shift");
					levelPack2.GetComponent<Animator>().SetTrigger("Shift");
					levelPack3.GetComponent<Animator>().SetTrigger("Focus");
					break;				
			}
		}		
		
		
		Vector3 shiftVector = Vector3.zero;
		// The end point is taken from the start position, so the snap below lands exactly one
		// width away even when the frame steps overshoot.
		Vector3 endPoint = objectToShift.transform.localPosition;
		float initialX = objectToShift.transform.localPosition.x;
		
		switch (whereToShift){
			case MoveDirection.MDRight:	
				shiftVector = Vector3.right;		
				endPoint.x += Camera.main.orthographicSize * 2 * Camera.main.aspect;
				break;
			case MoveDirection.MDLeft:
				shiftVector = Vector3.left;
				endPoint.x -= Camera.main.orthographicSize * 2 * Camera.main.aspect;
				break;
		}
		
		// Moves shiftSpeed * deltaTime each frame and adds up the distance until it passes one
		// screen width. For example, a 16-unit width with shiftSpeed 5 at 60 fps takes about 192
		// frames of 0.083 units each.
		float passDistance = 0;
		while (passDistance <= Camera.main.orthographicSize * 2 * Camera.main.aspect){	
			objectToShift.transform.Translate(shiftVector * Time.deltaTime * shiftSpeed);	
			passDistance += Time.deltaTime * shiftSpeed;
			yield return new WaitForEndOfFrame();
		}		
		
		objectToShift.transform.localPosition = endPoint;
		
		// Broadcasts the new index under id 0 for whichever screen is showing when the slide ends.
		if (currentState == MenuState.MSLevelPacks) {	
			Events.instance.Raise(new EVTSend(SendRequestType.SRTPoint, 0, currentLevelPack, 0, false));
		}	
		if (currentState == MenuState.MSLevels){
			Events.instance.Raise(new EVTSend(SendRequestType.SRTPoint, 0, currentLevelPage, 0, false));
		}
		
		shifting = false;
	}
	
	/// <summary>
	/// Switches between the start screen and the pack screen. It fades out the leaving screen's
	/// buttons, glides the camera to y = ±yValue, then fades in the arriving buttons and sets
	/// currentState. A second call while moving exits at once, and its direction is lost.
	/// </summary>
	IEnumerator Move(MoveDirection whereToMove){
		if (moving){
			yield break;
		}
		moving = true;
		switch (whereToMove){
			case MoveDirection.MDUp:
				playButton.GetComponent<Animator>().SetTrigger("Disapear");
				moreGames.GetComponent<Animator>().SetTrigger("Disapear");
				settings.GetComponent<Animator>().SetTrigger("Disapear");
				rate.GetComponent<Animator>().SetTrigger("Disapear");
				// The loop continues only while all four Animators are below 98% of their current
				// state, so the wait ends as soon as any one of them passes it.
				while (playButton.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < 0.98f &&
						moreGames.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime <0.98f &&
						settings.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < 0.98f &&
						rate.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < 0.98f){
					yield return null;
				}
				playButton.SetActive(false);
				rate.SetActive(false);
				settings.SetActive(false);
				moreGames.SetActive(false);
				break;
			case MoveDirection.MDDown:
				backButton.GetComponent<Animator>().SetTrigger("Disapear");
				shopButton.GetComponent<Animator>().SetTrigger("Disapear");
				totalScore.GetComponent<Animator>().SetTrigger("Disapear");
				while (backButton.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < 0.98f &&
				       totalScore.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < 0.98f &&
				       shopButton.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < 0.98f){
					yield return null;
				}
				backButton.SetActive(false);
				shopButton.SetActive(false);
				lpPoints.SetActive(false);
				levelPack1.SetActive(false);
				levelPack2.SetActive(false);
				levelPack3.SetActive(false);
				totalScore.SetActive(false);
				break;
		}
		// The target's x and z are 0, so the camera also returns to x = 0.
		Vector3 endPoint = Vector3.zero;
		switch (whereToMove){
			case MoveDirection.MDDown:
				endPoint.y = yValue * -1;
				break;
			case MoveDirection.MDUp:
				endPoint.y = yValue;
				break;
		}
		// MoveTowards never overshoots the target, and the loop stops within 0.1 units. The
		// assignment at the end closes the remaining gap.
		while (Vector3.Distance(Camera.main.transform.position, endPoint) > 0.1f){
			Camera.main.transform.position = Vector3.MoveTowards(Camera.main.transform.position, endPoint, speed * Time.deltaTime);
			yield return new WaitForEndOfFrame();
		}
		
		switch (whereToMove){
				case MoveDirection.MDDown:
					playButton.SetActive(true);
					rate.SetActive(true);
					settings.SetActive(true);
					moreGames.SetActive(true);
					playButton.GetComponent<Animator>().SetTrigger("Apear");
					moreGames.GetComponent<Animator>().SetTrigger("Apear");
					settings.GetComponent<Animator>().SetTrigger("Apear");
					rate.GetComponent<Animator>().SetTrigger("Apear");
					while (playButton.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < 0.98f &&
						moreGames.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < 0.98f &&
						settings.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < 0.98f &&
						totalScore.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < 0.98f &&
						rate.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < 0.98f){
						yield return null;
					}
					currentState = MenuState.MSInitial;
					break;
				case MoveDirection.MDUp:
					backButton.SetActive(true);
					shopButton.SetActive(true);
					totalScore.SetActive(true);
					lpPoints.SetActive(true);
					Events.instance.Raise(new EVTScore(ScoreType.STTotalScoreRequest)); // request total score
					backButton.GetComponent<Animator>().SetTrigger("Apear");
					shopButton.GetComponent<Animator>().SetTrigger("Apear");
					totalScore.GetComponent<Animator>().SetTrigger("Apear");				
					while (backButton.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < 0.98f &&
							totalScore.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < 0.98f &&
							shopButton.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime < 0.98f){
						yield return null;
					}
					levelPack1.SetActive(true);
					levelPack2.SetActive(true);
					levelPack3.SetActive(true);
					// A shop opened while the buttons faded in stays open.
					if (currentState != MenuState.MSShop)
						currentState = MenuState.MSLevelPacks;
					break;
		}
		Camera.main.transform.position = endPoint;
		moving = false;
	}

	/// <summary>
	/// Rebuilds the screen from the saved pack, page and state, with the camera at yValue as Move
	/// leaves it.
	/// </summary>
	public void Restore(){
		
		// Shows the pack-screen buttons and hides the start-screen ones whatever currentState is.
		playButton.SetActive(false);
		rate.SetActive(false);
		settings.SetActive(false);
		moreGames.SetActive(false);
		backButton.SetActive(true);
		shopButton.SetActive(true);
		totalScore.SetActive(true);			
		
		// Offsets the three packs so that pack currentLevelPack sits at x = 0. For pack 2 with a
		// 16-unit width, they go to -16, 0 and 16.
		float camWidth = cameraWidth * (currentLevelPack - 1)*-1;
		levelPack1.transform.localPosition = new Vector3(camWidth, levelPack1.transform.localPosition.y, 0);
		levelPack2.transform.localPosition = new Vector3(camWidth + cameraWidth, levelPack2.transform.localPosition.y, 0);
		levelPack3.transform.localPosition = new Vector3(camWidth + cameraWidth*2, levelPack3.transform.localPosition.y, 0);		
		Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, yValue, 0);
		
		
		// Only the levels and shop screens need extra objects. Other states get just the changes
		// above.
		switch (currentState){
			case MenuState.MSLevels:
				switch (currentLevelPack){
					case 1: 
						lp_1_levels.SetActive(true);
					lp_1_levels.transform.position = new Vector3(cameraWidth * (currentLevelPage - 1) * -1, lp_1_levels.transform.position.y, 0);
						break;
					case 2:
						lp_2_levels.SetActive(true);
						lp_2_levels.transform.position = new Vector3(cameraWidth * (currentLevelPage - 1) * -1, lp_2_levels.transform.position.y, 0);
						break;
					case 3:
						lp_3_levels.SetActive(true);
						lp_3_levels.transform.position = new Vector3(cameraWidth * (currentLevelPage - 1) * -1, lp_3_levels.transform.position.y, 0);
						break;
				}
				levelPoints.SetActive(true);
				Events.instance.Raise(new EVTMenu(ActionType.ATSetLevels));	// a routine for levels scroll update
			break;
			case MenuState.MSShop:
				shop.SetActive(true);
				Events.instance.Raise(new EVTCharacter(SendType.STRequest, CharacterType.CTNone));
			break;
		}
		
		// Raised last, so listeners see the camera and the screen objects already in place.
		Events.instance.Raise(new EVTExecutionOrder(ExecutionOrderEventType.EOCameraPlaced));
		
	}
}
