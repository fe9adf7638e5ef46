using UnityEngine;

/// <summary>
/// This component will be just a dummy.
/// </summary>
public class WiiUInit : MonoBehaviour
{
}
