/*
 * Tests single components (input reading, object pooling and both audio controllers) on
 * GameObjects made directly and advanced with Engine.Step. The engine, the Rewired players and
 * AndroidNativeAudio's records are static. So the constructor resets the engine before each test,
 * and the assembly attribute stops tests from running in parallel over that shared state.
 */
using System.Collections.Generic;
using System.Linq;
using Rewired;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The rules that play rests on, through the game's own classes on objects as the engine runs them.
/// </summary>
public class RuleTests
{
    public RuleTests()
    {
        Engine.Reset();
    }

    [Fact]
    public void InputDropsTheDeadzoneScalesPartialInputAndSeesButtonsGoDown()
    {
        InputController input = new GameObject("Input").AddComponent<InputController>();
        Engine.Step(Scene.FrameTime);
        Player player = ReInput.players.GetPlayer(0);
        // Worked values: 0.05 on action 0 falls inside the deadzone and reads 0. -0.5 on action 1
        // reads -0.1, a fifth of it. 0.6 on action 6 gives mouse x 0.3, while -1 on action 7
        // passes through whole.
        player.SetAction(0, 0.05f);
        player.SetAction(1, -0.5f);
        player.SetAction(6, 0.6f);
        player.SetAction(7, -1);
        player.SetAction(2, 1);
        Assert.Equal(0, input.AxisRaw.x);
        Assert.Equal(-0.1f, input.AxisRaw.z, 5);
        Assert.Equal(-0.1f, input.Axis.z, 5);
        Assert.Equal(0.3f, input.MousePosition.x, 5);
        Assert.Equal(-1, input.MousePosition.y);
        Assert.True(input.JumpButton);

        // Action 2 is still set to 1, yet jump now reads false: it counts only on the frame the
        // button goes down.
        Engine.Step(Scene.FrameTime);
        Assert.False(input.JumpButton);
        // No step in between: the axis follows the current value, and a full 1 is not scaled.
        player.SetAction(1, 1);
        Assert.Equal(1, input.AxisRaw.z);
    }

    [Fact]
    public void PoolReusesAnInactiveObjectByTagAndGrowsOnlyWhenItMayExpand()
    {
        GameObject enemy = new GameObject("Enemy") { tag = "Enemy" };
        GameObject present = new GameObject("Present") { tag = "Present" };
        Engine.MakePrefab(enemy);
        Engine.MakePrefab(present);
        ObjectPooler pooler = new GameObject("Pooler").AddComponent<ObjectPooler>();
        pooler.itemsToPool = new List<ObjectPoolItem>
        {
            new ObjectPoolItem { objectToPool = enemy, amountToPool = 1, shouldExpand = true },
            new ObjectPoolItem { objectToPool = present, amountToPool = 1, shouldExpand = false }
        };
        Engine.Step(Scene.FrameTime);

        GameObject first = pooler.GetPooledObject("Enemy");
        // Until it is activated, the same inactive object is handed back each time.
        Assert.Same(first, pooler.GetPooledObject("Enemy"));
        first.SetActive(true);
        // The only Enemy is now active and shouldExpand is set, so a new Enemy is added: one
        // Enemy, one Present and the new one make three.
        GameObject grown = pooler.GetPooledObject("Enemy");
        Assert.NotSame(first, grown);
        Assert.Equal("Enemy", grown.tag);
        Assert.Equal(3, pooler.pooledObjects.Count);

        // The Present item may not expand, so with its one object active the lookup yields null.
        pooler.GetPooledObject("Present").SetActive(true);
        Assert.Null(pooler.GetPooledObject("Present"));
    }

    [Fact]
    public void AudioControllersPlayEachTypesClipsInTurnAndNothingForATypeWithoutClips()
    {
        GameObject go = new GameObject("Audio");
        AudioClip[] clips = { new AudioClip { name = "a" }, new AudioClip { name = "b" } };
        AudioController audio = Scene.Add<AudioController>(go, "audioSource", go.AddComponent<AudioSource>(), "usableAudioClips",
            new List<UsableAudioClips> { new UsableAudioClips { audioType = AudioClipTypes.ELF_DEATH, audioClips = clips } });
        NativeAudioController native = Scene.Add<NativeAudioController>(go, "usableAudioClips",
            new List<NativeAudioClips> { new NativeAudioClips { audioType = AudioClipTypes.ELF_DEATH, audioClips = new[] { "a.wav", "b.wav" }, volume = 0.5f } });
        Engine.Step(Scene.FrameTime);

        // Three plays over two clips wrap round to the first: a, b, a, in both controllers.
        for (int i = 0; i < 3; i++)
        {
            audio.PlayAudioClip(AudioClipTypes.ELF_DEATH);
            native.PlayAudioClip(AudioClipTypes.ELF_DEATH);
        }
        // BUTTON_PRESS has no clip list, so neither call records anything.
        audio.PlayAudioClip(AudioClipTypes.BUTTON_PRESS);
        native.PlayAudioClip(AudioClipTypes.BUTTON_PRESS);

        Assert.Equal(new[] { "a at 1", "b at 1", "a at 1" }, Engine.Played);
        Assert.Equal(new[] { ("a.wav", 0.5f), ("b.wav", 0.5f), ("a.wav", 0.5f) }, AndroidNativeAudio.played);
        Assert.Equal(32, AndroidNativeAudio.poolSize);
    }
}
