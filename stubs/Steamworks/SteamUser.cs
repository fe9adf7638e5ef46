// Stand-in for Steamworks.NET's SteamUser (see README): the local user, always logged on.
namespace Steamworks
{
	public static class SteamUser
	{
		public static bool BLoggedOn()
		{
			return true;
		}

		public static CSteamID GetSteamID()
		{
			return new CSteamID(SteamStore.Load().LocalUser);
		}
	}
}
