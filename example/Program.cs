/*
 * Drives the game from typed lines. Main builds the scene and passes each non-blank line that
 * doesn't start with # to Scene.Play. After each line it can read, it prints a summary of players,
 * enemies, presents, time scale and playing music. Play calls PrintFrame after every frame through
 * AfterFrame, so a line's frame output comes before its summary.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: plays the game from standard input, a line at a time, and prints what the screen and
/// the speakers would show, each line headed by its frame number.
/// </summary>
public static class Program
{
    /// <summary>
    /// screen keeps the label text last printed. sounds, effects and music count the entries of
    /// each log already printed, so PrintFrame shows only entries added since the frame before.
    /// </summary>
    static string screen = "";
    static int sounds, effects, music;

    public static void Main()
    {
        Scene scene = Scene.Build();
        scene.AfterFrame = () => PrintFrame(scene.Frame);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            if (scene.Play(line))
                PrintSnapshot(scene.Frame);
            else
                Console.WriteLine($"{scene.Frame}: can't read \"{line}\", skipped");
        }
    }

    static void PrintFrame(int frame)
    {
        string labels = string.Join(" | ", Engine.Labels).Replace("\n", " ");
        // Labels print only when they differ from the previous frame's, so a screen that stays the
        // same prints once.
        if (labels != screen)
            Console.WriteLine($"{frame}: screen: {labels}");
        screen = labels;
        foreach ((string file, float volume) in AndroidNativeAudio.played.Skip(sounds))
            Console.WriteLine($"{frame}: sound: {file} at {volume}");
        foreach (string played in Engine.Played.Skip(effects))
            Console.WriteLine($"{frame}: effect: {played}");
        foreach (string played in ANAMusic.events.Skip(music))
            Console.WriteLine($"{frame}: music: {played}");
        sounds = AndroidNativeAudio.played.Count;
        effects = Engine.Played.Count;
        music = ANAMusic.events.Count;
    }

    static void PrintSnapshot(int frame)
    {
        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
        for (int i = 0; i < players.Length; i++)
        {
            PlayerProperties props = players[i].GetComponent<PlayerProperties>();
            Console.WriteLine($"{frame}: player {i + 1} at {players[i].transform.position}, camera {props.cam.rect}, weapon: {(props.weaponPickupController.HasWeapon ? "yes" : "no")}");
        }
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Basic Enemy");
        // An enemy counts as carrying a present when its movement controller has holdingPresent
        // set.
        int carried = enemies.Count(e => e.GetComponent<EnemyMovementController>().holdingPresent);
        string tracks = string.Join(", ", ANAMusic.tracks.Where(t => t.playing).Select(t => $"{t.file} at {t.volume:0.00}{(t.paused ? " (paused)" : "")}"));
        Console.WriteLine($"{frame}: enemies: {enemies.Length}, presents: {GameObject.FindGameObjectsWithTag("Present").Length} ({carried} carried), time scale: {Time.timeScale}, music: {tracks}");
    }
}
