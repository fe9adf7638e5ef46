/*
 * Shows leaderboard entries through a fixed set of row objects, scrolling the window as the
 * highlighted entry moves. Assigning Data hides every row and the loading object. It then places
 * the window so the entry at m_CurrentUserIdx is visible, fills the rows and selects that entry's
 * row. MoveUp and MoveDown step currentIdx and redraw through UpdateBoard. currentOffset is the
 * data index shown in the first row, so the selected row is currentIdx - currentOffset.
 * CurrentUserIdx only stores its value, so it takes effect only if set before Data.
 */
using PlayerIOClient;
using UnityEngine;

public class LeaderboardPanel : MonoBehaviour
{
    public GameObject LoadingObject;
	public GameObject labelWait;
	public UIScrollBar m_ScrollBar;
	private int m_CurrentUserIdx = 0;
 

    private LeaderboardInfo[] data;
    private UIPanel panel;
    public GameObject[] m_AllScoreEntries;
	
	private int currentIdx = 0;
	private int currentOffset = 0;
	
	public int CurrentUserIdx{
		set{
			m_CurrentUserIdx = value;
		}
	}

    public LeaderboardInfo[] Data
    {
        get { return data; }
        set
        {
			// Rows left over from an earlier, longer list are hidden first; only rows that get
			// data are turned back on.
			foreach(GameObject obj in m_AllScoreEntries){
				obj.SetActive(false);
			}
			
            Debug.Log("Source data set into panel");
            data = value;

            // This runs even for null, so callers that want the loading object shown must
            // re-enable it after assigning.
            LoadingObject.SetActive(false);
	
			if(data != null && data.Length > 0){

				currentOffset = 0;
				currentIdx = m_CurrentUserIdx;
				// With 10 rows and user index 13 the offset becomes 4, so the user is on the bottom
				// row; an index of 9 keeps offset 0.
				if(currentIdx >= m_AllScoreEntries.Length){
					currentOffset = currentIdx - (m_AllScoreEntries.Length - 1);
				}

				// When every entry fits, the bar fills the track and row i shows entry i.
				if(data.Length <= m_AllScoreEntries.Length){
					m_ScrollBar.barSize = 1f;
					for(int i=0; i < data.Length; i++){
						m_AllScoreEntries[i].SetActive(true);
						LeaderboardEntryManager entry = m_AllScoreEntries[i].GetComponent<LeaderboardEntryManager>();
						if(entry){
							entry.Rank.text = data[i].ranking.ToString();
							entry.UserName.text = data[i].name;
							entry.Score.text = data[i].score.ToString();
						}
					}
					for(int j = data.Length; j < m_AllScoreEntries.Length; j++){
						m_AllScoreEntries[j].SetActive(false);
					}
				}else{
					// The bar size works out to rows / entries. With 25 entries and 10 rows, the
					// size is 1 - 15/25 = 0.4, and an offset of 4 gives a scroll value of 4/15 ≈
					// 0.27.
					m_ScrollBar.barSize = 1f - (float)(data.Length - m_AllScoreEntries.Length)/data.Length;
					m_ScrollBar.scrollValue = (float)currentOffset/(data.Length - m_AllScoreEntries.Length);
					for(int i=0; i < m_AllScoreEntries.Length; i++){
						m_AllScoreEntries[i].SetActive(true);
						LeaderboardEntryManager entry = m_AllScoreEntries[i].GetComponent<LeaderboardEntryManager>();
						if(entry){
							// Row i shows entry i + currentOffset.
							entry.Rank.text = data[i + currentOffset].ranking.ToString();
							entry.UserName.text = data[i + currentOffset].name;
							entry.Score.text = data[i + currentOffset].score.ToString();
						}
					}
				}
				
				UICamera.selectedObject = m_AllScoreEntries[currentIdx - currentOffset];
			}
        }
    }
	public void MoveUp(){
		// Stops at the first entry; MoveDown stops at the last.
		if(currentIdx>0){
			currentIdx--;			
			UpdateBoard(false);
		}
	}
	public void MoveDown(){
		if(data != null && currentIdx < (data.Length -1)){
			currentIdx++;			
			UpdateBoard(true);
		}
	}
	
	private void UpdateBoard(bool GoingDown){
		if(data != null && data.Length > 0){
			// Moving down past the row count pins the selection to the bottom row. Moving up above
			// the window makes the selection the top row, so with offset 4 and index 3 the offset
			// becomes 3.
			if(GoingDown && currentIdx >= m_AllScoreEntries.Length){
				currentOffset = currentIdx - (m_AllScoreEntries.Length - 1);
			}else if (!GoingDown && currentIdx < currentOffset){
				currentOffset = currentIdx;
			}
							
			if(data.Length <= m_AllScoreEntries.Length){
				m_ScrollBar.barSize = 1f;
				for(int i=0; i < data.Length; i++){
					m_AllScoreEntries[i].SetActive(true);
					LeaderboardEntryManager entry = m_AllScoreEntries[i].GetComponent<LeaderboardEntryManager>();
					if(entry){
						entry.Rank.text = data[i].ranking.ToString();
						entry.UserName.text = data[i].name;
						entry.Score.text = data[i].score.ToString();
					}
				}
				for(int j = data.Length; j < m_AllScoreEntries.Length; j++){
					m_AllScoreEntries[j].SetActive(false);
				}
			}else{
				m_ScrollBar.barSize = 1f - (float)(data.Length - m_AllScoreEntries.Length)/data.Length;
				m_ScrollBar.scrollValue = (float)currentOffset/(data.Length - m_AllScoreEntries.Length);
				for(int i=0; i < m_AllScoreEntries.Length; i++){
					m_AllScoreEntries[i].SetActive(true);
					LeaderboardEntryManager entry = m_AllScoreEntries[i].GetComponent<LeaderboardEntryManager>();
					if(entry){
						entry.Rank.text = data[i + currentOffset].ranking.ToString();
						entry.UserName.text = data[i + currentOffset].name;
						entry.Score.text = data[i + currentOffset].score.ToString();
					}
				}
			}
				
			UICamera.selectedObject = m_AllScoreEntries[currentIdx - currentOffset];
		}
	}

    // Use this for initialization
    void Start()
    {
        panel = GetComponent<UIPanel>();
        labelWait.SetActive(false);
        foreach (GameObject go in m_AllScoreEntries)
            go.SetActive(false);
        currentIdx = 0;
		m_CurrentUserIdx = 0;
        LoadingObject.SetActive(true);
        labelWait.SetActive(false);
    }
	
	public void ResetData()
	{
		m_CurrentUserIdx = 0;
		// Data is cleared before the indicators are set because its setter hides LoadingObject.
		Data = null;
        labelWait.SetActive(false);
        LoadingObject.SetActive(true);
	}
	
	public void ShowWaitMessage()
	{
		m_CurrentUserIdx = 0;
		// Same reset as ResetData, but it shows the wait label instead of the loading object.
		Data = null;
        LoadingObject.SetActive(false);
        labelWait.SetActive(true);
	}
	
}
