/*
 * Declares the shop tabs; SSNone is the default and only SSCarrots allows swipes.
 */
using UnityEngine;

public enum ShopState
{
	SSNone, SSCharacters, SSPowerups, SSCarrots
}
