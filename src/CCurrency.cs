/*
 * A collectible whose look is rebuilt whenever an EVTSetCurrencyType event arrives, with SetLook
 * swapping in a child sprite picked by type and show option. Touching an object tagged
 * MagnetEffect starts a coroutine that pulls it toward the player. Touching the Player raises
 * EVTTakeCurrency and destroys the collectible. Start records the starting position, which the
 * pull returns to if the player gets too far away.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class CCurrency : MonoBehaviour 
{
	[SerializeField]
	public ACCurrencyContainer[] currency;
	/// <summary>
	/// pause stalls the magnet pull, and moving stops a second pull coroutine from starting while
	/// one is running.
	/// </summary>
	private bool pause = false;
	private bool moving;
	
	[HideInInspector]
	public CurrencyType selectedCurrency = CurrencyType.CTNone;
	
	[SerializeField]
	public CurrencyShowOption showAs = CurrencyShowOption.CSONone;
	
	[SerializeField]
	public float scale = 1f;
	
	[HideInInspector]
	public Vector3 initialPosition = Vector3.zero;
	
	private void OnEnable()
	{
		Events.instance.AddListener<EVTSetCurrencyType> (SetType);
	}
	
	private void OnDisable()
	{
		Events.instance.RemoveListener<EVTSetCurrencyType> (SetType);
	}
	
	private void PauseReact (EVTPause e)
	{
		Debug.Log (e.activeState);
		// pause becomes the opposite of activeState, so an inactive state halts the pull.
		pause = !e.activeState;
	}
	
	private void SetType (EVTSetCurrencyType e)
	{
		selectedCurrency = e.type;
		SetLook();
	}
	
	private void Start ()
	{
		initialPosition = gameObject.transform.position;
	}
	
	private void OnTriggerEnter2D (Collider2D other)
	{
		if (other.gameObject.CompareTag("MagnetEffect"))
		{
			StartCoroutine (MoveToPlayer());
		}
		
		if (other.tag.Equals ("Player"))
		{
			// initialPosition is the spot recorded in Start, while the last argument is where the
			// collectible was actually touched; the two differ after a magnet pull.
			Events.instance.Raise(new EVTTakeCurrency(initialPosition, gameObject.GetComponent<CCurrency>().showAs, gameObject.transform.position));
			Destroy (gameObject);
		}
	}
	
	private IEnumerator MoveToPlayer()
	{
		if (moving)
		{
			yield break;
		}
		moving = true;
		GameObject player = GameObject.FindGameObjectWithTag ("Player");
		
		if (player == null)
		{
			moving = false;
			yield break;
		}
		
		Vector3 correctPosition = Vector3.zero;
		
		while (enabled)
		{
			if (pause)
			{
				yield return null;
				continue;
			}
			
			// Beyond 20 units the collectible snaps back to its start and the pull ends, with
			// moving cleared so a later magnet contact can restart it.
			if (Vector3.Distance(gameObject.transform.position, player.transform.position) > 20f)
			{
				gameObject.transform.position = initialPosition;
				moving = false;
				yield break;
			}
			
			correctPosition = player.transform.position;
			// Aims 2 units above the player.
			correctPosition.y += 2f;

			// The step grows with distance: at 8 units and a 0.02 s frame it moves (8+12)*0.02 =
			// 0.4 units. The distance is measured to the player itself, not to the raised target.
			float speed = (Vector3.Distance(gameObject.transform.position, player.transform.position) + 12)* Time.deltaTime;		
			gameObject.transform.position = Vector3.MoveTowards (gameObject.transform.position, correctPosition, speed);
			
			yield return null;
		}
		
		moving = false;
		yield break;
	}
	
	public void SetLook()
	{
		// With CSONone the existing children are left untouched.
		if (showAs != CurrencyShowOption.CSONone)
		{
			if (gameObject.transform.childCount != 0)
			{
				// Destroy takes effect at the end of the frame, so childCount stays fixed during
				// this loop and every old child is reached.
				for (int i = 0; i < gameObject.transform.childCount; ++i)
				{
					Destroy (gameObject.transform.GetChild(i).gameObject);
				}
			}
		
			// Each table entry that matches selectedCurrency adds its own child, so duplicate
			// types stack sprites and no match leaves no visual.
			for (int i = 0; i < currency.Length; ++i)
			{
				if (currency[i].type == selectedCurrency)
				{
					Vector3 scaleSetter= new Vector3 (1f, 1f, 1f);
					
					GameObject looker = null;
					if (looker == null)
					{
						looker = new GameObject ("currency");
					}
					looker.transform.localScale = scaleSetter * scale;
					looker.transform.parent = gameObject.transform;
					
					SpriteRenderer lookerRenderer = looker.GetComponent<SpriteRenderer>();
					if (lookerRenderer == null)
					{
						lookerRenderer = looker.AddComponent<SpriteRenderer>();
					}
					
					// A show option outside these three cases leaves the sprite empty.
					switch (showAs)
					{
					case CurrencyShowOption.CSOGold:
						
						lookerRenderer.sprite = currency[i].goldInstance;
						
						break;
					case CurrencyShowOption.CSOInactive:
						
						lookerRenderer.sprite = currency[i].inactiveInstance;
						
						break;
					case CurrencyShowOption.CSOActive:
						
						lookerRenderer.sprite = currency[i].activeInstance;
						
						break;
					}
					
					looker.transform.localPosition = Vector3.zero;
					// Draws one step above the parent's sprite when there is one; otherwise it
					// falls back to the GUI layer at order 50.
					if (gameObject.transform.parent != null)
					{
						SpriteRenderer parentRenderer = gameObject.transform.parent.gameObject.GetComponent<SpriteRenderer>();
						
						if (parentRenderer != null)
						{
							lookerRenderer.sortingLayerName = parentRenderer.sortingLayerName;
							lookerRenderer.sortingOrder = parentRenderer.sortingOrder + 1;
						}
						else
						{
							lookerRenderer.sortingLayerName = "GUI";
							lookerRenderer.sortingOrder = 50;
						}
					}
					else
					{
						lookerRenderer.sortingLayerName = "GUI";
						lookerRenderer.sortingOrder = 50;	
					}
				}
			}
		}
	}
}
