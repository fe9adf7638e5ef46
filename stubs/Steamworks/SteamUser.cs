// Stand-in for Steamworks.NET's SteamUser (see README): the local user of the STEAM_USER setting,
// logged on unless STEAM_OFFLINE is "1" (SteamStore.cs).
namespace Steamworks
{
	public static class SteamUser
	{
		public static bool BLoggedOn()
		{
			return SteamStore.LoggedOn;
		}

		public static CSteamID GetSteamID()
		{
			return new CSteamID(SteamStore.Load().LocalUser);
		}
	}
}
