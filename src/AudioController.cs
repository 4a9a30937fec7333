/*
 * Plays sound effects by category. Start indexes the inspector list by audioType. PlayAudioClip
 * then looks up a category, plays its current clip as a one-shot at that category's volume and
 * advances its index. An unknown category is ignored.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    [SerializeField]
    private AudioSource audioSource;

    [SerializeField]
    private List<UsableAudioClips> usableAudioClips;
    private Dictionary<AudioClipTypes, UsableAudioClips> audioClipDict = new Dictionary<AudioClipTypes, UsableAudioClips>();

    private void Start()
    {
        foreach (UsableAudioClips uac in usableAudioClips)
        {
            // Dictionary.Add throws on a repeated audioType, so each category may appear only once
            // in the list.
            audioClipDict.Add(uac.audioType, uac);
        }
    }

    private void Update()
    {
    }

    public void PlayAudio(AudioClip audioClip, float volume)
    {
        audioSource.PlayOneShot(audioClip, volume);
    }

    public void PlayAudioClip(AudioClipTypes audioClipType)
    {
        if (!audioClipDict.ContainsKey(audioClipType))
            return;

        UsableAudioClips uac = audioClipDict[audioClipType];
        PlayAudio(uac.audioClips[uac.index], uac.volume);
        uac.AddIndex();
    }
}

[System.Serializable]
public class UsableAudioClips
{
    public int index;
    public AudioClipTypes audioType;

    public AudioClip[] audioClips;
    public float volume = 1.0f;

    public bool useRandomIndex = false;

    /// <summary>
    /// Sequential mode wraps around (with 3 clips, index 2 becomes 0). Random mode may pick the
    /// same clip again.
    /// </summary>
    public void AddIndex()
    {
        if (useRandomIndex)
        {
            index = Random.Range(0, audioClips.Length);
            return;
        }

        index++;

        if (index >= audioClips.Length)
        {
            index = 0;
        }
    }
}
