// Stand-in for Steamworks.NET's SteamAPI (see README): the Steam client is always running with a
// local user logged on; RunCallbacks hands finished asynchronous calls to their CallResults.
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamAPI
	{
		internal interface IPendingCall
		{
			SteamAPICall_t Call { get; }

			void Dispatch(object result);
		}

		private static ulong lastCall;
		private static readonly Dictionary<ulong, object> results = new Dictionary<ulong, object>();
		private static readonly List<IPendingCall> waiting = new List<IPendingCall>();

		public static bool IsSteamRunning()
		{
			return true;
		}

		/// <summary>
		/// Hands each finished call to the CallResult waiting for it. Calls a handler starts are
		/// handed over on the next RunCallbacks, as with a real client.
		/// </summary>
		public static void RunCallbacks()
		{
			IPendingCall[] ready = waiting.ToArray();
			foreach (IPendingCall pending in ready)
			{
				// A handler may have set another CallResult, or this one to another call.
				if (!waiting.Contains(pending))
				{
					continue;
				}
				ulong call = pending.Call.m_SteamAPICall;
				object result;
				if (!results.TryGetValue(call, out result))
				{
					continue;
				}
				waiting.Remove(pending);
				results.Remove(call);
				pending.Dispatch(result);
			}
		}

		/// <summary>Starts a call whose result is already known; it is delivered on RunCallbacks.</summary>
		internal static SteamAPICall_t Complete(object result)
		{
			lastCall++;
			results[lastCall] = result;
			return new SteamAPICall_t(lastCall);
		}

		internal static void Wait(IPendingCall pending)
		{
			if (!waiting.Contains(pending))
			{
				waiting.Add(pending);
			}
		}
	}
}
