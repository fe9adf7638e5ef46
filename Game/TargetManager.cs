/*
 * Handler signature for target events, which receives only the event arguments.
 */
using System;
using UnityEngine;

public delegate void TargetEvent(EventArgs args);
