using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Sliding window limiter: at most 15 server calls in any 5 minutes.
/// </summary>
class RankingCallCounter
{
	/// <summary>
	/// Maximum calls allowed within the time a call stays stored
	/// </summary>
	private static int maxCalls = 15;
	
	/// <summary>
	/// Minutes a call stays stored
	/// </summary>
	private static int maxCallStore = 5;
	
	/// <summary>
	/// Contains a list of all the dates since a call was performed.
	/// </summary>
	private static List<DateTime> callDates;
	
	/// <summary>
	/// Initializes the list
	/// </summary>
	private static void init(){
		if(callDates == null){
			callDates = new List<DateTime>();
		}
	}
	
	/// <summary>
	/// Updates the callDates removing any calls that are old enough.
	/// </summary>
	private static void update(){
		init();
		DateTime past = DateTime.UtcNow.AddMinutes(-maxCallStore);
		// Dates are appended in time order, so expired ones are always at the front.
		while(callDates.Count>0 && callDates[0]<past){
			callDates.RemoveAt(0);
		}
	}
	
	/// <summary>
	/// Checks if a wiiu call can be made.
	/// </summary>
	/// <returns>True if the can be made, false otherwise.</returns>
	public static bool CanMakeCall(){
		update();
		return callDates.Count < maxCalls;
	}
	
	/// <summary>
	/// Stores a call on the call list (It should be called after calling CanMakeCall to increase the counter of calls)
	/// </summary>
	public static void StoreCall(){
		// Needs CanMakeCall first: that call creates the list, and this one does not count
		// otherwise.
		callDates.Add(DateTime.UtcNow);
	}
}
