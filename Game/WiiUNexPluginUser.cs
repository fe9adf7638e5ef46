/*
 * Empty MonoBehaviour component that declares no fields or methods.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class WiiUNexPluginUser : MonoBehaviour
{
}
