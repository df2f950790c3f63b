// Stand-in for MasterAudio (the audio mixer package): keeps the mixer's state (playlist and clip,
// playlist volume and mute, bus volumes and mutes, groups routed to buses, sounds started and not
// stopped) and prints each sound it plays with the volume it plays at.
using System;
using System.Collections.Generic;
using System.Globalization;

public static class MasterAudio
{
	static string playlist;
	static int clip;
	static float playlistVolume = 1f, master = 1f;
	static bool playlistsMuted;
	static readonly Dictionary<string, float> busVolumes = new Dictionary<string, float>();
	static readonly HashSet<string> mutedBuses = new HashSet<string>();
	static readonly Dictionary<string, string> routes = new Dictionary<string, string>();
	static readonly HashSet<string> playing = new HashSet<string>();

	public static void Reset()
	{
		playlist = null;
		clip = 0;
		playlistVolume = master = 1f;
		playlistsMuted = false;
		busVolumes.Clear();
		mutedBuses.Clear();
		routes.Clear();
		playing.Clear();
	}

	static void Say(string line) { Console.WriteLine("[audio] " + line); }
	static string F(float v) { return v.ToString("0.00", CultureInfo.InvariantCulture); }

	public static string CurrentPlaylistName { get { return playlist; } }
	public static bool PlaylistsMuted { get { return playlistsMuted; } }
	public static float GetBusVolume(string bus) { float v; return busVolumes.TryGetValue(bus, out v) ? v : 1f; }
	public static bool IsBusMuted(string bus) { return mutedBuses.Contains(bus); }

	public static float MasterVolumeLevel { get { return master; } }

	public static float PlaylistMasterVolume
	{
		get { return playlistVolume; }
		set { playlistVolume = value; Say("playlist volume " + F(value)); }
	}

	public static void ChangePlaylistByName(string name, bool playFirstClip)
	{
		playlist = name;
		clip = playFirstClip ? 1 : 0;
		Say("playlist " + name);
	}

	public static void TriggerNextClipAllPlaylists()
	{
		if (playlist == null) return;
		clip++;
		Say("next clip in " + playlist + " (" + clip + ")");
	}

	public static void MuteAllPlaylists() { playlistsMuted = true; Say("playlists muted"); }
	public static void UnmuteAllPlaylists() { playlistsMuted = false; Say("playlists unmuted"); }

	public static void SetBusVolumeByName(string bus, float volume)
	{
		busVolumes[bus] = volume;
		Say("bus " + bus + " " + F(volume));
	}

	public static void MuteBus(string bus) { mutedBuses.Add(bus); Say("bus " + bus + " muted"); }
	public static void UnmuteBus(string bus) { mutedBuses.Remove(bus); Say("bus " + bus + " unmuted"); }

	public static void RouteGroupToBus(string group, string bus) { routes[group] = bus; }

	public static void PlaySoundAndForget(string group, float volume = 1f)
	{
		string bus;
		if (routes.TryGetValue(group, out bus)) volume *= IsBusMuted(bus) ? 0f : GetBusVolume(bus);
		playing.Add(group);
		// Nothing is heard: this stub only prints the group and its final volume, where
		// MasterAudio plays the group's clips through the audio system.
		Say("play " + group + " at " + F(volume * master));
	}

	public static void StopAllOfSound(string group)
	{
		if (playing.Remove(group)) Say("stop " + group);
	}
}
