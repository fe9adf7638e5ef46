/*
 * Parameterless handler signature that is raised when a timeout elapses.
 */
using System.Timers;
using UnityEngine;

public delegate void TimeOutEventHandler();
