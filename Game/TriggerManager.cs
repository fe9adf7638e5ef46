/*
 * Two handler signatures: one receives the firing GameTrigger plus arguments, the other only
 * arguments.
 */
using System;
using UnityEngine;

public delegate void TriggerEvent(GameTrigger trigger, EventArgs args);
public delegate void WaveTriggerEvent( EventArgs args );
