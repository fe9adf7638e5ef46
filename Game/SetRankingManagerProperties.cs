using UnityEngine;

/// <summary>
/// Just a component that assigns the corrects values on the scripts 
/// when the component is started.
/// </summary>
public class SetRankingManagerProperties : MonoBehaviour
{
    public LeaderboardPanel panel;
    public UILabelTranslation m_TitleTranslation, m_ShortCutTranslation;
    public UILabel titleLabelJP, titleLabelEU_US;
    private SteamRankingManager manager;
    void Start()
    {
        // Searches a supporting SteamRankingManager component on the scene
        manager = FindObjectOfType<SteamRankingManager>();
        // Throws if no SteamRankingManager is in the scene; the fields must be set before Init,
        // which uses them.
        manager.panel = panel;
        manager.m_TitleTranslation = m_TitleTranslation;        
        manager.m_ShortCutTranslation = m_ShortCutTranslation;
        // Only the EU/US title label is handed over; titleLabelJP is not used here.
        manager.TitleLabel = titleLabelEU_US;
        // calls init
        manager.Init();
    }
}
