/*
 * Builds three parallax strips, each made of five clones of a template sprite laid side by side
 * and parented to this object. LateUpdate pushes every clone back by a share of this object's x
 * movement, so each strip trails behind it. Clones that drift too far left are moved to the right
 * end of their strip. A restart or a character-placed order event destroys the clones and rebuilds
 * them through Start.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CBackground : MonoBehaviour {

	[SerializeField]
	public GameObject object_0;
	[SerializeField]
	public GameObject object_1;
	[SerializeField]
	public GameObject object_2;
	
	/// <summary>
	/// Share of this object's x movement that each strip cancels: 0 moves the strip fully with this
	/// object, and 1 keeps it still in the world.
	/// </summary>
	[SerializeField]
	[Range (0.0f, 1.0f)]
	public float object_0Offset = 0.25f;
	[SerializeField]
	[Range (0.0f, 1.0f)]
	public float object_1Offset = 0.25f;
	[SerializeField]
	[Range (0.0f, 1.0f)]
	public float object_2Offset = 0.25f;
	
	/// <summary>
	/// Change in this object's x since the previous LateUpdate, and the x recorded at that time.
	/// </summary>
	private float playerDeltaX = 0;
	private float playerPreviosX = 0;
	
	/// <summary>
	/// Five clones per strip, with index 0 placed rightmost. Reset and ProceedExecutionOrder index
	/// 0 to 4 directly, so each list must hold five clones.
	/// </summary>
	private List <GameObject> line_0 = null;
	private List <GameObject> line_1 = null;
	private List <GameObject> line_2 = null;
	
	private float object_0Width = 0;
	private float object_1Width = 0;
	private float object_2Width = 0;
	
	/// <summary>
	/// Vertical offsets that place each strip's top edge orthographicSize above this object; for
	/// example, a size of 5 and a sprite height of 4 give an offset of 3.
	/// </summary>
	private float object_0YOffset = 0;
	private float object_1YOffset = 0;
	private float object_2YOffset = 0;
		
	private float cameraViewportWidth = 0;
		
	private bool updating=false;
	
	private void OnEnable()
	{
		Events.instance.AddListener<EVTRestart> (Reset);
		Events.instance.AddListener<EVTExecutionOrder> (ProceedExecutionOrder);
	}
	
	private void OnDisable()
	{
		Events.instance.RemoveListener<EVTRestart> (Reset);
		Events.instance.RemoveListener<EVTExecutionOrder> (ProceedExecutionOrder);
	}
	
	/// <summary>
	/// Removes the five clones of each strip and rebuilds them; Start keeps the emptied lists
	/// because they are no longer null.
	/// </summary>
	private void Reset (EVTRestart e)
	{
		for (int d = 0; d < 5; ++d)
		{
			Destroy (line_0[d]);
			Destroy (line_1[d]);
			Destroy (line_2[d]);
		}
		line_0.Clear();
		line_1.Clear();
		line_2.Clear();
		Start();
	}

	// Use this for initialization
	void Start ()
	{
		// Templates are switched on so the clones come out active, then switched off again below
		// so only the clones are visible.
		object_0.SetActive (true);
		object_1.SetActive (true);
		object_2.SetActive (true);
		
		//Creating instances:
		if (line_0 == null)
		{
			line_0 = new List<GameObject>();
		}
		
		if (line_1 == null)
		{
			line_1 = new List<GameObject>();
		}
		
		if (line_2 == null)
		{
			line_2 = new List<GameObject>();
		}
		
		for (int i = 0; i < 5; ++i)
		{
			GameObject obj_0 = (GameObject)GameObject.Instantiate(object_0);
			GameObject obj_1 = (GameObject)GameObject.Instantiate(object_1);
			GameObject obj_2 = (GameObject)GameObject.Instantiate(object_2);
			
			line_0.Add (obj_0);
			line_1.Add (obj_1);
			line_2.Add (obj_2);
		}
	
		// Width comes from the sprite asset's unscaled bounds, while the height below uses the
		// renderer's world bounds, which include scale.
		object_0Width = object_0.GetComponent<SpriteRenderer>().sprite.bounds.size.x;
		object_1Width = object_1.GetComponent<SpriteRenderer>().sprite.bounds.size.x;
		object_2Width = object_2.GetComponent<SpriteRenderer>().sprite.bounds.size.x;
		
		object_0YOffset = Camera.main.orthographicSize - object_0.GetComponent<SpriteRenderer>().bounds.size.y/2;
		object_1YOffset = Camera.main.orthographicSize - object_1.GetComponent<SpriteRenderer>().bounds.size.y/2;
		object_2YOffset = Camera.main.orthographicSize - object_2.GetComponent<SpriteRenderer>().bounds.size.y/2;
		
		object_0.SetActive (false);
		object_1.SetActive (false);
		object_2.SetActive (false);
		
		// Screen width in pixels divided by 100, so 1280 pixels gives 12.8; this value is the
		// visible width used in the wrap test.
		cameraViewportWidth = Camera.main.pixelWidth/100f;
		
		//Synchronize instances and player position:
		playerPreviosX = gameObject.transform.position.x;
		// i runs from -2 to 2 and z from 0 to 4, and clone z sits at x - width*i*0.9995. With a
		// width of 4, the clones lie at about +8, +4, 0, -4 and -8, each overlapping its neighbour
		// slightly.
		for (int i = -2, z = 0; i <  3; ++i, ++z)
		{
			line_0[z].transform.position = new Vector3 (
				gameObject.transform.position.x - object_0Width*i*0.9995f, 
				gameObject.transform.position.y + object_0YOffset
				, 0);
			
			line_1[z].transform.position = new Vector3 (
				gameObject.transform.position.x - object_1Width*i*0.9995f, 
				gameObject.transform.position.y + object_1YOffset, 
				0);
			
			line_2[z].transform.position = new Vector3 (
				gameObject.transform.position.x - object_2Width*i*0.9995f,
				gameObject.transform.position.y + object_2YOffset,
				0);
				
			// Parenting after positioning keeps the world positions just set; from here on the
			// clones ride along with this object.
			line_0[z].transform.parent = gameObject.transform;
			line_1[z].transform.parent = gameObject.transform;
			line_2[z].transform.parent = gameObject.transform;
		
		}
	}
	
	
	
	void Awake()
	{
	}
	
	void LateUpdate()
	{
		playerDeltaX = gameObject.transform.position.x - playerPreviosX;		
		playerPreviosX = gameObject.transform.position.x;
		
		// Because the clones move with their parent, pushing them left by delta*offset leaves a
		// net world motion of delta*(1-offset); with an offset of 0.25 and a step of 4, they
		// advance 3.
		for (int i = 0; i < 5; ++i)
		{
			line_0[i].transform.Translate (Vector3.left * playerDeltaX* object_0Offset, Space.World);
			line_1[i].transform.Translate (Vector3.left * playerDeltaX* object_1Offset, Space.World);
			line_2[i].transform.Translate (Vector3.left * playerDeltaX* object_2Offset, Space.World);
		}
		
		// A clone whose local x passes -(viewport/2 + 2*width) jumps right by five widths. With a
		// viewport of 12.8 and a width of 4 the limit is -14.4, so a clone at -14.5 moves to about
		// 5.49.
		for (int i = 0; i < 5; ++i)
		{
			if (line_0[i].transform.localPosition.x < (cameraViewportWidth/2+object_0Width*2)*(-1))
			{
				line_0[i].transform.localPosition = new Vector3 (line_0[i].transform.localPosition.x+object_0Width*5*0.9995f,
				                                                 line_0[i].transform.localPosition.y, 0);
			}
			
			if (line_2[i].transform.localPosition.x < (cameraViewportWidth/2+object_2Width*2)*(-1))
			{
				line_2[i].transform.localPosition = new Vector3 (line_2[i].transform.localPosition.x+object_2Width*5*0.9995f,
				                                                 line_2[i].transform.localPosition.y, 0);
			}
			
			if (line_1[i].transform.localPosition.x < (cameraViewportWidth/2+object_1Width*2)*(-1))
			{
				line_1[i].transform.localPosition = new Vector3 (line_1[i].transform.localPosition.x+object_1Width*5*0.9995f,
				                                                 line_1[i].transform.localPosition.y, 0);
			}
		}
	}
	
	private void ProceedExecutionOrder (EVTExecutionOrder e)
	{
		switch (e.type)
		{
		case ExecutionOrderEventType.EOCameraPlaced:
			break;
		// Rebuilds the clones around this object's current position, the same way Reset does,
		// while EOCameraPlaced is ignored.
		case ExecutionOrderEventType.EOCharacterPlaced:
			for (int d = 0; d < 5; ++d)
			{
				Destroy (line_0[d]);
				Destroy (line_1[d]);
				Destroy (line_2[d]);
			}
			line_0.Clear();
			line_1.Clear();
			line_2.Clear();
			Start();
			break;
		}
	}
	
	private IEnumerator UpdatePosition()
	{
		// The updating flag stops a second run of this coroutine from starting while one is
		// active; it is cleared once enabled turns false.
		if (updating == true)	
		{
			yield break;
		}
		updating = true;
		
		while (enabled)
		{
				// Reads the parent's x rather than this object's and rounds the change to
				// hundredths, so 0.126 becomes 0.13.
				playerDeltaX = Mathf.Round ((gameObject.transform.parent.position.x - playerPreviosX )*100)/100;
				playerPreviosX = gameObject.transform.parent.position.x;
				Debug.Log (playerPreviosX);
			
			yield return null;
		}
		
		updating = false;
		yield break;
	}
}
