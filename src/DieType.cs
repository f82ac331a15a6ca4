/*
 * Declares seven DieType values, PushBack through Die, in a fixed order.
 */
using UnityEngine;

public enum DieType
{
	PushBack,
	Horizontal,
	CheckPoint,
	Finish,
	Start,
	InitialShout,
	Die
}
