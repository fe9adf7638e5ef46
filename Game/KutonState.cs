/*
 * Kuton behaviour states; Idle is the zero default.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public enum KutonState
{
    Idle,
    Slapping,
    Killing,
    Attacking,
    Invulnerable,
    Vulnerable,
    Hit,
    LostLife
}
