/*
 * Runs the whole round: a lobby, timed waves of pooled enemies, lives and game over. While
 * startGame is false it shows the canvas and, on each frame, scans a small box above the spawner
 * for players. The first such player to press interact starts wave one. During play, Update places
 * enemies at random lanes on a timer. Each enemy gets delegates back to UpdateEnemyCount and
 * UpdateLifeCount so it can report back. A new wave starts only after the last one is fully
 * counted down and the cooldown has run. At zero lives the game ends, and ResetStats returns
 * everything to the lobby state.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. PauseController and RestartController read it in their Start, so this Awake
    /// must run before those Start calls.
    /// </summary>
    public static EnemySpawner Instance;

    [SerializeField]
    private GameObject[] lanes;

    /// <summary>
    /// Seconds between spawn steps. It shrinks from wave 10 on, so Awake keeps a copy in
    /// startEnemySpawnTime for ResetStats to restore.
    /// </summary>
    [SerializeField]
    private float enemySpawnTime;
    private float startEnemySpawnTime;

    [SerializeField]
    private float enemyCount;
    private float enemySpawnTimer;

    [SerializeField]
    private bool GameOver = false;
    public bool IsGameOver => GameOver;

    [SerializeField]
    private int lives = 10;
    [SerializeField]
    private int maxLives = 10;

    [SerializeField]
    private int maxHealth = 1;

    [SpaceAttribute]
    [SerializeField]
    int waveNumber;

    [SerializeField]
    int enemiesToSpawn;
    [SerializeField]
    int enemiesToSpawnSimultaneously;
    int startEnemiesToSpawnSimultaneously;

    [SerializeField]
    private bool startGame = false;
    
    [SerializeField]
    private float timeInBetweenWaves = 30f;
    float timeInBetweenWavesTimer;

    /// <summary>
    /// True only in a started, unfinished game while some enemy of the wave is either still to
    /// spawn or not yet reported back.
    /// </summary>
    public bool IsInWave => ((enemiesToSpawn != 0 || enemyCount != 0) && !IsGameOver && startGame);

    [SpaceAttribute]
    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private AudioClip buttonActivateSound;

    [SerializeField]
    private AudioClip[] elfDeathNoises;
    
    [SerializeField]
    private AudioClip[] elfPresentNoises;

    [SpaceAttribute]
    [SerializeField]
    private Canvas canvas;

    /// <summary>
    /// Players inside the start box, keyed by collider. It is rebuilt from scratch each lobby frame
    /// by DetectPlayers.
    /// </summary>
    Dictionary<Collider, InputController> playerInfos = new Dictionary<Collider, InputController>();

    [SerializeField]
    private NativeAudioController nativeAudioController;

    /// <summary>
    /// Captures the starting values that ResetStats later restores, and primes both timers so the
    /// first spawn step and the first cooldown each wait one full interval.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        waveNumber = 0;
        enemiesToSpawn = 0;
        enemyCount = 0;
        lives = maxLives;
        startEnemySpawnTime = enemySpawnTime;
        startEnemiesToSpawnSimultaneously = enemiesToSpawnSimultaneously;
        enemySpawnTimer = enemySpawnTime;
        timeInBetweenWavesTimer = timeInBetweenWaves;
    }

    private void Start()
    {
        nativeAudioController = NativeAudioController.Instance;
    }

    private void Update()
    {
        if (startGame)
        {
            // Lives at or below zero. Game over is set only once. Time slows to half speed, and no
            // further spawning happens because the wave branch is skipped.
            if (!(lives > 0))
            {
                if (!GameOver)
                {
                    GameOver = true;
                    Time.timeScale = 0.5f;
                }
            }
            else
            {
                if (enemiesToSpawn > 0)
                {
                    // A spawn step fires when the timer runs out. The timer is not lowered on that
                    // frame, only reset at the end.
                    if (enemySpawnTimer <= 0f)
                    {
                        int laneToSpawn = Random.Range(0, lanes.Length);
                        // Takes an inactive object tagged "Basic Enemy" from the shared pool and
                        // moves it onto the chosen lane before activating it.
                        GameObject enemyGO = ObjectPooler.SharedInstance.GetPooledObject("Basic Enemy");
                        enemyGO.transform.position = lanes[laneToSpawn].transform.position;
                        enemyGO.transform.rotation = lanes[laneToSpawn].transform.rotation;
                        EnemyProperties enemyProperties = enemyGO.GetComponent<EnemyProperties>();
                        enemyProperties.healthStatus.health = maxHealth;
                        enemyGO.SetActive(true);
                        // Reassigned on every spawn because pooled enemies are reused and must
                        // call back into this spawner.
                        enemyProperties.uecDelegate = new EnemyProperties.UpdateEnemyCount(UpdateEnemyCount);
                        enemyProperties.ulcDelegate = new EnemyProperties.UpdateLifeCount(UpdateLifeCount);
                        enemiesToSpawn--;

                        if (enemiesToSpawnSimultaneously > 0)
                        {
                            // Random.Range with int bounds excludes the upper bound, so this is a
                            // 50% chance of a burst. Example: with 2 simultaneous and 5 left, the
                            // step places 1 + 2 enemies and leaves 2.
                            if (Random.Range(0, 2) == 1)
                            {
                                for (int i = 0; i < enemiesToSpawnSimultaneously; i++)
                                {
                                    // Stops the burst early so the wave never places more than its
                                    // size.
                                    if (!(enemiesToSpawn > 0))
                                        break;
                                    laneToSpawn = Random.Range(0, lanes.Length);
                                    enemyGO = ObjectPooler.SharedInstance.GetPooledObject("Basic Enemy");
                                    enemyGO.transform.position = lanes[laneToSpawn].transform.position;
                                    enemyGO.transform.rotation = lanes[laneToSpawn].transform.rotation;
                                    enemyProperties = enemyGO.GetComponent<EnemyProperties>();
                                    enemyProperties.healthStatus.health = maxHealth;
                                    enemyGO.SetActive(true);
                                    enemyProperties.uecDelegate = new EnemyProperties.UpdateEnemyCount(UpdateEnemyCount);
                                    enemyProperties.ulcDelegate = new EnemyProperties.UpdateLifeCount(UpdateLifeCount);
                                    enemiesToSpawn--;
                                }
                            }
                        }

                        enemySpawnTimer = enemySpawnTime;
                    }
                    else
                        enemySpawnTimer -= Time.deltaTime;
                }
                else
                {
                    // Waits until every enemy of the wave has reported back, then counts down the
                    // cooldown before the next wave.
                    if(enemyCount == 0)
                    {
                        if(timeInBetweenWavesTimer <= 0f)
                        {
                            waveNumber++;
                            // Wave size grows by three each wave from wave 1's ten, e.g. wave 4
                            // spawns 10 + 3 * 3 = 19.
                            enemiesToSpawn = 10 + (waveNumber - 1) * 3;
                            // Set in full up front, so the wave counts as still running while its
                            // enemies are being placed.
                            enemyCount = enemiesToSpawn;

                            // Waves 3, 6, 9 and so on each allow one more enemy per burst.
                            if (waveNumber % 3 == 0)
                                enemiesToSpawnSimultaneously += 1;

                            if(waveNumber >= 10)
                            {
                                // Each wave from 10 on shortens the interval by 0.01 s. Example:
                                // with a 2 s start, wave 12 spawns every 1.97 s.
                                enemySpawnTime -= 0.01f;
                            }

                            timeInBetweenWavesTimer = timeInBetweenWaves;
                        }
                        else
                            timeInBetweenWavesTimer -= Time.deltaTime;
                    }
                }
            }
        }
        else
        {
            // Lobby branch: re-enables the canvas, for example after ResetStats.
            if (!canvas.enabled)
                canvas.enabled = true;
            
            DetectPlayers();
            // Only the first detected player pressing interact is acted on. The break keeps one
            // press from starting several waves.
            foreach (var click in playerInfos)
            {
                if (click.Value.InteractButton)
                {
                    nativeAudioController.PlayAudioClip(AudioClipTypes.BUTTON_PRESS);

                    canvas.enabled = false;
                    startGame = true;
                    // Wave one starts at once with ten enemies and skips the cooldown, which
                    // applies only between later waves.
                    waveNumber++;
                    enemiesToSpawn = 10;
                    enemyCount = enemiesToSpawn;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Lives stop at zero, but the sound plays on every call.
    /// </summary>
    private void UpdateLifeCount()
    {
        if (lives > 0)
            lives--;
        nativeAudioController.PlayAudioClip(AudioClipTypes.ELF_PRESENT);
    }

    private void UpdateEnemyCount()
    {
        if(enemyCount > 0)
            enemyCount--;
        nativeAudioController.PlayAudioClip(AudioClipTypes.ELF_DEATH);
    }

    /// <summary>
    /// Box centre is 0.25 above the spawner. Half extents of 0.6, 0.25, 0.6 give a 1.2 by 0.5 by
    /// 1.2 box, the same one OnDrawGizmos draws. Only colliders on the Player layer that carry an
    /// InputController are kept.
    /// </summary>
    private void DetectPlayers()
    {
        playerInfos.Clear();
        Collider[] detectedPlayerColliders = Physics.OverlapBox(transform.position + new Vector3(0, 0.25f, 0), new Vector3(1.2f, 0.5f, 1.2f) / 2, Quaternion.identity, LayerMask.GetMask("Player"));

        foreach (var item in detectedPlayerColliders)
        {
            if (!playerInfos.ContainsKey(item))
            {
                if (item.TryGetComponent<InputController>(out InputController controller))
                {
                    playerInfos.Add(item, controller);
                }
            }
        }
    }

    /// <summary>
    /// Returns to the lobby: restores the Awake-time values, clears game over and restores normal
    /// time speed. FindGameObjectsWithTag finds only active objects, so this deactivates every live
    /// enemy and present, which makes pooled enemies available to the pool again.
    /// </summary>
    public void ResetStats()
    {
        lives = maxLives;
        waveNumber = 0;
        enemiesToSpawn = 0;
        enemyCount = 0;
        enemySpawnTime = startEnemySpawnTime;
        enemiesToSpawnSimultaneously = startEnemiesToSpawnSimultaneously;
        enemySpawnTimer = enemySpawnTime;
        timeInBetweenWavesTimer = timeInBetweenWaves;
        startGame = false;
        GameOver = false;
        Time.timeScale = 1;

        var enemies = GameObject.FindGameObjectsWithTag("Basic Enemy");
        foreach (var enemy in enemies)
        {
            enemy.SetActive(false);
        }

        var presents = GameObject.FindGameObjectsWithTag("Present");
        foreach (var present in presents)
        {
            present.SetActive(false);
        }
    }

    void OnDrawGizmos()
    {
        if (!startGame)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireCube(transform.position + new Vector3(0, 0.25f, 0), new Vector3(1.2f, 0.5f, 1.2f));
        }
    }

    /// <summary>
    /// Drawn only once at least one player has joined. The HUD is a strip 2% of screen height tall.
    /// Example: at 1080 px high the font is 2160 / 60 = 36.
    /// </summary>
    void OnGUI()
    {
        if (PlayerSpawner.Instance.PlayerCount > 0)
        {
            int screenW = Screen.width;
            int screenH = Screen.height;
            GUIStyle style = new GUIStyle();
            if (!GameOver)
            {
                Rect rect = new Rect(0, 0, screenW, screenH * 2 / 100);
                style.alignment = TextAnchor.UpperCenter;
                style.fontSize = screenH * 2 / 60;
                style.normal.textColor = Color.green;
                // Placeholders are out of order on purpose: {3} is enemyCount and {2} is the
                // cooldown timer.
                string text = string.Format("Wave: {0}  Enemies: {1}  Enemies Count: {3}  Wave Cooldown: {2:.0.}  Lives: {4}", waveNumber, enemiesToSpawn, timeInBetweenWavesTimer, enemyCount, lives);
                GUI.Label(rect, text, style);
            }
            else
            {
                Rect rect = new Rect(0, 0, screenW, screenH);
                style.alignment = TextAnchor.MiddleCenter;
                style.fontSize = screenH * 2 / 20;
                style.normal.textColor = Color.red;
                string text = string.Format("GAME OVER\nPress U to restart");
                GUI.Label(rect, text, style);
            }
        }


    }
}
