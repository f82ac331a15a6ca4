/*
 * Drives one entry of a level list. When a level item event names its level, it shows the score,
 * paints the all-cups marker and heart, and locks or unlocks the entry. Locking hides the objects
 * in toDisable and shows the lock sprite.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class CLelelItem : MonoBehaviour 
{
	public string levelName = string.Empty;	
	
	[SerializeField]
	public SCSpriteNumbers levelNumber;
	
	[SerializeField]
	public SCSpriteNumbers scoreNumber;	
	
	[SerializeField]
	public SpriteRenderer heart;
	
	[SerializeField]
	public CCurrency allCups;
	
	[SerializeField]
	public CCurrency highScore;
	
	[SerializeField]
	public SpriteRenderer locked;	
	
	public bool isLocked = false;
	
	[SerializeField]
	public GameObject []toDisable;
	
	private Collider2D _collider;	
	
	private bool loading;
	
	
	private void OnEnable()
	{
		Events.instance.AddListener<EVTLevelItem>(ProceedLevelComplete);			
	}
	
	private void OnDisable()
	{
		Events.instance.RemoveListener<EVTLevelItem>(ProceedLevelComplete);		
	}
	
	private void ProceedAction(EVTTouch e)
	{
	}
	
	
	private void Lock()
	{
		foreach (var item in toDisable) 
		{
			item.SetActive(false);
		}
		isLocked = true;
		locked.enabled = true;
	}
	
	
	private void UnLock()
	{
		foreach (var item in toDisable) 
		{
			item.SetActive(true);
		}		
		isLocked = false;
		locked.enabled = false;	
	}
	
	private void Start()
	{
		_collider = gameObject.GetComponent<Collider2D>();
		
		// The part of the name after its first three characters is shown as the level number, so a
		// name like 01_05 shows 05.
		levelNumber.text = levelName.Substring(3);
	}
	
	
	private void ProceedLevelComplete(EVTLevelItem e)
	{
		if(e.levelName.Equals(levelName))
		{
			scoreNumber.text = e.score.ToString();
			
			if(e.allCups == false)
			{
				allCups.showAs = CurrencyShowOption.CSOInactive;
				allCups.SetLook();					
			}
			else
			{
				allCups.showAs = CurrencyShowOption.CSOGold;
				allCups.SetLook();						
			}
			
			if(e.noSlams == false)
			{
				heart.color = Color.gray;	
			}
			else
			{
				heart.color = Color.white;		
			}
			
			// Only a zero score resets the high-score marker; a nonzero score leaves it as it was.
			if(e.score == 0)
			{
				highScore.showAs = CurrencyShowOption.CSOInactive;	
				highScore.SetLook();				
			}			
		
			
			if(e.completed == false)
			{
				// An uncompleted level stays open only when its number part is 01, so the first
				// level of a group opens before any completion.
				if(levelName.Substring(3).Equals("01"))
				{
					UnLock();					
				}
				else
				{
					Lock();									
				}
			}
			else
			if(e.completed == true)
			{
				UnLock();				
			}			
		}
	}

	
	private IEnumerator Load()
	{
		// The loading flag keeps a second call from starting another load.
		if(loading) yield break;
		loading = true;
		
		if(levelName.Equals(string.Empty))
		{
			// With no name set, the next level comes from the current scene name: 02_07 becomes
			// 02_08, and at suffix 24 or above the name stays empty.
			string [] test = Application.loadedLevelName.Split('_');
			
			int prefix = int.Parse(test[0]);
			int suffix = int.Parse(test[1]);
			
			if(suffix < 24)
			{
				++suffix;
				
				levelName = prefix.ToString("00") + "_" + suffix.ToString("00");		
			}
		}
		
		Application.LoadLevel(levelName);		
		
		while(Application.isLoadingLevel)
		{
			yield return null;
			Debug.Log("loading...");
		}		
		yield return new WaitForSeconds(0.5f);

		yield break;
				
	}
}
