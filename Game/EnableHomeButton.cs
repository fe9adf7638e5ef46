/*
 * Holds an inspector-set flag, true by default; Start does nothing.
 */
using UnityEngine;
using PlayerIOClient;

public class EnableHomeButton : MonoBehaviour
{
    public bool enableHomeButton = true;
    
    void Start()
    {
    }
}
