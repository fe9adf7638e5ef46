using UnityEngine;

/// <summary>
/// Trigger that changes the camera bounds when Momo enters, and optionally only after Cyvitra has
/// entered too.
/// </summary>
public class SwitchBounds : MonoBehaviour {
    public GameObject bounds;

    public bool RequireCyvitra;

    private bool momoHit;
    private bool cyvitraHit;

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.layer == 8) // 8 is the Momo layer
        {
            // The hit flags persist between enter events, so Momo and Cyvitra can arrive at
            // different times.
            momoHit = true;
        }

        if (other.gameObject.layer == 12) // 12 is the Cyvitra layer
        {
            cyvitraHit = true;
        }


        if (momoHit == true) {
            if (RequireCyvitra == true) {
                if (cyvitraHit == true) {
                    MomoCam.Instance.SwitchBounds(bounds);
                    // Both flags are cleared after a switch so the next switch needs fresh
                    // entries.
                    momoHit = false;
                    cyvitraHit = false;
                }
            }
            else {
                MomoCam.Instance.SwitchBounds(bounds);
                momoHit = false;
                cyvitraHit = false;
            }
        }
    }
}
