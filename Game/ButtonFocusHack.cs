/*
 * Keeps NGUI keyboard and controller focus on a valid button. Every frame, an empty selection, or
 * a selection outside m_AllButtons, is replaced by m_DefaultButton.
 */
using UnityEngine;

public class ButtonFocusHack : MonoBehaviour {

    public GameObject m_DefaultButton;
    public GameObject[] m_AllButtons;

    void Start () {
    }
	
	void Update () {
        if(UICamera.selectedObject == null)
        {
            Debug.Log("No Button selected");
            UICamera.selectedObject = m_DefaultButton;
        }

        // An unassigned or empty list skips the membership check, so any non-null selection is
        // then kept.
        if (m_AllButtons != null && m_AllButtons.Length > 0)
        {
            bool bButtonActive = false;
            foreach (GameObject go in m_AllButtons)
            {
                if (UICamera.selectedObject == go)
                {
                    bButtonActive = true;
                }
            }
            if (!bButtonActive)
            {
                Debug.Log("Button selected is not active");
                UICamera.selectedObject = m_DefaultButton;
            }
        }
	}
}
