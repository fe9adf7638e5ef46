// Stand-in for the Facebook SDK sign-in (see README). There is no Facebook here: one local account
// is signed in to Facebook on this machine, and logging in to the game with it always succeeds.
// The game's own FacebookService (Arena.Services) logs in through this class and reads the user,
// the access token and the friends list from it. The Player and tests set LocalUser, AccessToken
// and Friends (LocalUser = null: no account, so every login fails); Reset restores the defaults.
using System;
using System.Collections.Generic;

namespace FB
{
	public static class FacebookSignIn
	{
		/// <summary>
		/// A Facebook account: its id, its name and the address of its picture.
		/// </summary>
		public class Profile
		{
			public string Id;
			public string Name;
			public string PictureUrl;

			public Profile(string id, string name, string pictureUrl)
			{
				Id = id;
				Name = name;
				PictureUrl = pictureUrl;
			}
		}

		/// <summary>
		/// The account signed in on this machine; null when there is none.
		/// </summary>
		public static Profile LocalUser;

		/// <summary>
		/// The access token a login hands to the game.
		/// </summary>
		public static string AccessToken;

		/// <summary>
		/// The local account's friends.
		/// </summary>
		public static List<Profile> Friends;

		/// <summary>
		/// True between a successful LogIn and LogOut.
		/// </summary>
		public static bool IsLoggedIn { get; private set; }

		static FacebookSignIn()
		{
			Reset();
		}

		/// <summary>
		/// Logged out; the local account "local-user" ("Local User", no picture) with the token
		/// "local-access-token" and no friends.
		/// </summary>
		public static void Reset()
		{
			LocalUser = new Profile("local-user", "Local User", string.Empty);
			AccessToken = "local-access-token";
			Friends = new List<Profile>();
			IsLoggedIn = false;
		}

		/// <summary>
		/// Logs the game in with the local account. The callback gets (true, null), or (false,
		/// reason) when there is no account. It runs before LogIn returns.
		/// </summary>
		public static void LogIn(Action<bool, string> callback)
		{
			IsLoggedIn = LocalUser != null;
			if (callback != null)
				callback(IsLoggedIn, IsLoggedIn ? null : "No Facebook account is signed in");
		}

		public static void LogOut()
		{
			IsLoggedIn = false;
		}

		/// <summary>
		/// Answers with a copy of Friends, or (false, null, reason) while logged out. The callback
		/// runs before RequestFriends returns.
		/// </summary>
		public static void RequestFriends(Action<bool, List<Profile>, string> callback)
		{
			if (!IsLoggedIn)
				callback(false, null, "Not logged in to Facebook");
			else
				callback(true, new List<Profile>(Friends ?? new List<Profile>()), null);
		}
	}
}
