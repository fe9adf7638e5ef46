/*
 * Asks the shared Facebook service to authenticate when the component starts, or from the
 * inspector context menu, and logs the success flag and message it returns.
 */
using UnityEngine;
using Arena.Services;

//For facebook Interaction Testing
public class FacebookTest : MonoBehaviour
{
	
	void Start ()
	{
		Login ();
	}
	
	[ContextMenu("Test")]
	void Login()
	{
		FacebookService facebook = PaladinArena.Instance.Services.GetService(Service.Facebook) as FacebookService;
		
		if( facebook == null )
		{
			Debug.Log("No Facebook Service");
			return;
		}
		
		facebook.Authenticate( TestCallback );
	}
	
	public void TestCallback( bool succes, string errorMessage )
	{
		Debug.Log("DidSucceed: "+succes+", Error: "+errorMessage );
	}
}
