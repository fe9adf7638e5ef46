using System;
using System.Collections.Generic;
using FB;
using UnityEngine;

namespace Arena.Services
{
	/// <summary>
	/// The game's wrapper over the Facebook sign-in. Authenticate logs the player in and keeps the
	/// signed-in user and the access token that PlayerIO's Facebook connect needs;
	/// RequestFriendsList fetches the player's friends. PaladinArena adds it to its own object.
	/// </summary>
	public class FacebookService : MonoBehaviour, IService
	{
		private FacebookUser currentUser;
		private string authToken;

		public bool IsService(Service service)
		{
			return service == Service.Facebook;
		}

		/// <summary>
		/// Logs in, or reports success at once when already logged in. The callback gets the
		/// outcome and, on failure, the reason.
		/// </summary>
		public void Authenticate(Action<bool, string> callback)
		{
			if (isAuthenticated())
			{
				if (callback != null)
					callback(true, null);
				return;
			}

			FacebookSignIn.LogIn(
				delegate(bool succes, string message)
				{
					if (succes)
					{
						FacebookSignIn.Profile profile = FacebookSignIn.LocalUser;
						currentUser = new FacebookUser(profile.Id, profile.Name, profile.PictureUrl);
						authToken = FacebookSignIn.AccessToken;
					}
					else
					{
						currentUser = null;
						authToken = null;
					}

					if (callback != null)
						callback(succes, message);
				});
		}

		/// <summary>
		/// True while a login of this service holds and Facebook still has the player logged in.
		/// </summary>
		public bool isAuthenticated()
		{
			return currentUser != null && FacebookSignIn.IsLoggedIn;
		}

		/// <summary>
		/// Drops the user and the token and logs out, so the next Authenticate logs in again.
		/// </summary>
		public void Invalidate()
		{
			currentUser = null;
			authToken = null;
			FacebookSignIn.LogOut();
		}

		public Service ServiceType()
		{
			return Service.Facebook;
		}

		/// <summary>
		/// Fetches the player's friends. The list is empty when the request fails or nobody is
		/// logged in.
		/// </summary>
		public void RequestFriendsList(Action<bool, List<FacebookUser>> callback)
		{
			if (!isAuthenticated())
			{
				callback(false, new List<FacebookUser>());
				return;
			}

			FacebookSignIn.RequestFriends(
				delegate(bool succes, List<FacebookSignIn.Profile> profiles, string message)
				{
					List<FacebookUser> friends = new List<FacebookUser>();
					if (succes)
					{
						foreach (FacebookSignIn.Profile profile in profiles)
							friends.Add(new FacebookUser(profile.Id, profile.Name, profile.PictureUrl));
					}
					else
					{
						Debug.Log(message);
					}
					callback(succes, friends);
				});
		}

		public FacebookUser CurrentUser
		{
			get { return currentUser; }
		}

		public string AuthToken
		{
			get { return authToken; }
		}
	}
}
