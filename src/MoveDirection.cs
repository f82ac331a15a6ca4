/*
 * Declares four directions; SCShopController.Shift acts only on MDLeft and MDRight.
 */
using UnityEngine;

public enum MoveDirection
{
	MDUp, MDDown, MDRight, MDLeft
}
