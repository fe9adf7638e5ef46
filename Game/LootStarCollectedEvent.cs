/*
 * Callback signature that receives the LootStar that was collected.
 */
using UnityEngine;

public delegate void LootStarCollectedEvent(LootStar star);
