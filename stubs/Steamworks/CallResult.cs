// Stand-in for Steamworks.NET's CallResult<T> (see README): receives the result of one
// asynchronous call when SteamAPI.RunCallbacks() runs.
namespace Steamworks
{
	public sealed class CallResult<T> : SteamAPI.IPendingCall
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);

		private APIDispatchDelegate func;
		private SteamAPICall_t call = SteamAPICall_t.Invalid;

		private CallResult(APIDispatchDelegate func)
		{
			this.func = func;
		}

		public static CallResult<T> Create(APIDispatchDelegate func = null)
		{
			return new CallResult<T>(func);
		}

		/// <summary>Waits for <paramref name="hAPICall"/>, replacing any call waited for before.</summary>
		public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
		{
			if (func != null)
			{
				this.func = func;
			}
			call = hAPICall;
			SteamAPI.Wait(this);
		}

		SteamAPICall_t SteamAPI.IPendingCall.Call
		{
			get { return call; }
		}

		void SteamAPI.IPendingCall.Dispatch(object result)
		{
			call = SteamAPICall_t.Invalid;
			if (func == null)
			{
				return;
			}
			if (result is T)
			{
				func((T)result, false);
			}
			else
			{
				func(default(T), true);
			}
		}
	}
}
