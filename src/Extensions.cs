/*
 * Array extension that returns a new array one item longer with the item appended; for example,
 * [a, b] plus c gives [a, b, c], and a null array gives a one-item array.
 */
using UnityEngine;

public static class Extensions {
	public static T[] AddItem<T>(this T[] original, T itemToAdd)
	{
		T[] newArray = null;
		
		if ( original != null )
		{
			newArray = new T[original.Length + 1];
			for ( int i = 0; i < original.Length; ++i )
			{
				newArray[i] = original[i];
			}
			newArray[newArray.Length-1] = itemToAdd;
		}
		else
		{
			newArray = new T[1];
			newArray[0] = itemToAdd;
		}
		
		return newArray;
	}
}
