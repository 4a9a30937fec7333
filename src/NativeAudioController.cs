/*
 * Loads every configured sound into Android native audio at Awake and plays them by category.
 * Awake indexes entries by type, creates a pool sized to the total file count plus 30, and then
 * loads each file. PlayAudioClip plays the entry's current file and then advances its cursor.
 */
using System.Collections.Generic;
using UnityEngine;

public class NativeAudioController : MonoBehaviour
{
    public static NativeAudioController Instance;

    [SerializeField]
    private List<NativeAudioClips> usableAudioClips;

    Dictionary<AudioClipTypes, NativeAudioClips> audioClipDict = new Dictionary<AudioClipTypes, NativeAudioClips>();

    private void Awake()
    {
        Instance = this;

        int fileAmount = 0;

        foreach (NativeAudioClips clip in usableAudioClips)
        {
            fileAmount += clip.audioClips.Length;
            // Two entries with the same audioType would make Add throw an ArgumentException.
            audioClipDict.Add(clip.audioType, clip);
        }

        // The pool is created before any file is loaded.
        AndroidNativeAudio.makePool(fileAmount + 30);

        foreach (var item in audioClipDict)
        {
            item.Value.InitializeSoundFiles();
        }
    }

    public void PlayAudioClip(AudioClipTypes audioClipType) 
    {
        // Types with no entry are ignored silently.
        if (!audioClipDict.ContainsKey(audioClipType))
            return;

        NativeAudioClips clips = audioClipDict[audioClipType];
        AndroidNativeAudio.play(clips.fileIds[clips.index], clips.volume);
        clips.AddIndex();
    }
}
