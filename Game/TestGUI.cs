/*
 * An on-screen debug panel drawn every frame with immediate-mode GUI. Its buttons log in to
 * Facebook, list friends, upload the typed number as a score under request ID 99, and fetch scores
 * from the same board. Each result arrives through a callback that pushes a line onto messageLog,
 * newest first, and OnGUI draws that list as a column of labels. Layout comes from the public
 * pixel fields, so moving one widget means updating the offsets that stack the others.
 */
using UnityEngine;
using Arena.Leaderboards;
using Arena.Services;

public class TestGUI : MonoBehaviour
{
	private System.Collections.Generic.List<string> messageLog;
	public FacebookService facebook;
	private bool bToggled = false;
	
	public int maxLogSize = 25;
	public int screenMargin = 10;
	public int buttonWidth = 130;
	public int buttonHeight = 30;
	public int buttonMargin = 3;
	public int textFieldHeight = 10;
	public int messageLogStart = 300;
	public int messageLogMargin = 2;
	public int messageLogHeight = 20;
	public int toggleHeight = 30;
	public int toggleLength = 100;
	private string text = string.Empty;
	
	void Start ()
	{
		messageLog = new System.Collections.Generic.List<string>();
		// The as cast leaves facebook null when no Facebook service is registered, and then the
		// two Facebook buttons are not drawn.
		facebook = PaladinArena.Instance.Services.GetService( Service.Facebook ) as FacebookService;
		
		AddToMessageLog( "Top Message" );
	}
	
	void OnGUI()
	{
		if( facebook != null )
		{
			if( GUI.Button( new Rect( screenMargin, screenMargin, buttonWidth, buttonHeight), "Login Facebook" ) )
			{
				facebook.Authenticate( FacebookLoginCallback );
			}
			
			if( GUI.Button( new Rect( screenMargin, screenMargin + buttonHeight + buttonMargin, buttonWidth, buttonHeight), "Get FB Friends" ) )
			{
				facebook.RequestFriendsList( FacebookFriendCallback );
			}
		}
		
		// Placed below the two stacked buttons at y = margin + 2*(height+gap), which is 10 + 2*33
		// = 76 with the defaults.
		text = GUI.TextField( new Rect( screenMargin, screenMargin+((buttonHeight+buttonMargin)*2), Screen.width-(screenMargin*2), textFieldHeight ), text );
		
		// Adds the text field to the same stack: with the defaults, y = 10 + 10 + 60 + 9 = 89,
		// three pixels under the field's bottom at 86.
		if( GUI.Button( new Rect( screenMargin, screenMargin+textFieldHeight+(buttonHeight*2)+(buttonMargin*3),
			Screen.width-(screenMargin*2), buttonHeight ), "Upload IO Score" ) )
		{
			// int.Parse throws when the field is empty or not a whole number. The 99 is the
			// request ID that SuccesCallback checks for.
			PaladinArena.Instance.Leaderboard.SetLeaderboardHighScore( 99,
				LeaderboardType.PaladinArena,
				"StartoftheJourney",
				int.Parse(text),
				SuccesCallback );
		}
		
		// The third column, at x = 10 + 2*(130+3) = 276, sits on the same row as the Login button.
		if( GUI.Button( new Rect( screenMargin+((buttonWidth+buttonMargin)*2), screenMargin,
			buttonWidth, buttonHeight ), "PlayerIO Data" ) )
		{
			// Fetches the board the upload posts to; the FriendRequest toggle picks the friends.
			GetScoreParameters param = new GetScoreParameters();
			param.leaderboardType = LeaderboardType.PaladinArena;
			param.leaderboardId = "StartoftheJourney";
			param.userScope = bToggled ? UserScopeConflicted.Friends : UserScopeConflicted.Global;
			PaladinArena.Instance.Leaderboard.GetScoreData( 99, param, ScoreCallback );
		}
		
		// Anchored to the bottom-right corner by the screen size, so it moves with the resolution.
		bToggled = GUI.Toggle( new Rect( Screen.width-screenMargin-toggleLength,
		                               Screen.height-screenMargin-toggleHeight,
		                               toggleLength, toggleHeight ), bToggled, "FriendRequest" );
	
		// Index 0, the newest message, is drawn at messageLogStart, and each older one is 22
		// pixels lower with the defaults (20 + 2).
		for( int i = 0; i < messageLog.Count; i++ )
		{
			GUI.Label( new Rect(screenMargin,
			                    messageLogStart+((messageLogHeight+messageLogMargin)*i),
			                    Screen.width,
			                    messageLogHeight ),
				messageLog[i]
			          );
		}
	}
	
	//FACEBOOK CALLBACKS---------------------------------------------
	private void FacebookLoginCallback( bool succes, string error )
	{
		AddToMessageLog( "Facebook Login : "+succes+" Messages: "+error );
	}
	
	private void FacebookFriendCallback( bool succes, System.Collections.Generic.List<FacebookUser> friends )
	{
		foreach( FacebookUser user in friends )
		{
			AddToMessageLog( "   " + user.Name + " :id "+user.ID);
		}
		// Added after the names because the log is newest-first, so this heading shows above them.
		AddToMessageLog( "Facebook Friends" );
	}
	
	//GAMECENTER CALLBACKS--------------------------------------------
	private void GameCenterLoginCallback( bool succes, string message )
	{
		AddToMessageLog( "GameCenter Login : "+succes+" Message: "+message );
	}
	//END OF GAMECENTER CALLBACKS-------------------------------------
	
	//SCORE CALLBACKS-------------------------------------------------
	private void ScoreCallback( int requestID, ScoreHolder[] scores, string message )
	{
		if( scores == null )
		{
			return;
		}
		if( scores.Length > 0 )
		{
			// Going from the last score down leaves index 0 just under the summary line. The
			// summary is inserted last, so it shows on top.
			for( int i = scores.Length-1; i >=0; i-- )
			{
				AddToMessageLog( "   " + i + ": " + scores[i].UserName + " :score " + scores[i].Score.NumaricScore );
			}
			AddToMessageLog( message + " Scores : " + scores[0].Score.LeaderboardID );
		}
	}
	
	private void SuccesCallback( int requestid, bool succes, string message )
	{
		// Only answers tagged 99, the ID the upload button sends, are logged.
		if( requestid == 99 )
		{
			AddToMessageLog( "PaladinArena Score Stoed : "+succes );
		}
	}
	//END OF SCORE CALLBACKS------------------------------------------
	
	// UTILITY FUNCTIONS----------------------------------------------
	private void AddToMessageLog( string message )
	{
		// Insert at 0 keeps the newest first. Once the count passes maxLogSize, the single oldest
		// entry beyond the limit is removed; with 25, the 26th item at index 25 goes.
		messageLog.Insert( 0, message );
		
		if( messageLog.Count > maxLogSize )
		{
			messageLog.RemoveAt( maxLogSize ); 
			messageLog.TrimExcess();
		}
	}
}
