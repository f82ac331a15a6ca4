/*
 * Declares three shout kinds: STRandom, STNone and Die.
 */
using UnityEngine;

public enum ShoutType
{
	STRandom, STNone, Die
}
