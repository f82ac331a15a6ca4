/*
 * Copies the inspector sorting layer and order onto this object's MeshRenderer once, in Awake.
 */
using UnityEngine;

public class C3DText : MonoBehaviour
{
	public int SortingOrder;
	public string SortingLayerName = "Default";
	
	void Awake()
	{	
		
		gameObject.GetComponent<MeshRenderer>().sortingLayerName = SortingLayerName;
		gameObject.GetComponent<MeshRenderer>().sortingOrder = SortingOrder;
		
	}
}
