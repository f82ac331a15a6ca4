/*
 * Turns an object into a pressable menu button with two input paths: EVTTouch events matched by
 * instance ID, or, with ignoreInputManager, its own per-frame touch polling. Either path shrinks
 * the button to 90% of the scale saved in Start while it is held and restores it on release. The
 * event path acts on Ended, raising whatToDo or, for level buttons, loading the item's level; the
 * polling path acts on Began. EVTDie and EVTMenu events toggle collider enabling and the
 * canBeHitted gate, and both are used only when proceedEnableDisable is set.
 */
using UnityEngine;

/// <summary>
/// SCMenuButton
/// </summary>
[System.Serializable]
public class SCMenuButton : MonoBehaviour {
//--------------MARK: Inspector
	[SerializeField] public ActionType whatToDo = ActionType.ATNone;
	[SerializeField] public bool blink = true;
	[SerializeField] public bool ignoreInputManager = false;
	[SerializeField] public bool levelButton = false;
	[SerializeField] public bool proceedEnableDisable = false;
//--------------MARK: Private
	Collider2D[] myColliders;
	Collider2D[] childColliders;
	/// <summary>
	/// Stays zero until Start captures the real scale, so press scaling only gives the intended
	/// size after Start.
	/// </summary>
	Vector3 initialScale = Vector3.zero;
	/// <summary>
	/// False by default, so a polling button with proceedEnableDisable ignores touches until a
	/// DieType.Start event arrives.
	/// </summary>
	bool canBeHitted = false;
	bool blinking = false;
//--------------MARK: Unity

	// Use this for initialization
	void OnEnable () {
		Events.instance.AddListener<EVTTouch>(ProceedAction);
		Events.instance.AddListener<EVTMenu>(ProceedMenu);
		Events.instance.AddListener<EVTDie>(ProceedDie);
	}
	
	void OnDisable () {
		Events.instance.RemoveListener<EVTTouch>(ProceedAction);
		Events.instance.RemoveListener<EVTMenu>(ProceedMenu);
		Events.instance.RemoveListener<EVTDie>(ProceedDie);
	}
//--------------MARK: + EVENTS
	void ProceedDie(EVTDie e){
		switch (e.dieType) {
		case DieType.Start:
			canBeHitted = true;
			break;
		case DieType.Horizontal:
			canBeHitted = false;
			break;
		case DieType.PushBack:
			canBeHitted = false;
			break;
		case DieType.Finish:
			canBeHitted = false;
			break;
		default:
			break;
		}
	}

	void ProceedMenu(EVTMenu e){
		switch (e.whatHappens) {
		case ActionType.ATDisableButtons:
			// Both checks require proceedEnableDisable; childColliders also holds this object's
			// own colliders, since GetComponentsInChildren includes the object itself.
			if(myColliders!=null && proceedEnableDisable){
				foreach (var item in myColliders) {
					item.enabled = false;
				}
			}
			if(childColliders!=null && proceedEnableDisable){
				foreach (var item in childColliders) {
					item.enabled = false;
				}
			}
			break;
		case ActionType.ATEnableButtons:
			if(myColliders!=null && proceedEnableDisable){
				foreach (var item in myColliders) {
					item.enabled = true;
				}
			}
			if(childColliders!=null && proceedEnableDisable){
				foreach (var item in childColliders) {
					item.enabled = true;
				}
			}
			break;
		case ActionType.ATApplyPortal:
			canBeHitted = false;
			break;
		default:
			break;
		}
	}

	void ProceedAction(EVTTouch e){
		if(ignoreInputManager){
			return;
		}
		if(e.hittedObjectID == (int)this.gameObject.GetInstanceID()){
			switch (e.phase) {
			case TouchPhase.Began:
				if(levelButton){
				}
				// Pressed look is 90% of the saved scale, so (1,1,1) becomes (0.9,0.9,0.9).
				this.gameObject.transform.localScale = initialScale * 0.9f;
				break;
			case TouchPhase.Stationary:
				if(levelButton){
				}
				this.gameObject.transform.localScale = initialScale * 0.9f;
				break;
			case TouchPhase.Ended:
				this.gameObject.transform.localScale = initialScale;
				if(!levelButton){
					Events.instance.Raise(new EVTMenu(whatToDo));
				}else{
					Load();
				}
				// Raised after either branch, including when Load returned early for a locked
				// level.
				Events.instance.Raise(new EVTMenu(ActionType.ATButtonPressed));
				break;
			case TouchPhase.Canceled:
				break;
			default:
				break;
			}
		}
	}
	void Load(){
		// Locked items or a missing CLelelItem raise no load event, and a null levelName is
		// skipped as well.
		CLelelItem levelItem = this.gameObject.GetComponent<CLelelItem>();
		if(levelItem!=null){
			if(levelItem.isLocked){
				return;
			}
			string selectedLevelName = levelItem.levelName;
			if(selectedLevelName!=null){
				Events.instance.Raise(new EVTLoadLevel(selectedLevelName, false));
			}
		}
		this.gameObject.transform.localScale = initialScale;
	}

//--------------MARK: Business logic
	// Use this for initialization
	void Start () {
		myColliders = this.gameObject.GetComponents<Collider2D>();
		childColliders = this.gameObject.GetComponentsInChildren<Collider2D>();
		initialScale = this.gameObject.transform.localScale;
	}

	void Update () {
		// Buttons that skip the input manager poll touches themselves every frame, so a Began
		// phase, which lasts one frame, is never missed.
		if(ignoreInputManager){
			ProceedInput();
		}
	}

	void ProceedInput(){
		if(proceedEnableDisable && !canBeHitted)
			return;
		for (int i = 0; i < Input.touchCount; i++) {
			// Camera.main is the camera tagged MainCamera, such as the one SCMenuCamera tags.
			var hitColliders = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.touches[i].position));
			for (int j = 0; j < hitColliders.Length; j++) {
				if(hitColliders[j].gameObject.Equals(this.gameObject)){
					switch (Input.touches[i].phase) {
					// Unlike the event path, the action fires at touch start, not at release.
					case TouchPhase.Began:
						Events.instance.Raise(new EVTMenu(whatToDo));
						Events.instance.Raise(new EVTMenu(ActionType.ATButtonPressed));
						this.gameObject.transform.localScale = initialScale * 0.9f;
						break;
					case TouchPhase.Stationary:
						this.gameObject.transform.localScale = initialScale * 0.9f;
						break;
					case TouchPhase.Ended:
						this.gameObject.transform.localScale = initialScale;
						break;
					default:
						break;
					}
				}
			}
		}
	}
}
