// Stand-in for the PlayerIOClient library's entry points (see README): the Callback delegates,
// PlayerIO (UnityInit, Connect, QuickConnect) and PlayerIOError. There is no network: a connect
// gives at once a Client of the local game server stand-in. Every callback of this stand-in runs
// synchronously, inside the call that takes it.
using System;
using UnityEngine;

namespace PlayerIOClient
{
	public delegate void Callback();

	public delegate void Callback<T>(T value);

	public class PlayerIOError : Exception
	{
		public PlayerIOError(string message) : base(message)
		{
		}
	}

	public static class PlayerIO
	{
		private static readonly QuickConnect quickConnect = new QuickConnect();

		public static QuickConnect QuickConnect
		{
			get { return quickConnect; }
		}

		/// <summary>Ties the library to a behaviour that would pump its callbacks; nothing to pump here.</summary>
		public static void UnityInit(MonoBehaviour behaviour)
		{
		}

		/// <summary>Connects <paramref name="userId"/> to the game; fails only without a game id or user id.</summary>
		public static void Connect(string gameId, string connectionId, string userId, string auth, string partnerId, Callback<Client> successCallback, Callback<PlayerIOError> errorCallback)
		{
			if (string.IsNullOrEmpty(gameId))
			{
				Fail(errorCallback, "No game id given");
				return;
			}
			if (string.IsNullOrEmpty(userId))
			{
				Fail(errorCallback, "No user id given");
				return;
			}
			if (successCallback != null)
			{
				successCallback(new Client());
			}
		}

		internal static void Fail(Callback<PlayerIOError> errorCallback, string message)
		{
			if (errorCallback != null)
			{
				errorCallback(new PlayerIOError(message));
			}
			else
			{
				Debug.LogError("PlayerIO: " + message);
			}
		}
	}

	public class QuickConnect
	{
		internal QuickConnect()
		{
		}

		/// <summary>Gives a Client; fails without a token.</summary>
		public void FacebookOAuthConnect(string gameId, string accessToken, string partnerId, Callback<Client> successCallback, Callback<PlayerIOError> errorCallback)
		{
			if (string.IsNullOrEmpty(gameId))
			{
				PlayerIO.Fail(errorCallback, "No game id given");
				return;
			}
			if (string.IsNullOrEmpty(accessToken))
			{
				PlayerIO.Fail(errorCallback, "No Facebook access token given");
				return;
			}
			if (successCallback != null)
			{
				successCallback(new Client());
			}
		}
	}

	public class Client
	{
		internal Client()
		{
			BigDB = new BigDB();
		}

		public BigDB BigDB { get; private set; }
	}
}
