/*
 * One sound category: file names loaded into Android native audio ids, plus a cursor choosing
 * which file plays next, either in turn or at random.
 */
using UnityEngine;

[System.Serializable]
public class NativeAudioClips
{
    public int index;
    public AudioClipTypes audioType;
    public string[] audioClips;

    public float volume = 1;

    public bool useRandomIndex = false;

    public int[] fileIds;

    public void InitializeSoundFiles()
    {
        fileIds = new int[audioClips.Length];

        for (int i = 0; i < audioClips.Length; i++)
        {
            // Ids line up with audioClips by position, which index relies on.
            fileIds[i] = AndroidNativeAudio.load(audioClips[i]);
        }
    }

    public void AddIndex()
    {
        if (useRandomIndex)
        {
            // Random choice may repeat the same clip.
            index = Random.Range(0, audioClips.Length);
        }
        else
        {
            index++;
            // Round-robin wraps. Example: with 3 clips, index 2 goes to 0.
            if (index >= audioClips.Length)
            {
                index = 0;
            }
        }
    }
}
