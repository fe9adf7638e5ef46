// Stand-in for the Facebook SDK sign-in (see README). There is no Facebook here: one local account
// is signed in to Facebook on this machine, and logging in to the game with it always succeeds.
// The game's own FacebookService (Arena.Services) logs in through this class and reads the user,
// the access token and the friends list from it. The Player and tests set LocalUser, AccessToken
// and Friends (LocalUser = null: no account, so every login fails); Reset restores the defaults.
// As the SDK answers through its own GameObject, LogIn and RequestFriends answer on a later frame,
// from the Update of a "FacebookSignIn" object made on first use.
using System;
using System.Collections.Generic;
using UnityEngine;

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
			Answers.Clear();
		}

		/// <summary>
		/// Logs the game in with the local account. The callback gets (true, null), or (false,
		/// reason) when there is no account, on a later frame.
		/// </summary>
		public static void LogIn(Action<bool, string> callback)
		{
			Answer(delegate
			{
				IsLoggedIn = LocalUser != null;
				Debug.Log(IsLoggedIn ? "Facebook: logged in as " + LocalUser.Name : "Facebook: no account to log in with");
				if (callback != null)
					callback(IsLoggedIn, IsLoggedIn ? null : "No Facebook account is signed in");
			});
		}

		public static void LogOut()
		{
			IsLoggedIn = false;
		}

		/// <summary>
		/// Answers on a later frame with a copy of Friends, or (false, null, reason) while logged out.
		/// </summary>
		public static void RequestFriends(Action<bool, List<Profile>, string> callback)
		{
			Answer(delegate
			{
				if (!IsLoggedIn)
					callback(false, null, "Not logged in to Facebook");
				else
					callback(true, new List<Profile>(Friends ?? new List<Profile>()), null);
			});
		}

		private static readonly List<KeyValuePair<int, Action>> Answers = new List<KeyValuePair<int, Action>>();
		private static Answerer answerer;

		private static void Answer(Action answer)
		{
			if (answerer == null)
			{
				GameObject go = new GameObject("FacebookSignIn");
				UnityEngine.Object.DontDestroyOnLoad(go);
				answerer = go.AddComponent<Answerer>();
			}
			Answers.Add(new KeyValuePair<int, Action>(Time.frameCount, answer));
		}

		/// <summary>Gives each answer in the first Update after the frame it was asked in.</summary>
		private class Answerer : MonoBehaviour
		{
			private void Update()
			{
				while (Answers.Count > 0 && Answers[0].Key < Time.frameCount)
				{
					Action answer = Answers[0].Value;
					Answers.RemoveAt(0);
					answer();
				}
			}
		}
	}
}
