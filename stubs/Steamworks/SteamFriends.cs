// Stand-in for Steamworks.NET's SteamFriends (see README): persona names of the local user, of
// friends and of the other users met on leaderboards (the friends come from STEAM_FRIENDS,
// SteamStore.cs).
namespace Steamworks
{
	public static class SteamFriends
	{
		public static string GetFriendPersonaName(CSteamID steamIDFriend)
		{
			SteamStore store = SteamStore.Load();
			string name;
			if (store.Names.TryGetValue(steamIDFriend.m_SteamID, out name))
			{
				return name;
			}
			return "[unknown]";
		}
	}
}
