/*
 * Declares effect kinds, with ETNone first and ETButton last.
 */
using UnityEngine;

public enum EffectType
{
	ETNone,
	ETGetCarrot,
	ETGetPow,

	ETGetStar,
	ETSlam,
	ETSlide,

	ETWin,
	ETCheckPoint,
	ETButton

}
