/*
 * Declares the menu screens: initial, level packs, levels, shop and none.
 */
using UnityEngine;

public enum MenuState
{
	MSInitial, MSLevelPacks, MSLevels, MSShop, MSNone
}
