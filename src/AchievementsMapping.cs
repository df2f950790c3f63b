/*
 * Maps a game scene name such as "Game-Easy" to its achievement key constant, and for any other
 * level logs an error and returns an empty string.
 */
using UnityEngine;
using System;

public class AchievementsMapping : MonoBehaviour {
	
	public static String getKey(String level)
	{
		// Strips the "Game-" prefix like LeaderboardsMapping.getKey.
		String level_name = level.Remove(0,5);
		switch(level_name)
		{
		case "Easy":
			return "ACHIEVEMENT_ID_EASY";
		case "Medium":
			return "ACHIEVEMENT_ID_MEDIUM";
		case "Zombie":
			return "ACHIEVEMENT_ID_ZOMBIE";
		case "Impossible":
			return "ACHIEVEMENT_ID_IMPOSSIBLE";
		default:
			Debug.LogError("achievement not found");
			return String.Empty;
		}
	}
}
