/*
 * Serializable behaviour states for Fry, so Unity can store the chosen value.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using System;

[Serializable]
public enum FryState
{
    Enraged,
    AttackingGuard,
    AttackingBoss,
    Following,
    Talking
}
