/*
 * Connects to Player.IO through a Facebook OAuth token or as a shared public user, and keeps the
 * resulting client for other code to read. CreateIOService attaches the component and stores the
 * Facebook service, which most methods dereference, so it must come first. Authenticate and
 * PublicConnect start a connection whose outcome reaches the single stored loginCallback through
 * the success or failure handlers. bConnectedAsPublicID records which path produced the client, so
 * isAuthenticated counts only a Facebook-made client. It also builds Facebook ID lists for friend
 * queries and caches the friends so GetFacebookUsers can map an ID back to a user.
 */
using UnityEngine;
using System;
using PlayerIOClient;
using Arena.Services;

namespace Arena.Services
{
	public class PlayerIOService : MonoBehaviour, IService
	{
		public PlayerIOService(){}
		
		/// <summary>
		/// Use this rather than new: Unity components come from AddComponent, and the service is
		/// not usable until InitializeService has stored the Facebook service.
		/// </summary>
		public static PlayerIOService CreateIOService(GameObject gameObject, FacebookService facebookService)
		{
			PlayerIOService service = gameObject.AddComponent<PlayerIOService>();
			service.InitializeService( facebookService );
			return service;
		}
		
		private FacebookService facebookService;
		
		public void InitializeService (FacebookService facebookService)
		{
			this.facebookService = facebookService;
			// UnityInit is handed this component here and again in OnLevelWasLoaded.
			PlayerIO.UnityInit(this);
		}
		
		public bool IsService( Service service )
		{
			if( service == Service.PlayerIO )
			{
				return true;
			}else
			{
				return false;
			}
		}
		
		/// <summary>
		/// Set true by SuccesLoginCallback and false by SuccesFacebookLoginCallback; it tells a
		/// public client from a Facebook one while client is non-null.
		/// </summary>
		private bool bConnectedAsPublicID = false;
		
		private PlayerIOClient.Client client = null;
		
		/// <summary>
		/// Only one pending callback is held, so a second Authenticate or PublicConnect made before
		/// the first answers replaces it.
		/// </summary>
		private Action<bool, string> loginCallback;
		
		/// <summary>
		/// Fails at once if Facebook is not logged in. Otherwise it connects through Facebook
		/// unless a Facebook-made client already exists. A public client does not count, so it is
		/// replaced.
		/// </summary>
		public void Authenticate(Action< bool, string > callback)
		{
			
			loginCallback = callback;
			if( !facebookService.isAuthenticated() )
			{
				callback( false, "Facebook Login Required!" );
				return;
			}
			
			if( !this.isAuthenticated() )
			{
				ConnectFacebook();
			}else
			{
				loginCallback( true, null );
			}
		}
	
		/// <summary>
		/// Makes isConnected and isAuthenticated false. bConnectedAsPublicID and the friends cache
		/// keep their values.
		/// </summary>
		public void Invalidate()
		{
			client = null;
		}
		
		/// <summary>
		/// The result goes to SuccesFacebookLoginCallback or FailureLoginCallback, and either one
		/// then calls loginCallback.
		/// </summary>
		private void ConnectFacebook()
		{
			PlayerIO.QuickConnect.FacebookOAuthConnect( PaladinArena.Instance.PlayerioGameID,
			                                            facebookService.AuthToken,
			                                            null,
			                                            SuccesFacebookLoginCallback,
			                                            FailureLoginCallback );
		}
		
		/// <summary>
		/// Any existing client, public or Facebook, satisfies the caller at once. Otherwise it
		/// connects with the default connection and user ID that PaladinArena supplies.
		/// </summary>
		public void PublicConnect( Action<bool,string > callback )
		{
			if( isConnected() || isAuthenticated() )
			{
			    callback( true, null );
				return;
			}else
			{
				loginCallback = callback;
				
				PlayerIO.Connect( PaladinArena.Instance.PlayerioGameID,
				                  PaladinArena.Instance.PlayerioDefaultConnection,
				                  PaladinArena.Instance.PlayerioDefaultUserId,
				                  null,
				                  null,
				                  SuccesLoginCallback,
				                  FailureLoginCallback );
			}
		}
		
		/// <summary>
		/// A successful Facebook login continues into the Player.IO Facebook connect. A failed one
		/// passes the Facebook result straight to loginCallback.
		/// </summary>
		private void FacebookDidAuthenticate( bool succes, string message )
		{
			if( succes )
			{
				ConnectFacebook();
			}else
			{
				loginCallback( succes, message );
			}
		}
		
		public bool isAuthenticated()
		{
			// Also needs Facebook to still be logged in, so a Facebook logout makes this false
			// without dropping the client.
			return client != null && !bConnectedAsPublicID && facebookService.isAuthenticated();
		}
		
		public bool isConnected()
		{
			return client != null;
		}
		
		public string UserKey()
		{
			// Gives the current Facebook user's ID even while connected publicly.
			return facebookService.CurrentUser.ID;
		}
		
		public Service ServiceType()
		{
			return Service.PlayerIO;
		}
		
		private void SuccesLoginCallback( PlayerIOClient.Client client )
		{
			this.client = client;
			bConnectedAsPublicID = true;
			loginCallback( true, null );
		}
		
		private void SuccesFacebookLoginCallback( PlayerIOClient.Client client )
		{
			this.client = client;
			bConnectedAsPublicID = false;
			Debug.Log( "PlayerIO Logged In Using Facebook" );
			loginCallback( true, null );
		}
		
		private void FailureLoginCallback( PlayerIOClient.PlayerIOError error )
		{
			Debug.Log (error.Message);
			loginCallback( false, error.Message);
		}
		
		public PlayerIOClient.Client Client
		{
			get{
				return client;
			}
		}
		
		/// <summary>
		/// The array is the friends' IDs with the current user's ID last. For example, three
		/// friends give four entries with the user at index 3. If the friend request fails, the
		/// array holds only the user's ID.
		/// </summary>
		public void GetIDsForFriendRequest( Action<string[]> callback )
		{
			string[] userIds = null;
			
			facebookService.RequestFriendsList( (bool succes, System.Collections.Generic.List<FacebookUser> list)=>{
			    if( succes )
			    {
			        friends = list;
			        userIds = new string[list.Count+1];
			        for( int i = 0; i < list.Count; i++ )
			        {
						userIds[i] = list[i].ID;
			        }
			        userIds[userIds.Length-1] = facebookService.CurrentUser.ID;
			    }else
			    {
			        userIds = new string[1];
			        userIds[0] = facebookService.CurrentUser.ID;
			    }
			    callback( userIds );
			});
		}
		
		private System.Collections.Generic.List<FacebookUser> friends = new System.Collections.Generic.List<FacebookUser>();
		
		public FacebookUser GetFacebookUsers( string key )
		{
			FacebookUser user = null;
			
			// The current user is answered directly, without a search of the cached friends.
			if( key == facebookService.CurrentUser.ID )
			{
				user = facebookService.CurrentUser;
				return user;
			}
			
			// The friends are those the last GetIDsForFriendRequest received.
			foreach( FacebookUser f in friends  )
			{
			    if( key == f.ID )
			    {
			        user = f;
			        break;
			    }
			}
				
			// Null when the key matches neither the current user nor a cached friend.
			return user;
		}
		
		public FacebookUser User
		{
			get
			{
				return facebookService.CurrentUser;
			}
		}
		
		/// <summary>
		/// Unity calls this after each scene load, and UnityInit is repeated with this component.
		/// </summary>
		private void OnLevelWasLoaded( int level )
		{
			PlayerIO.UnityInit(this);
		}
	}
}
