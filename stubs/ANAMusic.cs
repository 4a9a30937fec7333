// Stand-in for the ANA Music Android plug-in: it keeps each loaded track's state and what was
// played, paused or resumed. Nothing is decoded, read or sounded.
using System;
using System.Collections.Generic;

public static class ANAMusic
{
    public class Track
    {
        public string file;
        public float volume = 1;
        public bool looping;
        public bool playing;
        public bool paused;
    }

    /// <summary>
    /// Loaded tracks; a track's id is its index.
    /// </summary>
    public static readonly List<Track> tracks = new List<Track>();
    public static readonly List<string> events = new List<string>();

    internal static void Reset()
    {
        tracks.Clear();
        events.Clear();
    }

    public static int load(string audioFile, bool usePersistentDataPath, bool loadAsynchronously, Action<int> loadedCallback)
    {
        tracks.Add(new Track { file = audioFile });
        loadedCallback?.Invoke(tracks.Count - 1);
        return tracks.Count - 1;
    }

    public static void setVolume(int musicId, float volume) => tracks[musicId].volume = volume;

    public static void setLooping(int musicId, bool looping) => tracks[musicId].looping = looping;

    public static void play(int musicId)
    {
        tracks[musicId].playing = true;
        tracks[musicId].paused = false;
        events.Add("play " + tracks[musicId].file);
    }

    public static void pauseAll() => SetPaused(true, "pause all");

    public static void resumeAll() => SetPaused(false, "resume all");

    static void SetPaused(bool paused, string what)
    {
        foreach (Track track in tracks)
            track.paused = paused && track.playing;
        events.Add(what);
    }
}
