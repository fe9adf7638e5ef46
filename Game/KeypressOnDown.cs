/*
 * Forwards NGUI key events on this object to a LeaderboardPanel, turning Down and Up arrow presses
 * into MoveDown and MoveUp calls.
 */
using UnityEngine;

public class KeypressOnDown : MonoBehaviour {

    public LeaderboardPanel m_LeaderboardPanel;

    // Use this for initialization
    void Start () {
        
    }

    void OnKey(KeyCode key)
    {
        // Keys are ignored while this component is disabled or its GameObject is inactive, and any
        // key other than the two arrows does nothing.
        if (enabled && NGUITools.GetActive(gameObject))
        {
            switch (key)
            {
                case KeyCode.DownArrow:
                    if (m_LeaderboardPanel)
                    {
                        m_LeaderboardPanel.MoveDown();
                    }
                    break;
                case KeyCode.UpArrow:
                    if (m_LeaderboardPanel)
                    {
                        m_LeaderboardPanel.MoveUp();
                    }
                    break;
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
	}
}
