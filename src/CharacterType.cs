/*
 * Declares the four playable characters plus a CTNone value.
 */
using UnityEngine;

public enum CharacterType
{
	CTNone,
	CTRabbit,
	CTGranny,
	CTDog,
	CTGirl
}
