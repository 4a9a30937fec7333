// Stand-in for the Android Native Audio plug-in: it keeps the loaded files by id, what was played
// at what volume, and whether sound is paused. Nothing is decoded, read or sounded.
using System.Collections.Generic;

public static class AndroidNativeAudio
{
    public static int poolSize;
    /// <summary>
    /// Loaded files; a file's id is its index.
    /// </summary>
    public static readonly List<string> files = new List<string>();
    public static readonly List<(string file, float volume)> played = new List<(string, float)>();
    public static bool paused;

    internal static void Reset()
    {
        poolSize = 0;
        files.Clear();
        played.Clear();
        paused = false;
    }

    public static void makePool(int maxStreams) => poolSize = maxStreams;

    public static int load(string audioFile)
    {
        files.Add(audioFile);
        return files.Count - 1;
    }

    public static void play(int fileID, float volume) => played.Add((files[fileID], volume));

    public static void pauseAll() => paused = true;

    public static void resumeAll() => paused = false;
}
