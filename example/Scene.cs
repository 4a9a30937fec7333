/*
 * Builds the game's scene by hand and steps it from typed commands. Build resets the engine and
 * registers the layers. It then makes the enemy, present, particle and player objects and turns
 * them into prefabs. After that it makes the scene objects that refer to them: spawners, pooler,
 * lanes, zones, music, menus and three weapons. Play parses one command line into per-player
 * actions, sets them on the Rewired players, and runs Engine.Step once per frame.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Rewired;
using TMPro;
using UnityEngine;

/// <summary>
/// Does the engine's part for the game: builds its scene in code, with the serialized fields that a
/// scene file would set, and steps it frame by frame from typed input.
/// </summary>
public class Scene
{
    public const float FrameTime = 1.0f / 60.0f;

    public int Frame { get; private set; }
    public Canvas JoinCanvas { get; private set; }

    /// <summary>
    /// Called after each frame, for the host to show what was drawn and played.
    /// </summary>
    public Action AfterFrame;

    public static Scene Build()
    {
        // Reset must come first, because every new GameObject adds itself to the engine's object
        // list. The layer table is filled next, before Make looks up layer names in it.
        Engine.Reset();
        // A layer's number is its place in this list, so Player is 1, Enemy 2 and Weapon 3.
        // GetMask("Enemy") gives 1 << 2 = 4.
        Engine.Layers.AddRange(new[] { "Default", "Player", "Enemy", "Weapon", "Present", "Present Zone", "End Zone" });

        Add<NativeAudioController>(Make("Native Audio", V(0, 0, 0)), "usableAudioClips", Enum.GetValues<AudioClipTypes>()
            .Select(t => new NativeAudioClips { audioType = t, audioClips = new[] { "Sounds/" + t + ".wav" } }).ToList());

        // The enemy sits on the Enemy layer and carries a CharacterController, which the physics
        // code treats as a box collider, so weapon rays masked to Enemy hit it.
        GameObject enemy = Make("Basic Enemy", V(0, 0, 0), null, "Basic Enemy", "Enemy");
        EnemyProperties enemyProps = enemy.AddComponent<EnemyProperties>();
        enemyProps.healthStatus = enemy.AddComponent<HealthStatus>();
        enemyProps.characterController = Add<CharacterController>(enemy, "size", V(0.8f, 1.6f, 0.8f));
        enemyProps.mainBody = Make("Body", V(0, 0, 0), enemy.transform).transform;
        enemyProps.leftHand = Make("Left Hand", V(-0.824f, -0.2f, 0), enemyProps.mainBody).transform;
        enemyProps.rightHand = Make("Right Hand", V(0.824f, -0.2f, 0), enemyProps.mainBody).transform;
        Transform holdPoint = Make("Present Hold Point", V(0, -0.2f, 0.7f), enemy.transform).transform;
        enemyProps.enemyMovementController = Add<EnemyMovementController>(enemy, "properties", enemyProps, "presentHoldPosition", holdPoint, "movementSpeed", 3f);
        enemyProps.enemyAnimationController = Add<EnemyAnimationController>(enemy, "properties", enemyProps, "animationSpeed", 4f, "handAnimationSpeed", 2f, "moveToPos", V(0, 0.2f, 0));

        GameObject present = Make("Present", V(0, 0, 0), null, "Present", "Present");
        GameObject countdown = Make("Countdown", V(0, 0.8f, 0), present.transform);
        countdown.AddComponent<Billboard>();
        PresentProperties presentProps = Add<PresentProperties>(present, "lifeTimeText", countdown.AddComponent<TextMeshProUGUI>());
        presentProps.presentCollider = Add<BoxCollider>(present, "size", V(0.6f, 0.8f, 0.6f));
        presentProps.leftHandGrabPoint = Make("Left Grab Point", V(-0.3f, 0, 0), present.transform).transform;
        presentProps.rightHandGrabPoint = Make("Right Grab Point", V(0.3f, 0, 0), present.transform).transform;

        GameObject particles = Make("Particle System", V(0, 0, 0), null, "Particle System");
        particles.AddComponent<ParticleSystem>();
        Add<ParticleSystemController>(particles, "lifeSpan", 1f);

        GameObject player = Make("Player", V(0, 0, 0), null, "Player", "Player");
        PlayerProperties props = player.AddComponent<PlayerProperties>();
        props.healthStatus = player.AddComponent<HealthStatus>();
        props.inputController = player.AddComponent<InputController>();
        props.characterController = Add<CharacterController>(player, "size", V(0.8f, 1, 0.8f));
        props.movementController = Add<MovementController>(player, "properties", props, "playerSpeed", 3f);
        props.animationController = Add<AnimationController>(player, "properties", props, "animationSpeed", 4f, "moveToPos", V(0, 0.15f, 0));
        props.weaponPickupController = Add<WeaponPickupController>(player, "properties", props);
        props.weaponShootController = Add<WeaponShootController>(player, "properties", props);
        Add<PauseController>(player, "properties", props);
        Add<RestartController>(player, "properties", props);
        props.audioController = Add<AudioController>(player, "audioSource", player.AddComponent<AudioSource>(), "usableAudioClips", new List<UsableAudioClips>());
        props.mainBody = Make("Body", V(0, 0, 0), player.transform).transform;
        props.head = Make("Head", V(0, 0.4f, 0), props.mainBody).transform;
        props.torso = Make("Torso", V(0, 0, 0), props.mainBody).transform;
        props.leftHand = Make("Left Hand", V(-0.824f, -0.2f, 0), props.mainBody).transform;
        props.rightHand = Make("Right Hand", V(0.824f, -0.2f, 0), props.mainBody).transform;
        props.cam = Make("Camera", V(0, 1.5f, -3), player.transform, "MainCamera").AddComponent<Camera>();

        // MakePrefab takes these four trees out of the scene's object list, so they get no Update
        // and FindGameObjectsWithTag misses them. The spawners and pooler below hold these
        // prefabs, and copies made by Instantiate join the scene as new objects.
        foreach (GameObject prefab in new[] { enemy, present, particles, player })
            Engine.MakePrefab(prefab);

        GameObject spectator = Make("Spectator Camera", V(0, 10, -10), null, "MainCamera");
        spectator.AddComponent<Camera>();
        Add<PlayerSpawner>(Make("Player Spawner", V(0, 0, 0)), "specCamera", spectator, "playerPrefab", player, "audioListener", Make("Audio Listener", V(0, 0, 0)).transform, "smoothFactor", 5f);
        Add<ObjectPooler>(Make("Object Pooler", V(0, 0, 0)), "itemsToPool", new[] { (enemy, 10), (present, 5), (particles, 3) }
            .Select(p => new ObjectPoolItem { objectToPool = p.Item1, amountToPool = p.Item2, shouldExpand = true }).ToList());

        // Three lanes face the present zone; the end zone lies just behind them.
        GameObject[] lanes = new[] { -4f, 0f, 4f }.Select(x => Make("Lane", V(x, 0.8f, 20))).ToArray();
        // Rotating 180 degrees about y turns each lane's forward from +z to -z, pointing from z =
        // 20 toward the present zone at z = 2.
        foreach (GameObject lane in lanes)
            lane.transform.Rotate(0, 180, 0);
        // The present zone box spans x -6 to 6, y 0 to 1 and z 1.5 to 2.5. The end zone spans z
        // 20.5 to 21.5, just past the lanes at z = 20.
        Add<BoxCollider>(Make("Present Zone", V(0, 0.5f, 2), null, "Untagged", "Present Zone"), "size", V(12, 1, 1));
        Add<BoxCollider>(Make("End Zone", V(0, 0.5f, 21), null, "Untagged", "End Zone"), "size", V(12, 1, 1));
        Scene scene = new Scene { JoinCanvas = Make("Join Canvas", V(0, 0, 0)).AddComponent<Canvas>() };
        EnemySpawner enemySpawner = Add<EnemySpawner>(Make("Enemy Spawner", V(3, 0, -0.8f)), "lanes", lanes, "enemySpawnTime", 1f,
            "timeInBetweenWaves", 5f, "canvas", scene.JoinCanvas);

        Add<BackgroundMusicController>(Make("Background Music", V(0, 0, 0)), "enemySpawner", enemySpawner, "musicVolume", 0.5f);
        Make("Pause Menu", V(0, 0, 0)).AddComponent<PauseMenu>();
        Make("FPS Display", V(0, 0, 0)).AddComponent<FPSDisplay>();
        // Each weapon box is 0.6 by 0.3 by 0.6, and the pickup reach is 1.5 by 1 by 1.5. A player
        // can take one when the centres are within 1.05 in x and z and the player's y lies between
        // -0.5 and 0.8.
        foreach (float x in new[] { -2f, -3.5f, 5.5f })
            Add<BoxCollider>(Make("Weapon", V(x, 0.15f, -0.8f), null, "Untagged", "Weapon"), "size", V(0.6f, 0.3f, 0.6f));
        return scene;
    }

    /// <summary>
    /// Runs "FRAMES [PLAYER:ACTION[=VALUE] ...]": FRAMES frames with those actions held, a button
    /// pressed down on the first frame only. False, and nothing run, for a line it can't read.
    /// </summary>
    public bool Play(string line)
    {
        // The whole line is parsed before any input changes, so a bad word leaves every player's
        // actions as they were. For "30 0:Horizontal=-1 1:Jump", frames is 30, player 0 holds
        // Horizontal at -1, and player 1 holds Jump at the default 1.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || !int.TryParse(words[0], out int frames) || frames < 0)
            return false;
        List<(Player player, int action, float value)> held = new List<(Player, int, float)>();
        foreach (string word in words.Skip(1))
        {
            // Splitting on both ':' and '=' gives two parts for PLAYER:ACTION and three when a
            // value follows. The float is parsed only when there are three parts, and with the
            // invariant culture, so 0.5 reads the same in any locale.
            string[] parts = word.Split(':', '=');
            int action = parts.Length < 2 ? -1 : Array.IndexOf(Player.ActionNames, parts[1]);
            float value = 1;
            if (action < 0 || parts.Length > 3 || !int.TryParse(parts[0], out int id) || id < 0 || id >= ReInput.players.playerCount
                || (parts.Length == 3 && !float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out value)))
                return false;
            held.Add((ReInput.players.GetPlayer(id), action, value));
        }

        // Every player is cleared first, so actions from the last line are dropped, and a button
        // held again counts as pressed down on this line's first frame.
        for (int i = 0; i < ReInput.players.playerCount; i++)
            ReInput.players.GetPlayer(i).Clear();
        foreach ((Player player, int action, float value) in held)
            player.SetAction(action, value);
        for (int i = 0; i < frames; i++)
        {
            // Frame is raised after the step, so AfterFrame reports the first frame run as 1. A
            // count of zero frames sets the input but steps nothing.
            Engine.Step(FrameTime);
            Frame++;
            AfterFrame?.Invoke();
        }
        return true;
    }

    static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);

    static GameObject Make(string name, Vector3 localPosition, Transform parent = null, string tag = "Untagged", string layer = "Default")
    {
        // Layers must be registered before Make runs, since NameToLayer gives -1 for a name not in
        // Engine.Layers.
        GameObject go = new GameObject(name) { tag = tag, layer = LayerMask.NameToLayer(layer) };
        go.transform.SetParent(parent);
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>
    /// Adds a component with its serialized fields set by name, as a scene file sets them.
    /// </summary>
    public static T Add<T>(GameObject go, params object[] fields) where T : Component, new()
    {
        T component = go.AddComponent<T>();
        // fields holds name, value pairs. A name that matches no instance field of T makes
        // GetField return null and SetValue throw, and an odd count reads past the array's end.
        for (int i = 0; i < fields.Length; i += 2)
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, fields[i + 1]);
        return component;
    }
}
