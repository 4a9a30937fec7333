/*
 * Plays whole rounds through script lines given to scene.Play: a frame count, then optional
 * per-player actions such as "0:Horizontal=1" held over those frames. Each test gets a freshly
 * built scene from the field initializer, because xUnit makes a new instance per test. Assertions
 * read what a player sees or hears: labels joined into Screen, objects found by tag, and file
 * names from AndroidNativeAudio.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// What the players do in a round, through the scene as the example builds it and steps it.
/// </summary>
public class SceneTests
{
    readonly Scene scene = Scene.Build();

    /// <summary>
    /// Joining with " | " lets one Contains check a whole HUD line, such as "Wave: 1  Enemies: 10
    /// Enemies Count: 10".
    /// </summary>
    static string Screen => string.Join(" | ", Engine.Labels);
    static GameObject[] Players => GameObject.FindGameObjectsWithTag("Player");
    static PlayerProperties Player0 => Players[0].GetComponent<PlayerProperties>();
    static GameObject[] Enemies => GameObject.FindGameObjectsWithTag("Basic Enemy");
    /// <summary>
    /// Only file names are kept; the volume half of each record is dropped.
    /// </summary>
    static string[] Sounds => AndroidNativeAudio.played.Select(p => p.file).ToArray();

    static bool Holding(GameObject enemy) => enemy.GetComponent<EnemyMovementController>().holdingPresent;

    void Play(params string[] lines)
    {
        foreach (string line in lines)
            Assert.True(scene.Play(line));
    }

    /// <summary>
    /// The 10000-iteration cap turns a condition that never holds into a failed assert rather than
    /// a hang. The default line steps one idle frame.
    /// </summary>
    void PlayUntil(Func<bool> done, string line = "1")
    {
        for (int i = 0; i < 10000 && !done(); i++)
            Play(line);
        Assert.True(done());
    }

    void WalkTo(float x)
    {
        float from = Players[0].transform.position.x;
        // Frames = distance / 3 / frame time, matching the walking speed of 3 units a second. At
        // 16.7 ms a frame, going from 0 to -1.2 takes 0.4 s, which is 24 frames of Horizontal=-1.
        Play($"{(int)MathF.Round(MathF.Abs(x - from) / 3 / Scene.FrameTime)} 0:Horizontal={(x > from ? 1 : -1)}");
    }

    /// <summary>
    /// Player 0 joins, walks into the join box and presses Interact.
    /// </summary>
    void StartWave() => Play("1 0:Interact", "60 0:Horizontal=1", "1 0:Interact");

    /// <summary>
    /// The nearest enemy down the middle lane, in front of the player.
    /// </summary>
    static GameObject MiddleLaneEnemy => Enemies.Where(e => MathF.Abs(e.transform.position.x) < 0.1f).OrderBy(e => e.transform.position.z).FirstOrDefault();

    [Fact]
    public void InteractJoinsEachPlayerOnceAndSplitsTheScreen()
    {
        Play("1");
        Assert.Contains("Press U to Join", Engine.Labels);
        Play("1 0:Interact");
        Assert.DoesNotContain("Press U to Join", Engine.Labels);
        Assert.Equal(new Rect(0, 0, 1, 1), Player0.cam.rect);

        // Player 0 pressing Interact again adds no one, so the two players split the screen into
        // top and bottom halves.
        Play("1 1:Interact", "1 0:Interact");
        Assert.Equal(new[] { new Rect(0, 0.5f, 1, 0.5f), new Rect(0, 0, 1, 0.5f) }, Players.Select(p => p.GetComponent<PlayerProperties>().cam.rect));
    }

    [Fact]
    public void ALineThatCantBeReadRunsNothing()
    {
        // Each line is malformed: no count, a negative count, a player out of range, an unknown
        // action, a non-numeric value, and an action missing. Frame stays 0, so no line stepped
        // anything.
        foreach (string line in new[] { "x", "-1", "1 4:Interact", "1 0:Fly", "1 0:Horizontal=up", "1 0" })
            Assert.False(scene.Play(line));
        Assert.Equal(0, scene.Frame);
    }

    [Fact]
    public void PlayersWalkSprintAndJump()
    {
        Play("1 0:Interact", "30");
        Vector3 start = Players[0].transform.position;
        // 20 frames at full tilt move 1 unit, which is 3 units a second.
        Play("20 0:Vertical=1");
        Assert.Equal(start.z + 1, Players[0].transform.position.z, 3);

        // Sprinting for 60 frames adds 6 more units, twice the walking speed, for 7 in all.
        Play("60 0:Vertical=1 0:Sprint");
        Assert.True(Player0.movementController.IsSprinting);
        Assert.Equal(start.z + 7, Players[0].transform.position.z, 3);
        Play("70 0:Vertical=1");
        Assert.False(Player0.movementController.IsSprinting);

        // 20 frames after a jump the player is over half a unit up; 120 more frames bring it back
        // to the start height.
        Play("1 0:Jump", "20");
        Assert.True(Players[0].transform.position.y > start.y + 0.5f);
        Play("120");
        Assert.Equal(start.y, Players[0].transform.position.y, 3);

        // Partial tilt walks at a fifth of its own value: half tilt goes at a tenth of full speed.
        Vector3 landed = Players[0].transform.position;
        // 20 frames are a third of a second; at 0.3 units a second that gives 0.1.
        Play("20 0:Vertical=0.5");
        Assert.Equal(landed.z + 0.1f, Players[0].transform.position.z, 3);
    }

    [Fact]
    public void InteractInTheJoinBoxStartsWaveOne()
    {
        // Interact outside the join box only joins, so the join canvas stays up.
        Play("1 0:Interact", "1 0:Interact");
        Assert.True(scene.JoinCanvas.enabled);
        // Sixty frames to the right reach the join box. Interact there plays the button sound and
        // starts wave one with ten enemies.
        Play("60 0:Horizontal=1", "1 0:Interact");
        Assert.Equal("Sounds/BUTTON_PRESS.wav", Sounds.Single(s => s != "Sounds/SNOW_FOOTSTEP.wav"));
        Assert.False(scene.JoinCanvas.enabled);
        Assert.Contains("Wave: 1  Enemies: 10  Enemies Count: 10", Screen);
    }

    [Fact]
    public void AnUnopposedEnemyCarriesAPresentFromTheZoneIntoTheEndZone()
    {
        StartWave();
        // The first enemy to hold a present picked it up around z = 3.
        PlayUntil(() => Enemies.Any(Holding));
        GameObject raider = Enemies.First(Holding);
        Assert.InRange(raider.transform.position.z, 2.5f, 3.5f);
        GameObject present = GameObject.FindGameObjectsWithTag("Present").Single();
        Transform countdown = ((TextMeshProUGUI)typeof(PresentProperties).GetField("lifeTimeText", BindingFlags.Instance | BindingFlags.NonPublic)
            .GetValue(present.GetComponent<PresentProperties>())).transform;
        Play("1");
        Assert.True(countdown.forward == (Camera.main.transform.position - countdown.position).normalized);

        // Left unopposed, the raider is disabled past z = 19 along with its present. Its escape
        // drops the count to 9 and lives from 10 to 9, and the present sound is next to last.
        PlayUntil(() => !raider.activeSelf);
        Assert.True(raider.transform.position.z > 19);
        Assert.False(present.activeSelf);
        Assert.Contains("Enemies Count: 9  Wave Cooldown: 5.0  Lives: 9", Screen);
        Assert.Equal("Sounds/ELF_PRESENT.wav", Sounds[^2]);
    }

    [Fact]
    public void AnArmedPlayerShootsDownTheLaneAndTheDeadEnemyDropsItsPresent()
    {
        StartWave();
        // At the start spot Interact picks up nothing.
        Play("1 0:Interact");
        Assert.False(Player0.weaponPickupController.HasWeapon);
        WalkTo(0);
        PlayUntil(() => MiddleLaneEnemy != null);
        GameObject unhurt = MiddleLaneEnemy;
        // Unarmed, Shoot leaves the enemy alive.
        Play("1 0:Shoot");
        Assert.True(unhurt.activeSelf);

        WalkTo(-1.2f);
        Play("1 0:Interact");
        Assert.True(Player0.weaponPickupController.HasWeapon);
        WalkTo(0);
        PlayUntil(() => MiddleLaneEnemy != null && Holding(MiddleLaneEnemy));
        GameObject target = MiddleLaneEnemy;
        PresentProperties present = GameObject.FindGameObjectsWithTag("Present").Select(p => p.GetComponent<PresentProperties>())
            .OrderBy(p => Vector3.Distance(p.transform.position, target.transform.position)).First();
        int sounds = Sounds.Length;
        // An armed shot disables the enemy at once, spawns one particle system and adds only the
        // death sound. The present falls to y = 0.15 with its collider enabled.
        Play("1 0:Shoot");
        Assert.False(target.activeSelf);
        Assert.StartsWith("Particle System at", Engine.Played.Single());
        Assert.Equal("Sounds/ELF_DEATH.wav", Sounds.Skip(sounds).Single());
        Assert.Equal(0.15f, present.transform.position.y, 3);
        Assert.True(present.presentCollider.enabled);

        // Shooting every enemy that comes down the lane, nobody takes the present: it vanishes.
        int frames = 0;
        // Capped at 200 frames; the present goes after 180 to 182, about three seconds at 16.7 ms
        // a frame.
        for (; frames < 200 && present.gameObject.activeSelf; frames++)
            Play("1 0:Shoot");
        Assert.InRange(frames, 180, 182);
    }

    [Fact]
    public void AfterTheCooldownWaveTwoHasThirteenEnemies()
    {
        StartWave();
        WalkTo(-1.2f);
        Play("1 0:Interact");
        WalkTo(0);
        PlayUntil(() => MiddleLaneEnemy != null);
        // Only one shot is fired. The test then idles and checks the game is still on when wave
        // one's count reaches zero.
        Play("1 0:Shoot");
        PlayUntil(() => Screen.Contains("Wave: 1  Enemies: 0  Enemies Count: 0"));
        Assert.DoesNotContain("GAME OVER", Screen);
        PlayUntil(() => Screen.Contains("Wave: 2"));
        // Wave two has three more enemies than wave one's ten; wave three below has three more
        // again.
        Assert.Contains("Wave: 2  Enemies: 13  Enemies Count: 13", Screen);
    }

    /// <summary>
    /// The pattern needs a digit right after "Enemies: ", so it skips "Enemies Count:" and reads
    /// the number still to spawn.
    /// </summary>
    static int EnemiesToSpawn => int.Parse(Regex.Match(Screen, @"Enemies: (\d+)").Groups[1].Value);

    [Fact]
    public void LosingEveryLifeEndsTheGameAndInteractRestartsIt()
    {
        // Three armed players, one a lane, hold off waves 1 and 2; from wave 3 up to two enemies
        // spawn a tick. Then they stop shooting.
        Play("1 0:Interact", "1 1:Interact", "1 2:Interact", "30", "72 1:Horizontal=-1", "1 1:Interact", "10 1:Horizontal=-1", "42 0:Horizontal=-1",
            "1 0:Interact", "108 2:Horizontal=1", "1 2:Interact", "30 2:Horizontal=-1", "100 0:Horizontal=1", "1 0:Interact", "60 0:Horizontal=-1");
        // All three players shoot every frame until wave three, which opens with sixteen enemies
        // and lives still at 10.
        PlayUntil(() => Screen.Contains("Wave: 3"), "1 0:Shoot 1:Shoot 2:Shoot");
        Assert.Contains("Wave: 3  Enemies: 16  Enemies Count: 16  Wave Cooldown: 5.0  Lives: 10", Screen);
        // Once the game is over, Time.timeScale is 0.5, and Menu leaves it there.
        PlayUntil(() => Screen.Contains("GAME OVER"));
        Assert.Equal(0.5f, Time.timeScale);
        Play("1 0:Menu");
        Assert.Equal(0.5f, Time.timeScale);

        // Interact restarts the game: full speed, every enemy and present gone, wave 0 and lives
        // 10.
        Play("1 0:Interact");
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(Enemies);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Present"));
        Assert.Contains("Wave: 0  Enemies: 0  Enemies Count: 0  Wave Cooldown: 5.0  Lives: 10", Screen);

        // The new game spawns one enemy a tick again.
        Play("60 0:Horizontal=1", "1 0:Interact");
        // Each idle frame may lower the to-spawn count by at most one.
        for (int left = EnemiesToSpawn; left > 0; left = EnemiesToSpawn)
        {
            Play("1");
            Assert.InRange(left - EnemiesToSpawn, 0, 1);
        }
    }

    [Fact]
    public void MenuPausesTheGameAndItsSoundAndMenuAgainResumes()
    {
        // Menu sets Time.timeScale to 0, shows Paused, and pauses native sound and the playing
        // music track.
        Play("1 0:Interact", "30", "1 0:Menu");
        Vector3 at = Players[0].transform.position;
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("Paused", Engine.Labels);
        Assert.True(AndroidNativeAudio.paused);
        Assert.True(ANAMusic.tracks.Single(t => t.playing).paused);
        // Input while paused leaves the player exactly where it was.
        Play("30 0:Horizontal=1");
        Assert.True(Players[0].transform.position == at);

        Play("1 0:Menu");
        Assert.Equal(1, Time.timeScale);
        Assert.DoesNotContain("Paused", Engine.Labels);
        Assert.False(AndroidNativeAudio.paused);
        Assert.False(ANAMusic.tracks.Single(t => t.playing).paused);
    }

    [Fact]
    public void PrepMusicFadesInFirstAndAStartingWaveFadesItOutForTheWaveTrack()
    {
        // After 60 frames the looping prep track has risen to about 0.04, while the wave track is
        // not playing.
        Play("60");
        ANAMusic.Track prep = ANAMusic.tracks.Single(t => t.file.EndsWith("Silent Dark Night.mp3"));
        ANAMusic.Track wave = ANAMusic.tracks.Single(t => t.file.EndsWith("Jingle All the Way.mp3"));
        Assert.True(prep.playing && prep.looping);
        Assert.Equal(0.04f, prep.volume, 2);
        Assert.False(wave.playing);

        StartWave();
        // Starting a wave doesn't cut the prep track: it keeps rising to 0.5, and 60 frames later
        // it is down to 0.45 to 0.47.
        PlayUntil(() => prep.volume >= 0.5f);
        Play("60");
        Assert.InRange(prep.volume, 0.45f, 0.47f);
        // The wave track starts only once prep has faded to about zero, then rises to 0.5.
        PlayUntil(() => wave.playing);
        Assert.InRange(prep.volume, -0.01f, 0);
        PlayUntil(() => wave.volume >= 0.5f);
    }

    [Fact]
    public void WalkingBobsTheBodyWithFootstepsAndSwingsTheHandsUnlessAWeaponIsHeld()
    {
        Play("1 0:Interact", "30", "10 0:Horizontal=-1");
        Assert.True(Player0.mainBody.localPosition.y > 0);
        Vector3 hand = Player0.leftHand.localPosition;
        Play("60 0:Horizontal=-1");
        // Seventy frames of walking give three footsteps, and the left hand has moved.
        Assert.Equal(3, Sounds.Count(s => s == "Sounds/SNOW_FOOTSTEP.wav"));
        Assert.True(Player0.leftHand.localPosition != hand);

        Play("60");
        // Sixty idle frames return the hand and body exactly to rest.
        Assert.True(Player0.leftHand.localPosition == new Vector3(-0.824f, -0.2f, 0));
        Assert.True(Player0.mainBody.localPosition == Vector3.zero);
        // Interact here picks up the weapon; walking with it leaves the left hand at rest.
        Play("1 0:Interact", "30 0:Horizontal=1");
        Assert.True(Player0.weaponPickupController.HasWeapon);
        Assert.True(Player0.leftHand.localPosition == new Vector3(-0.824f, -0.2f, 0));
    }

    [Fact]
    public void TheFpsLabelShowsTheSmoothedFrameTime()
    {
        Play("120");
        // After 120 fixed steps the smoothed label reads 16.7 ms, 60 fps.
        Assert.Contains("16.7 ms (60 fps)", Engine.Labels);
    }
}
