/*
 * Wraps PlayerPrefs behind fixed key names, building per-level keys by appending the level name.
 * Keys that were never written read as 0 or an empty string, which is the state the counters and
 * flags below start from. Several methods read a counter, increment it and write it back in one
 * call.
 */
using UnityEngine;
using System.Text;

public static class UserdataStorage {
	
    public static string getLastChosenLevel()
    {
        return PlayerPrefs.GetString("last_chosen_level");
    }

    public static void setLastChosenLevel( string level )
    {
        Debug.Log("Set to "+level);
        PlayerPrefs.SetString("last_chosen_level", level);
    }

    public static int getHighScore(string level)
    {
        // Level "A" reads the key "hiscore_A"; a level with no stored score gives 0.
        int score = PlayerPrefs.GetInt("hiscore_"+level);
        return score;
    }

    /// <summary>
    /// Only a strictly greater score is stored, and only then does it return true. An equal score
    /// returns false, and so does a first score of 0 or less, because the unset key reads as 0.
    /// </summary>
    public static bool setHighScore( int score, string level)
    {
        int high_score = PlayerPrefs.GetInt("hiscore_" + level);
        if (score > high_score)
        {
            PlayerPrefs.SetInt("hiscore_" + level, score);
            return true;
        }
        return false;
    }

    public static int getCurrentScore(string level)
    {
        int score = PlayerPrefs.GetInt("current_score_" + level);
        return score;
    }

    public static void setCurrentScore(int score, string level)
    {
        PlayerPrefs.SetInt("current_score_" + level, score);
    }

    public static float getSoundVolume()
    {
        float volume = PlayerPrefs.GetFloat("sound_volume");
        return volume;
    }

    public static void setSoundVolume(float volume)
    {
        PlayerPrefs.SetFloat("sound_volume", volume);
    }

    public static float getMusicVolume()
    {
        float volume = PlayerPrefs.GetFloat("music_volume");
        return volume;
    }

    public static void setMusicVolume(float volume)
    {
        PlayerPrefs.SetFloat("music_volume", volume);
    }

    /// <summary>
    /// Resets this session's completed-game count and adds one to the session total that
    /// getSessionCount reads.
    /// </summary>
    public static void newSession()
    {
        PlayerPrefs.SetInt("games_completed_session", 0);
        int total_sessions = PlayerPrefs.GetInt("total_sessions");
        PlayerPrefs.SetInt("total_sessions", total_sessions + 1);
    }

    /// <summary>
    /// Increments the counter on every call, so only the very first call ever returns true. A
    /// second call in the same launch already returns false.
    /// </summary>
    public static bool isFirstStartup()
    {
        int startup = PlayerPrefs.GetInt("previous_startups");
        PlayerPrefs.SetInt("previous_startups", startup + 1);
        if (startup == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shares its counter with hasNeverPreviouslyRated. It returns true only the first time, and
    /// after that hasNeverPreviouslyRated returns false.
    /// </summary>
    public static bool reportRate()
    {
        int startup = PlayerPrefs.GetInt("rating_submitted");
        PlayerPrefs.SetInt("rating_submitted", startup + 1);
        if (startup == 0)
        {
            return true;
        }
        return false;
    }

    public static bool hasNeverPreviouslyRated()
    {
        int startup = PlayerPrefs.GetInt("rating_submitted");
        if (startup == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Both counters go up by one. The first-game report fires when the total reaches 1, before the
    /// new counts are written.
    /// </summary>
    public static void reportCompletedGame()
    {
        int games_this_session = PlayerPrefs.GetInt("games_completed_session");
        games_this_session++;
        int total_games = PlayerPrefs.GetInt("games_completed_total");
        total_games++;
        if (total_games == 1)
        {
            AnalyticsManager.ReportFirstGame();
        }
        PlayerPrefs.SetInt("games_completed_total", total_games);
        PlayerPrefs.SetInt("games_completed_session", games_this_session);
    }

    public static int getCompletedTotalGames()
    {
        int total_games = PlayerPrefs.GetInt("games_completed_total");
        return total_games;
    }

    public static int getCompletedSessionGames()
    {
        int total_games = PlayerPrefs.GetInt("games_completed_session");
        return total_games;
    }

    public static int getSessionCount()
    {
        return PlayerPrefs.GetInt("total_sessions");
    }

    /// <summary>
    /// Returns the count after incrementing it, so the first share returns 1.
    /// </summary>
    public static int reportShare()
    {
        int share_count = PlayerPrefs.GetInt("share_count");
        share_count++;
        PlayerPrefs.SetInt("share_count", share_count);
        return share_count;
    }

}
