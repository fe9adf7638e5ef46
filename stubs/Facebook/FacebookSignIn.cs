// Stand-in for the Facebook SDK sign-in (see README). There is no Facebook here: the account signed
// in on this machine and its friends come from settings read from the environment, so runs as
// different users share one game server board:
//   FB_USER    "<id>[:<name>]", the signed-in account (default local-user:Local User)
//   FB_FRIENDS its friends, "<id>[:<name>]" separated by commas (a friend without a name is named by id)
//   FB_OFFLINE "1": no account is signed in, so every login fails
// The game's own FacebookService (Arena.Services) logs in through this class and reads the user,
// the access token and the friends list from it. As the SDK answers through its own GameObject,
// LogIn and RequestFriends answer on a later frame, from the Update of a "FacebookSignIn" object
// made on first use; answers still waiting go with that object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FB
{
	public static class FacebookSignIn
	{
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
		/// The account of FB_USER, as LogIn finds it; null when there is none.
		/// </summary>
		public static Profile LocalUser { get; private set; }

		/// <summary>
		/// The access token a login hands to the game; each account has its own.
		/// </summary>
		public static string AccessToken
		{
			get { return LocalUser == null ? null : "access-token-" + LocalUser.Id; }
		}

		/// <summary>
		/// True between a successful LogIn and LogOut.
		/// </summary>
		public static bool IsLoggedIn { get; private set; }

		/// <summary>
		/// Logs the game in with the account of the settings. The callback gets (true, null), or
		/// (false, reason) when there is no account, on a later frame.
		/// </summary>
		public static void LogIn(Action<bool, string> callback)
		{
			Answer(delegate
			{
				string user = Environment.GetEnvironmentVariable("FB_USER");
				LocalUser = Environment.GetEnvironmentVariable("FB_OFFLINE") == "1" ? null : ToProfile(string.IsNullOrEmpty(user) ? "local-user:Local User" : user);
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
		/// Answers on a later frame with the friends of FB_FRIENDS, or (false, null, reason) while
		/// logged out.
		/// </summary>
		public static void RequestFriends(Action<bool, List<Profile>, string> callback)
		{
			Answer(delegate
			{
				if (!IsLoggedIn)
				{
					callback(false, null, "Not logged in to Facebook");
					return;
				}
				List<Profile> friends = new List<Profile>();
				string setting = Environment.GetEnvironmentVariable("FB_FRIENDS");
				if (!string.IsNullOrEmpty(setting))
				{
					foreach (string friend in setting.Split(','))
						friends.Add(ToProfile(friend));
				}
				callback(true, friends, null);
			});
		}

		/// <summary>"&lt;id&gt;[:&lt;name&gt;]" as a profile without a picture; the id names it when no name is given.</summary>
		private static Profile ToProfile(string setting)
		{
			string[] parts = setting.Split(new[] { ':' }, 2);
			string id = parts[0].Trim();
			return new Profile(id, parts.Length > 1 && parts[1].Trim().Length > 0 ? parts[1].Trim() : id, string.Empty);
		}

		private static Answerer answerer;

		private static void Answer(Action answer)
		{
			if (answerer == null)
			{
				GameObject go = new GameObject("FacebookSignIn");
				UnityEngine.Object.DontDestroyOnLoad(go);
				answerer = go.AddComponent<Answerer>();
			}
			answerer.Answers.Add(new KeyValuePair<int, Action>(Time.frameCount, answer));
		}

		/// <summary>Gives each answer in the first Update after the frame it was asked in.</summary>
		private class Answerer : MonoBehaviour
		{
			public readonly List<KeyValuePair<int, Action>> Answers = new List<KeyValuePair<int, Action>>();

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
