using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using AdmobAdLib;

#region CPlayer
/// <summary>
/// Drives a 2D rail-riding character through one level. Touch input picks the move: start, jump or
/// accelerate. Looping coroutines hold the horizontal speed, slow it down, pull the body down in
/// the air, report sliding and feed the animator. FixedUpdate probes the ground below with two
/// raycasts. Pickups, deaths, checkpoints, power-ups, pausing and the finish all arrive through the
/// global event bus, and Reset sends the character back to the last checkpoint.
/// </summary>
[Serializable]
public class CPlayer : MonoBehaviour {
	#region Bools
	private bool isOnGround, isOnRail, jumpAllowed = false, jumpPressed, isPlayerInInitposition = true, accPressed, finishing;
	private bool isGrounded = true, rotating, diying, applyingPortal, applyingMagnet, applyingBottle;
	private bool noSlams = true, showAds;
	private bool pauseState, kinematicStorage;
	/// <summary>
	/// Each flag lets only one copy of its looping coroutine run. The coroutine clears its flag
	/// only when its loop ends, so Reset clears these by hand after StopAllCoroutines.
	/// </summary>
	private bool crFlyToPoint, crWatchForSlide, crSetAnimatorValues, crCheckSpeed, crCheckForDecceleration, crAddForceDown;
	private bool jumping;
	private bool starting = true;
	private bool dontReactOnPowerups;
	private bool canApplyEffects;
	private bool flyingUP;
	#endregion
	#region TransformData
	/// <summary>
	/// Added up in FixedUpdate while not grounded and set to zero on landing. Once it reaches 0.2 s
	/// with no ground alignment, the body is snapped upright.
	/// </summary>
	private float timeInAir;
	/// <summary>
	/// The distances are measured from FixedUpdate's two 2-unit raycasts and hold 999 when no
	/// tagged collider was hit. The angles are rounded degrees between a right vector and the hit
	/// normal, so 90 means the surface is flat relative to that vector.
	/// </summary>
	private float distanceVector3Down,
		distanceTransformDown,
		angleVector3Down,
		angleTransformDown;
	/// <summary>
	/// Horizontal velocity that CheckSpeed writes into the body every physics step. Input raises
	/// it, CheckForDecceleration lowers it, and Update clamps it to minSpeed..maxSpeed.
	/// </summary>
	private float speed;
	#endregion
	#region Physics
	private Rigidbody2D _rigidBody;
	private Animator _animator;
	/// <summary>
	/// Holds the velocity from the moment of pausing; unpausing restores it.
	/// </summary>
	private Vector2 velocityStorage = Vector2.zero;
	/// <summary>
	/// Seconds the accelerate button has been held since it last counted as a press.
	/// </summary>
	private float holdingTime;
	#endregion
	#region Public 
	public Transform wheelPivot;
	public GameObject accButton, jumpButton;
	#endregion
	#region CollectablesStorage 
	/// <summary>
	/// World positions of currency already collected. Reset uses them to respawn the items that lie
	/// ahead of the respawn point and to take back their score.
	/// </summary>
	private List<Vector3> takenCurrency;
	private List<Vector3> takenGoldCurrency;
	#endregion
	#region SpeedLimitsManipulation 
	/// <summary>
	/// Counts accelerate presses that did not play the animation since the last one that did.
	/// </summary>
	private int skippedAccelerations;
	#endregion
	#region Powerups 
	[SerializeField]
	private GameObject effectCarrot,
		effectGoldCarrot,
		effectBottle,
		effectPortal;
	#endregion
	#region Database
	/// <summary>
	/// Number of gold items taken. A value of exactly 4 counts as all cups.
	/// </summary>
	private int scoreGold;
	/// <summary>
	/// Lives a level starts with, chosen in Start from the scene name prefix.
	/// </summary>
	private int initialLives;
	#endregion
	#region Initializer
	#region Serializables
	/// <summary>
	/// Original prefab to create currencies.
	/// </summary>
	[SerializeField]
	public GameObject currencyPrefab;
	/// <summary>
	/// Global score
	/// </summary>
	[SerializeField]
	public int score;
	/// <summary>
	/// Current carrots taken
	/// </summary>
	private int carrotsTaken;
	#endregion
	#endregion
	#region SpeedControl
	#region Serializables
	[SerializeField]
	[Range(0.0f, 5.0f)]
	public float initialImpulse = 1.0f;
	/// <summary>
	/// Applies once speed is at or above maxSpeed * speedToAnimateAcceleration. With 2, the counter
	/// goes 0→1→2 and the third press plays Accelerate and resets it, so one press in three is
	/// animated.
	/// </summary>
	[SerializeField]
	[Range(1, 10)]
	public int accelerationsToSkip = 2;
	/// <summary>
	/// Fraction of maxSpeed below which every accepted press animates. With maxSpeed 10 and 0.3,
	/// that holds below a speed of 3.
	/// </summary>
	[SerializeField]
	[Range(0.1f, 0.99f)]
	public float speedToAnimateAcceleration = 0.3f;
	/// <summary>
	/// Переодичность проигрывания анимации Ускорения.
	/// </summary>
	[SerializeField]
	[Range(0.1f, 1.1f)]
	public float accelerationRepeatInterval = 0.3f;
	/// <summary>
	/// Added to speed on each accepted accelerate press, before clamping.
	/// </summary>
	[SerializeField]
	[Range(0.0f, 15.0f)]
	public float accelerationIncrement = 1.0f;
		

	/// <summary>
	/// Минимальная возможная скорость
	/// </summary>
	[SerializeField]
	[Range(0.0f, 20.0f)]
	public float minSpeed = 1.0f;
	/// <summary>
	/// Максимальная завимчивая скорость
	/// </summary>
	[SerializeField]
	[Range(0.0f, 20.0f)]
	public float maxSpeed = 1.0f;
	#endregion
	#endregion
	#region Jumping
	#region Serializables

	/// <summary>
	/// Дистанция когда можно совершить прыжок
	/// </summary>
	[SerializeField]
	[Range(0.0f, 2.0f)]
	public float distanceFromGroundForJump = 1.0f;
	/// <summary>
	/// Сила прыжка
	///	</summary>
	[SerializeField]
	[Range(0.0f, 30.0f)]
	public float jumpImpulse = 1.0f;
	/// <summary>
	/// Усиление силы прыжка если нужно
	/// </summary>
	[SerializeField]
	[Range(0.0f, 3.0f)]
	public float jumpImpulseUpFactor = 1.0f;
	#endregion

	#endregion
	#region Decceleration
	#region Serrializables
	/// <summary>
	/// Переодичность проверки на торможение
	/// </summary>
	[SerializeField]
	[Range(0.1f, 3.0f)]
	public float decelerationCheckTime = 0.3f;
	/// <summary>
	/// Значение которое вычитается из скорости при торможении
	/// </summary>
	[SerializeField]
	[Range(0.001f, 0.2f)]
	public float decelerationValue = 0.1f;
	#endregion
	#endregion
	#region Grounded_Control
	#region Serializables
	/// <summary>
	/// Дистанция при которой персонаж может считать что он на земле
	/// </summary>
	[SerializeField]
	[Range(0.0f, 0.4f)]
	public float groundedDistance = 0.1f;
	/// <summary>
	/// Сила, прижимающая персонажа к земле в полёте
	/// </summary>
	[SerializeField]
	[Range(0.2f, 2.0f)]
	public float downForceValue = 0.75f;
	#endregion
	#endregion
	#region Events_Management
	#region CheckpointsManagement
	/// <summary>
	/// Where Reset places the character. Start sets it to the spawn point, a checkpoint event sets
	/// it to that checkpoint shifted +2 in x, and the portal sets it to the nearest checkpoint
	/// ahead shifted +2 in x and -2 in y.
	/// </summary>
	private Vector3 lastCheckpoint = Vector3.zero;
	#endregion
	#region Delegates
	/// <summary>
	/// Every handler added here is removed in OnDisable, so a disabled player gets no bus events.
	/// </summary>
	private void OnEnable() {
		Events.instance.AddListener<EVTDie>(Godbye);
		Events.instance.AddListener<EVTFlyUP>(Fly);
		Events.instance.AddListener<EVTTakeCurrency>(TakeCurrency);
		Events.instance.AddListener<EVTCheckPoint>(WriteCheckpointPosition);
		Events.instance.AddListener<EVTPause>(PauseReact);
		Events.instance.AddListener<EVTStartFromCheckpoint>(RestartFromCheckpoint);
		Events.instance.AddListener<EVTExecutionOrder>(ProceedExecutionOrder);
		Events.instance.AddListener<EVTRequest>(ProceedRequest);
		Events.instance.AddListener<EVTMenu>(ProceedAction);
		Events.instance.AddListener<EVTSend>(ProceedSend);
	}
	private void OnDisable() {
		Events.instance.RemoveListener<EVTDie>(Godbye);
		Events.instance.RemoveListener<EVTFlyUP>(Fly);
		Events.instance.RemoveListener<EVTTakeCurrency>(TakeCurrency);
		Events.instance.RemoveListener<EVTCheckPoint>(WriteCheckpointPosition);
		Events.instance.RemoveListener<EVTPause>(PauseReact);
		Events.instance.RemoveListener<EVTStartFromCheckpoint>(RestartFromCheckpoint);
		Events.instance.RemoveListener<EVTExecutionOrder>(ProceedExecutionOrder);
		Events.instance.RemoveListener<EVTRequest>(ProceedRequest);
		Events.instance.RemoveListener<EVTMenu>(ProceedAction);
		Events.instance.RemoveListener<EVTSend>(ProceedSend);
	}
	#endregion
	#region ProcessLocalEvents
	/// <summary>
	/// Start reads showAds straight after raising its SRTNoADS request, so only a reply given
	/// during that Raise call affects ad loading there.
	/// </summary>
	private void ProceedSend(EVTSend e) {
		switch (e.type) {
			case SendRequestType.SRTNoADS: {
					showAds = e._bool;
				}
				break;
		}
	}
	/// <summary>
	/// Power-up actions are ignored while the start sequence runs and after the finish has been
	/// triggered. Each effect is also skipped while it is already active.
	/// </summary>
	private void ProceedAction(EVTMenu e) {
		if (starting) {
			return;
		}
		if (dontReactOnPowerups) {
			return;
		}
		switch (e.whatHappens) {
			case ActionType.ATApplyPortal: {
					if (!applyingPortal) {
						StartCoroutine(WaitForStartFromPortal());
					}
				}
				break;
			case ActionType.ATApplyMagnet: {
					if (!applyingMagnet) {
						// The trigger circle of radius 6 follows the player on its layer.
						// ProceedMagnetEffect and Reset find it again by the name "magnet_effect"
						// to remove it.
						GameObject magnet = new GameObject("magnet_effect");
						magnet.layer = this.gameObject.layer;
						magnet.transform.parent = this.gameObject.transform;
						magnet.transform.localPosition = Vector3.zero;
						magnet.tag = "MagnetEffect";
						CircleCollider2D col = magnet.AddComponent<CircleCollider2D>() as CircleCollider2D;
						col.isTrigger = true;
						col.radius = 6;
						StartCoroutine(ProceedMagnetEffect());
					}
				}
				break;
			case ActionType.ATApplyBottle: {
					if (!applyingBottle) {
						StartCoroutine(ProceedBottleEffect());
					}
				}
				break;
		}
	}
	/// <summary>
	/// Runs the bottle effect for bottleEffectDuration seconds of unpaused time, with
	/// ATBottleProceed and ATBottleEffectEnded raised around it.
	/// </summary>
	private IEnumerator ProceedBottleEffect() {
		if (applyingBottle) yield break;
		applyingBottle = true;
		Events.instance.Raise(new EVTMenu(ActionType.ATBottleProceed));
		GameObject bottleEffect = (GameObject)Instantiate(effectBottle);
		bottleEffect.name = "!!!BottleEffect";
		bottleEffect.transform.parent = this.gameObject.transform;
		bottleEffect.transform.localPosition = new Vector3(0.0f, 1.0f, 0.0f);
		float timePass = 0;
		// Only unpaused frames count. With a duration of 10, a 3 s pause stretches the effect to
		// about 13 s of real time.
		while (timePass <= bottleEffectDuration) {
			if (!pauseState) {
				timePass += Time.deltaTime;
			}
			yield return null;
		}
		Events.instance.Raise(new EVTMenu(ActionType.ATBottleEffectEnded));
		Destroy(bottleEffect);
		applyingBottle = false;
		yield break;
	}
	/// <summary>
	/// Times the magnet the same way as the bottle, then destroys the collider object created in
	/// ProceedAction. The flag is cleared one frame later, after Destroy has taken effect.
	/// </summary>
	private IEnumerator ProceedMagnetEffect() {
		if (applyingMagnet)
			yield break;
		applyingMagnet = true;
		Events.instance.Raise(new EVTMenu(ActionType.ATMagnetProceed));
		float timePass = 0.0f;
		while (timePass <= magnetEffectDuration) {
			if (!pauseState)
				timePass += Time.deltaTime;
			yield return null;
		}
		GameObject magnet = GameObject.Find("magnet_effect");
		if (magnet != null)
			Destroy(magnet);
		yield return new WaitForEndOfFrame();
		applyingMagnet = false;
		yield break;
	}
	[SerializeField]
	[Range(0.0f, 100.0f)]
	public float bottleEffectDuration = 10.0f;
	[SerializeField]
	[Range(0.0f, 100.0f)]
	public float magnetEffectDuration = 10.0f;
	/// <summary>
	/// Moves the respawn point to the closest checkpoint ahead, plays the portal effect, then calls
	/// Reset to move the character there.
	/// </summary>
	private IEnumerator WaitForStartFromPortal() {
		if (applyingPortal)
			yield break;
		applyingPortal = true;
		GameObject[] checkPoints = GameObject.FindGameObjectsWithTag("CheckPoint");
		if (checkPoints != null) {
			Vector3 closestCheckpoint = Vector3.zero;
			float minDistance = float.MaxValue;
			foreach (GameObject cPoint in checkPoints) {
				// Only checkpoints with a larger x than the player's are considered. Among those,
				// the nearest by straight-line distance wins.
				if (cPoint.transform.position.x > this.gameObject.transform.position.x)
					if (Vector3.Distance(cPoint.transform.position, this.gameObject.transform.position) < minDistance) {
						minDistance = Vector3.Distance(cPoint.transform.position, this.gameObject.transform.position);
						closestCheckpoint = cPoint.transform.position;
					}
			}
			// A zero vector means no checkpoint ahead was found. The portal is then dropped and
			// DieType.Start is raised.
			if (closestCheckpoint != Vector3.zero) {
				closestCheckpoint.x += 2;
				closestCheckpoint.y -= 2;
				this.lastCheckpoint = closestCheckpoint;
			} else {
				applyingPortal = false;
				Events.instance.Raise(new EVTDie(DieType.Start));
				yield break;
			}
		} else {
			applyingPortal = false;
			yield break;
		}
		GameObject portal = (GameObject)Instantiate(effectPortal);
		portal.name = "!!!PortalEffect";
		portal.transform.parent = this.gameObject.transform;
		portal.transform.localPosition = new Vector3(0.0f, 1.0f, 0.0f);
		// The body is frozen while the portal animation plays. The wait ends when the current
		// animator state reaches 98% of its normalized time.
		_rigidBody.isKinematic = true;
		_animator.SetBool("isKinematic", true);
		yield return new WaitForEndOfFrame();
		while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.98f) {
			yield return null;
		}
		// applyingPortal is still true here. That makes Reset raise DieType.CheckPoint and
		// DieType.Start instead of InitialShout.
		Events.instance.Raise(new EVTMenu(ActionType.ATPortalProceed));
		// Reset stops every coroutine of this component, this one too, so it comes last.
		Reset();
		yield return new WaitForEndOfFrame();
		yield break;
	}
	/// <summary>
	/// Polls every frame. It raises ATSlideStart once when rail contact begins and ATSlideEnd once
	/// when isOnRail drops again.
	/// </summary>
	private IEnumerator WatchForSlide() {
		if (crWatchForSlide)
			yield break;
		crWatchForSlide = true;
		while (this.enabled) {
			if (isOnRail) {
				Events.instance.Raise(new EVTMenu(ActionType.ATSlideStart));
				while (isOnRail) {
					yield return null;
				}
				Events.instance.Raise(new EVTMenu(ActionType.ATSlideEnd));
			}
			yield return null;
		}
		crWatchForSlide = false;
		yield break;
	}
	/// <summary>
	/// Answers queries through EVTSend and echoes e.id, so the asker can match the reply to its
	/// request.
	/// </summary>
	private void ProceedRequest(EVTRequest e) {
		switch (e.type) {
			case SendRequestType.SRTScoreOnLevel: {
					Events.instance.Raise(new EVTSend(SendRequestType.SRTScoreOnLevel, e.id, score, 0.0f, false, string.Empty));
				}
				break;
			case SendRequestType.SRTGoldScoreCount: {
					Events.instance.Raise(new EVTSend(SendRequestType.SRTGoldScoreCount, e.id, scoreGold, 0.0f, false, string.Empty));
				}
				break;
			case SendRequestType.SRTAllCups: {
					bool allcups = false;
					// All cups means exactly four gold items.
					if (scoreGold == 4) {
						allcups = true;
					}
					Events.instance.Raise(new EVTSend(SendRequestType.SRTAllCups, e.id, 0, 0.0f, allcups, string.Empty));
					break;
				}
			case SendRequestType.SRTNoSlams: {
					Events.instance.Raise(new EVTSend(SendRequestType.SRTNoSlams, e.id, 0, 0.0f, noSlams, string.Empty));
				}
				break;
		}
	}
	private void ProceedExecutionOrder(EVTExecutionOrder e) {
		switch (e.type) {
			case ExecutionOrderEventType.EOSplashDeleted: {
					Events.instance.Raise(new EVTDie(DieType.InitialShout));
				}
				break;
		}
	}
	private IEnumerator MakeInitialSout() {
		yield return new WaitForSeconds(0.2f);
		Events.instance.Raise(new EVTDie(DieType.InitialShout));
		yield break;
	}
	/// <summary>
	/// Lives go back to the level's starting count before the checkpoint reset, so the level
	/// restarts with full lives.
	/// </summary>
	private void RestartFromCheckpoint(EVTStartFromCheckpoint e) {
		lives = initialLives;
		Reset();
	}
	private void PauseReact(EVTPause e) {
		// While the death sequence runs, pause events change nothing.
		if (diying)
			return;
		if (e.activeState) {
			// Velocity and the kinematic state are stored so they can be restored on unpause.
			// Kinematic mode stops gravity meanwhile.
			this.velocityStorage = _rigidBody.velocity;
			this.kinematicStorage = _rigidBody.isKinematic;
			_rigidBody.velocity = Vector2.zero;
			this._animator.speed = 0;
			this._rigidBody.isKinematic = true;
			this.pauseState = true;
		} else {
			// Restoring isKinematic from storage keeps a body that was already frozen when pausing
			// frozen after unpausing.
			_rigidBody.velocity = this.velocityStorage;
			this.velocityStorage = Vector2.zero;
			_animator.speed = 1;
			_rigidBody.isKinematic = this.kinematicStorage;
			this.pauseState = false;
		}
	}
	/// <summary>
	/// The recorded position is e.position, while the effect appears at e.realPosition.
	/// EOTakenCurrencyProceed is raised after every event, whatever the type.
	/// </summary>
	private void TakeCurrency(EVTTakeCurrency e) {
		GameObject effect = null;
		switch (e.takenType) {
			case CurrencyShowOption.CSOActive: {
					this.takenCurrency.Add(e.position);
					// A regular item adds 2 to the score and 1 to carrotsTaken and updates the
					// display. A gold item adds 20 to the score and 1 to scoreGold and does not
					// update the display.
					this.score += 2;
					this.carrotsTaken++;
					Events.instance.Raise(new EVTDisplayScore(this.carrotsTaken));
					effect = (GameObject)Instantiate(effectCarrot);
					effect.transform.position = e.realPosition;
				}
				break;
			case CurrencyShowOption.CSOGold: {
					scoreGold++;
					score += 20;
					takenGoldCurrency.Add(e.position);
					effect = (GameObject)Instantiate(effectGoldCarrot);
					effect.transform.position = e.realPosition;
				}
				break;
		}
		Events.instance.Raise(new EVTExecutionOrder(ExecutionOrderEventType.EOTakenCurrencyProceed));
	}
	private void WriteCheckpointPosition(EVTCheckPoint e) {
		this.lastCheckpoint = e.position;
		// The +2 x offset places the respawn just past the checkpoint. Reset then respawns only
		// currency whose x is beyond this position.
		this.lastCheckpoint.x += 2f;
	}
	#endregion
	#endregion
	#region Public_Variables
	#region Serializables
	[SerializeField]
	public int lives = 3;
	#endregion
	#endregion
	#region Initializer
	/// <summary>
	/// Runs as a coroutine, so _rigidBody and _animator stay unassigned for about 0.6 s, and
	/// EOCharacterPlaced is raised after about 1.1 s in total.
	/// </summary>
	private IEnumerator Start() {
		// Turning off vsync lets targetFrameRate cap the game at 60 frames per second.
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 60;
		Events.instance.Raise(new EVTRequest(SendRequestType.SRTNoADS, -1, string.Empty));
		if (showAds) {
			AdmobAd.Instance().LoadInterstitialAd(true);
			AdmobAd.Instance().LoadBannerAd(AdmobAd.BannerAdType.SmartBanner, AdmobAd.AdLayout.Bottom, true);
		}
		yield return new WaitForSeconds(0.5f);
		// The scene name prefix before the first '_' picks the lives: "01" gives 3, "02" gives 5
		// and "03" gives 7. Any other prefix leaves initialLives at 0.
		string[] ln = Application.loadedLevelName.Split(new char[] { '_' });
		if (ln[0].Equals("01")) {
			initialLives = 3;
		} else if (ln[0].Equals("02")) {
			initialLives = 5;
		} else if (ln[0].Equals("03")) {
			initialLives = 7;
		}
		this.lives = initialLives;
		this.takenCurrency = new List<Vector3>();
		this.takenGoldCurrency = new List<Vector3>();
		Events.instance.Raise(new EVTDisplayLives(this.lives));
		yield return new WaitForSeconds(0.1f);
	
		this._rigidBody = this.gameObject.GetComponent<Rigidbody2D>();
		this._animator = this.gameObject.GetComponent<Animator>();
		// Buttons left unassigned in the inspector are looked up by object name.
		if (this.accButton == null) {
			accButton = GameObject.Find("BTNSpeed");
		}
		if (this.jumpButton == null) {
			jumpButton = GameObject.Find("BTNUP");
		}
		this.lastCheckpoint = this.gameObject.transform.position;
		yield return new WaitForSeconds(0.5f);
		Events.instance.Raise(new EVTExecutionOrder(ExecutionOrderEventType.EOCharacterPlaced));
		yield break;
	}
	#endregion
	#region Godbey

	/// <summary>
	/// The first five cases are handled below; any other type does nothing. The diying guard blocks
	/// every type once a death sequence has begun.
	/// </summary>
	private void Godbye(EVTDie e) {
		if (diying)
			return;
		switch (e.dieType) {
			// Both slam deaths freeze the body, play their animation and cancel the no-slam bonus
			// that WaitForFinish would add.
			case DieType.PushBack: {
					this._rigidBody.isKinematic = true;
					this._animator.SetTrigger("DieBack");
					noSlams = false;
					StartCoroutine(WaitForDieFinish());
				}
				break;
			case DieType.Horizontal: {
					this._rigidBody.isKinematic = true;
					noSlams = false;
					this._animator.SetTrigger("DieFront");
					StartCoroutine(WaitForDieFinish());
				}
				break;
			case DieType.Finish: {
					if (!finishing) {
						GameObject magnet = GameObject.Find("magnet_effect");
						if (magnet != null) {
							// The collider is disabled first because Destroy only takes effect at
							// the end of the frame. Until then the magnet circle could still
							// trigger.
							if (magnet.GetComponent<CircleCollider2D>() != null) {
								Debug.Log("collider exist");
								magnet.GetComponent<CircleCollider2D>().enabled = false;
							}
							Destroy(magnet);
						}
						// Blocks further power-up actions until the level ends. Reset does not
						// clear this flag.
						dontReactOnPowerups = true;
						StartCoroutine(WaitForFinish());
					}
				}
				break;
			case DieType.Start: {
					// Clearing starting allows Update to launch InitialStart on the next jump or
					// accelerate press.
					this.starting = false;
				}
				break;
			case DieType.CheckPoint: {
					// Emptying the lists means items collected so far are no longer respawned or
					// taken back by later resets.
					this.takenCurrency.Clear();
					this.takenGoldCurrency.Clear();
				}
				break;
		}
	}
	#endregion
	#region Recreate_Level
	private IEnumerator FillGoldAfterDelay() {
		Events.instance.Raise(new EVTRequestCurrencyType());
		Events.instance.Raise(new EVTDisplayScore(this.carrotsTaken));
		yield return new WaitForSeconds(0.2f);
		Events.instance.Raise(new EVTShowGold(this.scoreGold));
		this.StopAllCoroutines();
		yield break;
	}
	/// <summary>
	/// Returns the character to lastCheckpoint. It stops every coroutine of this component and
	/// respawns the collected items ahead of that point, then restarts the start-up handshake.
	/// </summary>
	private void Reset() {
		Events.instance.Raise(new EVTRestart());
		this.StopAllCoroutines();
		#region BoolReset
		crFlyToPoint = false;
		crWatchForSlide = false;
		crSetAnimatorValues = false;
		crCheckSpeed = false;
		crCheckForDecceleration = false;
		crAddForceDown = false;
		isOnGround = false;
		isOnRail = false;
		jumpAllowed = false;
		isPlayerInInitposition = true;
		starting = true;
		jumpPressed = false;
		accPressed = false;
		finishing = false;
		rotating = false;
		diying = false;
		applyingBottle = false;
		applyingMagnet = false;
		#endregion
		#region StatDataReset
		timeInAir = 0;
		distanceVector3Down = 0f;
		distanceTransformDown = 0f;
		angleVector3Down = 0f;
		angleTransformDown = 0f;
		speed = 0f;
		flyingUP = false;
		#endregion
		#region RelativeData
		// applyingPortal is deliberately not cleared with the other flags. It is read below to
		// tell a portal jump from a death.
		isGrounded = true;
		holdingTime = 0;
		jumping = false;
		#endregion
		this._rigidBody.isKinematic = true;
		this._animator.SetTrigger("GoToInitialState");
		this.gameObject.transform.position = this.lastCheckpoint;
		// On a portal jump this raises DieType.CheckPoint, which empties both currency lists
		// before the loops below. Nothing is then respawned or taken back.
		if (applyingPortal) {
			Events.instance.Raise(new EVTDie(DieType.CheckPoint));
		}
		this.gameObject.transform.eulerAngles = Vector3.zero;
		GameObject[] _pauseMenu = GameObject.FindGameObjectsWithTag("PauseMenu");
		GameObject magnet = GameObject.Find("magnet_effect");
		GameObject bottle = GameObject.Find("!!!BottleEffect");
		GameObject portal = GameObject.Find("!!!PortalEffect");
		if (magnet != null) {
			Destroy(magnet);
		}
		if (bottle != null) {
			Events.instance.Raise(new EVTMenu(ActionType.ATBottleEffectEnded));
			Destroy(bottle);
		}
		for (int i = 0; i < _pauseMenu.Length; i++) {
			Destroy(_pauseMenu[i]);
		}
		// Items beyond the new x are respawned and their score is taken back; the rest are kept.
		// Example: respawn at x 50 with carrots at x 30 and 60, so the carrot at 60 reappears,
		// score drops by 2, carrotsTaken by 1, and only 30 stays in the list.
		List<Vector3> tmp = new List<Vector3>();
		for (int i = 0; i < this.takenCurrency.Count; i++) {
			if (this.takenCurrency[i].x > this.gameObject.transform.position.x) {
				this.score -= 2;
				this.carrotsTaken--;
				GameObject go = (GameObject)Instantiate(currencyPrefab);
				go.transform.parent = null;
				go.transform.position = this.takenCurrency[i];
				go.GetComponent<CCurrency>().showAs = CurrencyShowOption.CSOActive;
				go.GetComponent<CCurrency>().SetLook();
			} else {
				tmp.Add(this.takenCurrency[i]);
			}
		}
		this.takenCurrency.Clear();
		// Both branches leave the field holding only the kept positions.
		if (tmp.Count == 0) {
			this.takenCurrency.Clear();
		} else {
			this.takenCurrency = tmp;
		}
		tmp = new List<Vector3>();
		for (int i = 0; i < this.takenGoldCurrency.Count; i++) {
			if (this.takenGoldCurrency[i].x > this.gameObject.transform.position.x) {
				this.scoreGold--;
				this.score -= 20;
				GameObject go = (GameObject)Instantiate(currencyPrefab);
				go.transform.position = this.takenGoldCurrency[i];
				go.transform.parent = null;
				go.GetComponent<CCurrency>().showAs = CurrencyShowOption.CSOGold;
				go.GetComponent<CCurrency>().SetLook();
			} else {
				tmp.Add(this.takenGoldCurrency[i]);
			}
		}
		this.takenGoldCurrency.Clear();
		if (tmp.Count == 0) {
			this.takenGoldCurrency.Clear();
		} else {
			this.takenGoldCurrency = tmp;
		}
		Events.instance.Raise(new EVTDisplayLives(this.lives));
		// After a death this raises InitialShout. After a portal jump it raises DieType.Start, so
		// the player can go on at once.
		if (!applyingPortal) {
			Events.instance.Raise(new EVTDie(DieType.InitialShout));
			applyingPortal = false;
		} else {
			Events.instance.Raise(new EVTDie(DieType.Start));
			applyingPortal = false;
		}
		this.StartCoroutine(WaitForReset());
		Events.instance.Raise(new EVTDisplayScore(carrotsTaken));
		Events.instance.Raise(new EVTExecutionOrder(ExecutionOrderEventType.EOCharacterPlaced));
	}
	/// <summary>
	/// Runs until InitialStart clears isPlayerInInitposition. If that has not happened after 2.5 s,
	/// it removes any portal effect and raises DieType.Start itself.
	/// </summary>
	private IEnumerator WaitForReset() {
		float timePass = 0f;
		while (isPlayerInInitposition) {
			timePass += Time.deltaTime;
			if (timePass > 2.5f) {
				GameObject portal = GameObject.Find("!!!PortalEffect");
				if (portal != null)
					Destroy(portal);
				Events.instance.Raise(new EVTDie(DieType.Start));
				yield break;
			}
			yield return null;
		}
		yield break;
	}
	#endregion
	#region EndGame

	/// <summary>
	/// Waits for the SloapDown or SloapFront state, then for 98% of it, then 0.5 s more. diying
	/// stays true until Reset clears it.
	/// </summary>
	private IEnumerator WaitForDieFinish() {
		if (diying)
			yield break;
		diying = true;
		while (!this._animator.GetCurrentAnimatorStateInfo(0).IsName("SloapDown") &&
			!this._animator.GetCurrentAnimatorStateInfo(0).IsName("SloapFront")) {
			yield return null;
		}
		while (this._animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.98f) {
			yield return null;
		}
		yield return new WaitForSeconds(0.5f);
		// A death with one life left ends the run: it raises ShoutType.Die without Reset and
		// leaves lives at 1. With 3 lives, two deaths reset the level with 2 and then 1 life, and
		// the third ends it.
		if (lives == 1) {
			if (showAds) {
				AdmobAd.Instance().ShowInterstitialAd();
				yield return new WaitForSeconds(1f);
				AdmobAd.Instance().LoadInterstitialAd(true);
			}
			Events.instance.Raise(new EVTShout(ShoutType.Die));
		} else {
			this.lives--;
			this.Reset();
		}
		yield break;
	}
	/// <summary>
	/// Waits in physics steps until the character is grounded, then freezes it, plays Finish and
	/// reports the results.
	/// </summary>
	private IEnumerator WaitForFinish() {
		if (finishing)
			yield break;
		finishing = true;
		while (!this.isOnGround) {
			yield return new WaitForFixedUpdate();
		}
		this._rigidBody.isKinematic = true;
		this._animator.SetTrigger("Finish");
		while (this._animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.98f) {
			yield return null;
		}
		if (showAds) {
			AdmobAd.Instance().ShowInterstitialAd();
			yield return new WaitForSeconds(1f);
			AdmobAd.Instance().LoadInterstitialAd(true);
		}
		bool allcups = false;
		// The +50 bonus is given only if no PushBack or Horizontal death happened since noSlams
		// was last true. Example: score 120 becomes 170.
		if (noSlams) {
			score += 50;
		}
		if (scoreGold == 4) {
			allcups = true;
		}
		Events.instance.Raise(new EVTSend(SendRequestType.SRTCarrotsTakenOnLevel, 0, carrotsTaken, 0f, false, string.Empty));
		Events.instance.Raise(new EVTLevelComplete(this.score, allcups, noSlams, true));
		yield return null;
		finishing = false;
		yield break;
	}
	#endregion
	#region InitialStart
	/// <summary>
	/// Launched from Update. It only proceeds after DieType.Start has cleared starting. Setting
	/// starting again keeps new presses from launching it twice during the transition.
	/// </summary>
	private IEnumerator InitialStart() {
		if (starting) {
			Debug.Log("Shout not complete");
			yield break;
		}
		_animator.ResetTrigger("GoToInitialState");
		yield return new WaitForEndOfFrame();
		this._animator.SetTrigger("Start");
		starting = true;
		if (this._rigidBody.isKinematic) {
			this._rigidBody.isKinematic = false;
		}
		// The speed and physics loops start only after the animator reaches Move. Speed starts at
		// minSpeed.
		while (!this._animator.GetCurrentAnimatorStateInfo(0).IsName("Move")) {
			yield return new WaitForEndOfFrame();
		}
		speed = this.minSpeed;
		this.StartCoroutine(SetAnimatorValues());
		this.StartCoroutine(CheckSpeed());
		this.StartCoroutine(CheckForDecceleration());
		this.StartCoroutine(AddForceDown());
		this.StartCoroutine(WatchForSlide());
		// Clearing this ends WaitForReset and enables the air pull-down in AddForceDown.
		this.isPlayerInInitposition = false;
		starting = false;
		yield break;
	}
	#endregion
	#region AnimationAndSpeed
	/// <summary>
	/// Copies the physics and state flags into animator parameters once per frame, after rendering.
	/// </summary>
	private IEnumerator SetAnimatorValues() {
		if (crSetAnimatorValues) {
			yield break;
		}
		crSetAnimatorValues = true;
		while (this.enabled) {
			// RoundToInt of a value in 0..2 gives 0 for [0,0.5), 1 for [0.5,1.5) and 2 for
			// [1.5,2], so 1 comes up about half the time.
			int passIndex = Mathf.RoundToInt(UnityEngine.Random.Range(0f, 2f));
			this._animator.SetBool("isJumping", this.jumping);
			this._animator.SetBool("isOnRail", this.isOnRail);
			this._animator.SetFloat("YVelocity", _rigidBody.velocity.y);
			this._animator.SetFloat("WheelDistance", this.distanceVector3Down);
			this._animator.SetInteger("PassIndex", passIndex);
			this._animator.SetBool("isGrounded", this.isOnGround);
			this._animator.SetBool("FlyingUP", this.flyingUP);
			this._animator.SetFloat("TimeInAir", this.timeInAir);
			if (_animator.GetCurrentAnimatorStateInfo(0).IsName("Accelerate")) {
				this._animator.SetBool("Accelerating", true);
			} else {
				this._animator.SetBool("Accelerating", false);
			}
			this._animator.SetBool("isKinematic", _rigidBody.isKinematic);
			yield return new WaitForEndOfFrame();
		}
		crSetAnimatorValues = false;
		yield break;
	}
	/// <summary>
	/// Each physics step, sets the horizontal velocity to speed and keeps the vertical part. A
	/// frozen body is skipped.
	/// </summary>
	private IEnumerator CheckSpeed() {
		if (crCheckSpeed)
			yield break;
		crCheckSpeed = true;
		while (this.enabled) {
			if (!this._rigidBody.isKinematic) {
				this._rigidBody.velocity = new Vector2(speed, this._rigidBody.velocity.y);
			}
			yield return new WaitForFixedUpdate();
		}
		crCheckSpeed = false;
		yield break;
	}
	#endregion
	#region JumpouBONDU
	/// <summary>
	/// The impulse is scaled by jumpImpulseUpFactor only when the body's z angle is strictly
	/// between 0 and 90. The body is also turned by 90 minus the angle under it, which is 0 on flat
	/// ground.
	/// </summary>
	private IEnumerator WaitForJumpFinish() {
		float currentJumpImpulse = jumpImpulse;
		if (this.gameObject.transform.eulerAngles.z > 0) {
			if (this.gameObject.transform.eulerAngles.z < 90) {
				currentJumpImpulse *= jumpImpulseUpFactor;
			}
		}
		Events.instance.Raise(new EVTShout(ShoutType.STRandom));
		this.StartCoroutine(Rotate(90.0f - this.angleVector3Down));
		this._rigidBody.velocity = new Vector2(this._rigidBody.velocity.x, currentJumpImpulse);
		// Nothing follows this wait. jumping is cleared by FixedUpdate on landing, not here.
		while (this._rigidBody.velocity.y != 0) {
			yield return new WaitForFixedUpdate();
		}
		yield break;
	}
	/// <summary>
	/// Adds downward speed each physics step while airborne, dynamic and out of the start pose. At
	/// 50 steps per second, 0.75 adds 37.5 units/s of falling speed per second.
	/// </summary>
	private IEnumerator AddForceDown() {
		if (crAddForceDown)
			yield break;
		crAddForceDown = true;
		while (this.enabled) {
			if (!isOnGround && !this.isPlayerInInitposition && !this._rigidBody.isKinematic) {
				this._rigidBody.velocity = new Vector2(this._rigidBody.velocity.x, this._rigidBody.velocity.y - this.downForceValue);
			}
			yield return new WaitForFixedUpdate();
		}
		crAddForceDown = false;
		yield break;
	}
	#endregion
	#region Scan_Terrain
	private void FixedUpdate() {
		// The first ray points straight down in world space and the second along the body's own
		// down. Together they cover a character tilted on a slope.
		RaycastHit2D[] hits = Physics2D.RaycastAll(this.gameObject.transform.position, Vector3.down, 2.0f);
		if (hits != null) {
			if (hits.Length != 0) {
				for (int i = 0; i < hits.Length; i++) {
					// A rail hit sets isOnRail and ends the scan. For other hits, each later hit
					// in the array overwrites the distance: 999 for untagged colliders, a
					// measurement for ground.
					if (hits[i].collider.gameObject.CompareTag("RailsCollider")) {
						this.distanceVector3Down = Vector3.Distance(this.gameObject.transform.position, hits[i].point);
						this.angleVector3Down = Mathf.Round(Vector3.Angle(Vector3.right, hits[i].normal));
						isOnRail = true;
						break;
					} else {
						if (hits[i].collider.gameObject.CompareTag("GroundCollider")) {
							this.distanceVector3Down = Vector3.Distance(this.gameObject.transform.position, hits[i].point);
							this.angleVector3Down = Mathf.Round(Vector3.Angle(Vector3.right, hits[i].normal));
						} else {
							this.distanceVector3Down = 999f;
						}
					}
				}
			} else {
				this.distanceVector3Down = 999f;
			}
		} else {
			this.distanceVector3Down = 999f;
		}
		hits = Physics2D.RaycastAll(this.gameObject.transform.position, -this.gameObject.transform.up, 2.0f);
		if (!hits.Equals(null)) {
			if (hits.Length != 0) {
				for (int i = 0; i < hits.Length; i++) {
					if (hits[i].collider.gameObject.CompareTag("RailsCollider")) {
						this.distanceTransformDown = Vector3.Distance(this.gameObject.transform.position, hits[i].point);
						this.angleTransformDown = Mathf.Round(Vector3.Angle(this.gameObject.transform.right, hits[i].normal));
						isOnRail = true;
						break;
					} else {
						if (hits[i].collider.gameObject.CompareTag("GroundCollider")) {
							this.distanceTransformDown = Vector3.Distance(this.gameObject.transform.position, hits[i].point);
							this.angleTransformDown = Mathf.Round(Vector3.Angle(this.gameObject.transform.right, hits[i].normal));
						} else {
							this.distanceTransformDown = 999f;
						}
					}
				}
			} else {
				this.distanceTransformDown = 999f;
			}
		} else {
			this.distanceTransformDown = 999f;
		}
		// Grounded if either ray is closer than groundedDistance. Rail contact is dropped as soon
		// as neither ray is that close.
		if (distanceVector3Down < groundedDistance || distanceTransformDown < groundedDistance) {
			isOnGround = true;
			jumping = false;
		} else {
			isOnGround = false;
			isOnRail = false;
		}
		#region AngleDetectionToNormal
		// When touching down and idle, the body turns by angleTransformDown - 90 to lie on the
		// surface. Example: 100 gives a 10° turn. Both branches do the same.
		if ((isOnGround || isOnRail) && !rotating && !jumping && distanceVector3Down < 0.1f) {
			if (angleVector3Down.Equals(90.0f)) {
				if (angleTransformDown != 90) {
					StartCoroutine(Rotate(angleTransformDown - 90.0f));
				}
			} else {
				if (!angleTransformDown.Equals(90.0f)) {
					StartCoroutine(Rotate(angleTransformDown - 90.0f));
				}
			}
		} else {
			if (timeInAir >= 0.2f)
				this.gameObject.transform.eulerAngles = Vector3.zero;
		}
		#endregion
		#region isJumpAllowed
		// A jump is allowed on the ground. In the air it is allowed only while falling and within
		// distanceFromGroundForJump along either ray.
		if (isOnGround) {
			jumpAllowed = true;
		} else {
			if (jumping) {
				if (this._rigidBody.velocity.y < 0) {
					if (this.distanceVector3Down < distanceFromGroundForJump || this.distanceTransformDown < distanceFromGroundForJump) {
						jumpAllowed = true;
					} else {
						jumpAllowed = false;
					}
				} else {
					jumpAllowed = false;
				}
			} else {
				if (!isOnGround) {
					if (this.distanceVector3Down < distanceFromGroundForJump || this.distanceTransformDown < distanceFromGroundForJump) {
						if (this._rigidBody.velocity.y < 0) {
							jumpAllowed = true;
						} else {
							jumpAllowed = false;
						}
					} else {
						jumpAllowed = false;
					}
				} else {
					jumpAllowed = false;
				}
			}
		}
		#endregion
		#region TimeInAirCalculation
		if (!isOnGround) {
			timeInAir += Time.fixedDeltaTime;
		} else {
			this.timeInAir = 0;
		}
		#endregion
	}
	private void LateUpdate() {
	}
	#endregion
	#region Rotations
	/// <summary>
	/// Turns around wheelPivot in 15 equal steps, one per physics step. Example: 30° is 2° per
	/// step. It stops when the rounded total equals |angle|, so an angle of 0 ends at once.
	/// Requests made during a rotation are dropped.
	/// </summary>
	private IEnumerator Rotate(float angle = 0.0f) {
		if (rotating) {
			yield break;
		}
		rotating = true;
		float angleDelta = angle / 15.0f;
		float totalRotation = 0.0f;
		while (Mathf.Round(totalRotation) != Mathf.Abs(angle)) {
			this.gameObject.transform.RotateAround(this.wheelPivot.position, Vector3.forward, angleDelta);
			totalRotation += Mathf.Abs(angleDelta);
			yield return new WaitForFixedUpdate();
		}
		rotating = false;
		yield break;
	}
	#endregion
	#region InputUpdate
	/// <summary>
	/// Reads touches against the on-screen button colliders and turns them into one-frame jump and
	/// accelerate presses. These are acted on below and cleared at the end.
	/// </summary>
	private void Update() {
		if (pauseState)
			return;
		if (Input.touchCount > 0) {
			for (int i = 0; i < Input.touchCount; i++) {
				Collider2D[] hits = Physics2D.OverlapPointAll((Vector2)Camera.main.ScreenToWorldPoint(Input.touches[i].position));
				for (int h = 0; h < hits.Length; h++) {
					if (hits[h].gameObject.Equals(jumpButton)) {
						// Moved counts as well as Began, so sliding a finger onto the button also
						// jumps.
						if (Input.touches[i].phase.Equals(TouchPhase.Began) || Input.touches[i].phase.Equals(TouchPhase.Moved)) {
							jumpPressed = true;
							continue;
						}
					}
				}
				for (int h = 0; h < hits.Length; h++) {
					if (hits[h].gameObject.Equals(accButton)) {
						// A new touch presses at once. Holding presses again each time holdingTime
						// reaches accelerationRepeatInterval; with 0.3 at 60 fps, that is about
						// every 18 frames.
						if (Input.touches[i].phase.Equals(TouchPhase.Began)) {
							accPressed = true;
							holdingTime = 0;
						} else if ((Input.touches[i].phase.Equals(TouchPhase.Moved) || Input.touches[i].phase.Equals(TouchPhase.Stationary))) {
							if (holdingTime >= accelerationRepeatInterval) {
								accPressed = true;
								holdingTime = 0;
								continue;
							}
						}
						if ((Input.touches[i].phase.Equals(TouchPhase.Moved) || Input.touches[i].phase.Equals(TouchPhase.Stationary))) {
							if (holdingTime < accelerationRepeatInterval) {
								accPressed = false;
								holdingTime += Time.deltaTime;
							} else {
								continue;
							}
						}
					}
				}
			}
		}
		#region Management
		if (jumpPressed) {
			// A press in the start pose launches InitialStart. A jump press returns straight away,
			// so the accelerate handling and the clearing below are skipped for that frame.
			if (isPlayerInInitposition && !starting) {
				this.StartCoroutine(InitialStart());
				return;
			} else if (jumpAllowed && !starting && !_rigidBody.isKinematic) {
				jumping = true;
				jumpAllowed = false;
				this.StartCoroutine(WaitForJumpFinish());
			}
		}
		if (accPressed) {
			if (isPlayerInInitposition && !starting) {
				this.StartCoroutine(InitialStart());
			} else if (isGrounded && !jumping && !starting && !isOnRail && !_rigidBody.isKinematic) {
				if (speed < maxSpeed * speedToAnimateAcceleration) {
					this._animator.SetTrigger("Accelerate");
					this.skippedAccelerations = 0;
				} else {
					if (this.skippedAccelerations >= accelerationsToSkip) {
						this._animator.SetTrigger("Accelerate");
						this.skippedAccelerations = 0;
					} else {
						skippedAccelerations++;
					}
				}
				// The increment is clamped to the speed range. Example: min 1, max 8, step 1, and
				// 7.5 becomes 8.5, then 8.
				speed += accelerationIncrement;
				if (speed < minSpeed) {
					speed = minSpeed;
				} else {
					if (speed > maxSpeed) {
						speed = maxSpeed;
					}
				}
			}
		}
		#endregion
		jumpPressed = false;
		accPressed = false;
	}
	#endregion
	#region FlyingEngine
	/// <summary>
	/// Moves the frozen body to the point at (remaining/total + 1) * maxSpeed * 1.5, which eases
	/// from twice to once the base rate. Example: maxSpeed 4 at half the way gives 9 units/s. It
	/// then rises to the point +2 in x and +5 in y at the last speed before turning dynamic again.
	/// </summary>
	private IEnumerator FlyToPoint(Vector3 pointToReach) {
		if (crFlyToPoint) {
			yield break;
		}
		crFlyToPoint = true;
		this._rigidBody.isKinematic = true;
		this.flyingUP = true;
		float totalDistance = Vector3.Distance(this.gameObject.transform.position, pointToReach);
		float currentSpeed = 0f;
		while (Vector3.Distance(this.gameObject.transform.position, pointToReach) > 0.5f) {
			currentSpeed = ((Vector3.Distance(this.gameObject.transform.position, pointToReach) / totalDistance) + 1.0f);
			currentSpeed *= this.maxSpeed;
			this.gameObject.transform.position = Vector3.MoveTowards(transform.position, pointToReach, Time.deltaTime * currentSpeed * 1.5f);
			yield return null;
		}
		Vector3 newPointToReach = pointToReach;
		newPointToReach.x += 2f;
		newPointToReach.y += 5f;
		while (Vector3.Distance(this.gameObject.transform.position, newPointToReach) > 0.5f) {
			this.gameObject.transform.position = Vector3.MoveTowards(transform.position, newPointToReach, Time.deltaTime * currentSpeed * 1.5f);
			yield return null;
		}
		this._rigidBody.isKinematic = false;
		flyingUP = false;
		crFlyToPoint = false;
		yield break;
	}
	/// <summary>
	/// A fly request made while a flight is in progress is ignored by FlyToPoint's guard.
	/// </summary>
	private void Fly(EVTFlyUP e) {
		this.StartCoroutine(FlyToPoint(e.exitPosition));
	}
	/// <summary>
	/// Lowers speed by decelerationValue each physics step while coasting on the ground, off rails.
	/// It can end up to one step below minSpeed: with min 1 and value 0.1, 1.05 becomes 0.95 and
	/// then stays. Otherwise it checks again every decelerationCheckTime seconds.
	/// </summary>
	private IEnumerator CheckForDecceleration() {
		if (crCheckForDecceleration) {
			yield break;
		}
		crCheckForDecceleration = true;
		while (this.enabled) {
			if (!this.accPressed && !this.jumping && !this.isOnRail) {
				if (speed >= this.minSpeed) {
					speed -= this.decelerationValue;
				}
				yield return new WaitForFixedUpdate();
			} else {
				yield return new WaitForSeconds(this.decelerationCheckTime);
			}
		}
		crCheckForDecceleration = false;
		yield break;
	}
	#endregion
}
#endregion
