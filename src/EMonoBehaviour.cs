/*
 * Extension methods on GameObject that add a component of type T: one adds it only when none
 * exists, the other destroys any existing one immediately and adds a fresh one.
 */
using UnityEngine;

public static class EMonoBehaviour {
	public static T AddComponentIfDontHaveItAlredy<T>(this GameObject gameObject) where T: Component
	{
		if(gameObject.GetComponent<T>() == null) 
		{ return gameObject.AddComponent<T>(); }
		// Returns null when the component is already present, so the result cannot be used to
		// reach the existing component.
		return null;
	}
	
	public static T ReplaceComponentIfHaveOne<T>(this GameObject gameObject) where T: Component
	{
		if(gameObject.GetComponent<T>()!= null)
		{
			Object.DestroyImmediate(gameObject.GetComponent<T>());
			return gameObject.AddComponent<T>();
		}
		return gameObject.AddComponent<T>();
	}
}
