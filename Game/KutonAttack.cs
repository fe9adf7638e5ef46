/*
 * The three attack patterns Kuton can use; RapidShots is the default.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public enum KutonAttack
{
    RapidShots,
    AimedShots,
    Charge
}
