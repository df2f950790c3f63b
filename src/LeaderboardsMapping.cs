/*
 * Maps a scene name to a leaderboard key by dropping its first five characters, so "Game-Easy"
 * becomes "Easy" and yields "LEADERBOARD_ID_EASY"; unknown names log an error and return an empty
 * string.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class LeaderboardsMapping : MonoBehaviour {
	
	static private Dictionary<string, int> ml;
	
	public static String getKey(String level)
	{
		String level_name = level.Remove(0,5);
		Debug.Log("Getting key for level: " + level_name);
		switch(level_name)
		{
		
		case "Easy":
			return "LEADERBOARD_ID_EASY";
		case "Medium":
			return "LEADERBOARD_ID_MEDIUM";
		case "Zombie":
			return "LEADERBOARD_ID_ZOMBIE";
		case "Impossible":
			return "LEADERBOARD_ID_IMPOSSIBLE";
		default:
			Debug.LogError("leaderboard not found");
			return String.Empty;
			
		}
	}
}
