using System.Collections.Generic;
using Dalrovik.Platform.Analytics;
using Dalrovik.Platform.Core;
using UnityEngine;


public class AnalyticsManager
{
	static Dictionary<string, int> bucketing;

	// Reports a session ended
	public static void ReportSession(float sessionStartTime)
	{
		// Seconds since the session began; sessionStartTime must come from Time.time in this run,
		// or the length goes negative and clamps to 0.
		float totalSessionLength = Time.time - sessionStartTime;
		// bucket game session lengths by 10 seconds before sending
		int sessionLengthSeconds = Mathf.FloorToInt(totalSessionLength / 10f) * 10;
		// clamp to 0 min, and 30 mins max at 1800 seconds since we aren't interested in deeper information about outlier spikes
        sessionLengthSeconds = Mathf.Clamp(sessionLengthSeconds, 0, 1800);
		
		// get the total number of games completed for this session
		int sessionGames = UserdataStorage.getCompletedSessionGames();
		// Games per session are capped at 499 but not bucketed, so 0..499 are sent as-is.
		sessionGames = Mathf.Clamp(sessionGames, 0, 499);

		AnalyticsEvent ae = new AnalyticsEvent("SESSION_ENDED");
		// attach units
		ae.Add("SESSIONTIME", sessionLengthSeconds);
        /// attach bucketed number of games completed by the user
		ae.Add("SESSION_GAMES", sessionGames);
        // send event
		ae.Send();
	}
	
	// shared the game through a mechanism
	public static void ReportShare()
	{
		// get the total number of shares for this user
		int totalShareCount = UserdataStorage.reportShare();

		// get a bucket for this number, then apply that bucketed number to the analytics event
		int bucketedShareCount = PlaceInBucket(totalShareCount, 1, 0, 499);
		
		// get the total number of games this user has completed
		int totalGames = UserdataStorage.getCompletedTotalGames();
		
		// get a bucket for this number, then apply that bucketed number to the analytics event
		int bucketedTotalGameCount = PlaceInBucket(totalGames, 5, 0, 1999);
		
		AnalyticsEvent ae = new AnalyticsEvent("SHARE");
		// attach units
		ae.Add("TOTAL_SHARES", bucketedShareCount);
		ae.Add("TOTAL_GAMES", bucketedTotalGameCount);

		// send event
		ae.Send();

		// reportShare returns the running total after this share, so a count of 1 marks the very
		// first share.
		if(totalShareCount == 1) {
			ReportFirstShare();
		}
	}

	// Reports the first time the user shares via any mechanism
	private static void ReportFirstShare()
	{
		// get the total number of games the user has completed
		int totalGames = UserdataStorage.getCompletedTotalGames();
		// get a bucket for our analytics event
		int bucketedTotalGameCount = PlaceInBucket(totalGames, 5, 0, 1999);
		
		AnalyticsEvent ae = new AnalyticsEvent("FIRST_SHARE");
		ae.Add("TOTAL_GAMES", bucketedTotalGameCount);
		
		ae.Send();
	}

	public static void ReportRating(string entryPoint)
	{
		// get the total number of games the user has completed
		int totalGames = UserdataStorage.getCompletedTotalGames();
		// get a bucket for our analytics event
		int bucketedTotalGameCount = PlaceInBucket(totalGames, 5, 0, 1999);
		
		AnalyticsEvent ae = new AnalyticsEvent("RATE");
		ae.Add("TOTAL_GAMES", bucketedTotalGameCount);
		ae.Add("ENTRY_POINT", entryPoint);
		
		ae.Send();
	}

	/// <summary>
	/// Floors rawScore to a multiple of bucketSize, then clamps: 37 with size 5 gives 35; 2500 with
	/// cap 1999 gives 1999. Caps that aren't multiples of the size can appear as the top value.
	/// </summary>
	private static int PlaceInBucket(int rawScore, float bucketSize, int minBucket, int maxBucket)
	{
		// bucketSize is cast to int for the multiply, so a fractional size such as 2.5 would step
		// by 2 while dividing by 2.5.
		int bucketed = Mathf.FloorToInt(rawScore / bucketSize) * (int)bucketSize;
		bucketed = Mathf.Clamp(bucketed, minBucket, maxBucket);
		return bucketed;
	}

	public static void ReportFirstGame()
	{
		IAnalyticsService s = ServiceRegistry.GetService<IAnalyticsService>();
		if (s != null)
		{
			s.SendEvent("FIRST_GAME");
		}
	}

	/// <summary>
	/// Only the four level scene names send an event; any other name, null included, sends nothing.
	/// </summary>
	public static void ReportStartLevel(string levelName)
	{
		string eventName = null;
		switch (levelName)
		{
			case "Game-Easy":
				eventName = "START_EASY";
				break;
			case "Game-Medium":
				eventName = "START_MEDIUM";
				break;
			case "Game-Impossible":
				eventName = "START_HARD";
				break;
			case "Game-Zombie":
				eventName = "START_ZOMBIE";
				break;
		}

		if(!string.IsNullOrEmpty(eventName)){
			IAnalyticsService s = ServiceRegistry.GetService<IAnalyticsService>();
			if (s != null)
			{
				s.SendEvent(eventName);
			}
		}
	}



}
