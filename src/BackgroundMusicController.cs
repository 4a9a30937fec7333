/*
 * Cross-fades background music between a preparation track and a wave track, following the
 * spawner's wave state. Both tracks load asynchronously in Awake, and Update does nothing until
 * both load callbacks have set their flags. A switch fades the current track down to zero, swaps
 * to the other track and starts it looping, then fades that track up to musicVolume.
 */
using UnityEngine;

public class BackgroundMusicController : MonoBehaviour
{
    [SerializeField]
    private EnemySpawner enemySpawner;
    [SerializeField]
    private bool isPrepMusicLoaded = false;
    [SerializeField]
    private bool isWaveMusicLoaded = false;

    [SerializeField]
    private int prepMusicId = 0;
    [SerializeField]
    private int waveMusicId = 0;
    [SerializeField]
    private float musicVolume;

    private bool musicReset = false;
    private float volume;
    private bool volUp = false;
    private AudioClip clipToChangeTo;
    private int musicIdToUse = 0;

    private void Awake()
    {
        volume = 0.0f;

        // Starting with musicReset true, volume 0 and the wave track selected makes the first
        // update reach zero at once. It then swaps to the preparation track and fades it in.
        musicReset = true;
        prepMusicId = ANAMusic.load("Background Music/Silent Dark Night.mp3", false, false, (int musicId) => {
            ANAMusic.setVolume(musicId, volume);
            isPrepMusicLoaded = true;
        });

        waveMusicId = ANAMusic.load("Background Music/Jingle All the Way.mp3", false, false, (int musicId) => {
            ANAMusic.setVolume(musicId, volume);
            isWaveMusicLoaded = true;
        });

        musicIdToUse = waveMusicId;
    }

    private void Update()
    {
        if (isPrepMusicLoaded && isWaveMusicLoaded)
        {
            if (enemySpawner.IsInWave)
            {
                if (musicIdToUse != waveMusicId && !musicReset)
                {
                    musicReset = true;
                }
            }
            else
            {
                if (musicIdToUse != prepMusicId && !musicReset)
                {
                    musicReset = true;
                }
            }

            if (musicReset)
            {
                // The rate is 1/25 per second each way, so reaching a musicVolume of 0.4 takes 10
                // seconds.
                if (volUp)
                    volume += Time.deltaTime / 25.0f;
                else
                    volume -= Time.deltaTime / 25.0f;

                ANAMusic.setVolume(musicIdToUse, volume);

                if (volume <= 0.0f)
                {
                    volUp = true;
                    volume = 0.0f;

                    // This toggles to the other track rather than choosing by wave state. If the
                    // result does not match the spawner, the checks above start another fade once
                    // this one finishes.
                    if (musicIdToUse == prepMusicId)
                        musicIdToUse = waveMusicId;
                    else if (musicIdToUse == waveMusicId)
                        musicIdToUse = prepMusicId;

                    ANAMusic.play(musicIdToUse);
                    ANAMusic.setLooping(musicIdToUse, true);
                }
                else if (volume >= musicVolume)
                {
                    volUp = false;
                    musicReset = false;
                    volume = musicVolume;
                }
            }
        }
    }
}
