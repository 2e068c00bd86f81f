/*
 * Exercises the pools of CPoolerManager, CAudioManager's 3D sounds and CTimer. Objects are taken
 * from pools by id and go back deactivated, and the next use of the same id hands back the same
 * object. Particles and sounds return on their own when their time ends, measured here in 1/30 s
 * frames.
 */
using UnityEngine;
using Xunit;

/// <summary>Jobs 13 to 16: the pools of CPoolerManager and CTimer.</summary>
public class PoolTests : EngineTest
{
    static CPoolerManager Pools { get { return CPoolerManager.Instance; } }

    [Fact]
    public void NonLoopingParticleReturnsAfterItsDurationAndIsReused()
    {
        // FX_Blood is still active at 25 frames and has returned by 35, so it lasts between about
        // 0.83 and 1.17 s. Its next use gives back the same instance.
        GameObject blood = Pools.UseParticle(new Vector3(1, 2, 3), "FX_Blood");
        Assert.True(blood.activeSelf);
        Assert.True(blood.GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal(new Vector3(1, 2, 3), blood.transform.position);
        Frames(25);
        Assert.True(blood.activeSelf);
        Frames(10);
        Assert.False(blood.activeSelf);
        Assert.Same(blood, Pools.UseParticle(Vector3.zero, "FX_Blood"));
    }

    [Fact]
    public void LoopingParticleFollowsUntilReturnedThenPlaysItsNextParticles()
    {
        GameObject target = new GameObject("Target");
        // A looping particle bound to a transform follows its target every frame and does not
        // return by time: it is still active after 60 frames.
        GameObject loop = Pools.UseParticle(target.transform, "FX_TestLoop");
        target.transform.position = new Vector3(4, 0, 4);
        Frames(60);
        Assert.True(loop.activeSelf);
        Assert.Equal(target.transform.position, loop.transform.position);

        // Returning it stops emission first. The object stays active for at least 10 frames and is
        // gone by 20. FX_Blood then appears at the loop's last spot, (4, 0, 4).
        Pools.ReturnParticle(loop);
        Assert.False(loop.GetComponent<ParticleSystem>().enableEmission);
        Frames(10);
        Assert.True(loop.activeSelf);
        Frames(10);
        Assert.False(loop.activeSelf);
        Assert.Equal(new Vector3(4, 0, 4), GameObject.Find("FX_Blood").transform.position);
    }

    [Fact]
    public void PoolsAreKeyedByIdAndUnknownIdsAreLogged()
    {
        // Pools are keyed by id alone: FX_Blood taken as PARTICLE and returned comes back the same
        // when asked for as UGUI.
        GameObject first = Pools.Use("FX_Blood", CPoolerManager.PoolerType.PARTICLE);
        Pools.Return(first);
        Assert.Same(first, Pools.Use("FX_Blood", CPoolerManager.PoolerType.UGUI));

        // An unknown id is logged with its name and yields null, from the lookup and from a new
        // pooler alike. Returning an object no pool made must not throw.
        string log = Log(() => Assert.Null(CParticleUtility.GetParticleInfobyID("FX_Nope")));
        Assert.Contains("FX_Nope", log);
        Assert.Contains("FX_Nope", Log(() => Assert.Null(new CPoolerParticle("FX_Nope").InitNewPooler("FX_Nope"))));
        Pools.Return(new GameObject("NotPooled"));
    }

    [Fact]
    public void Audio3DReturnsWhenItsClipEnds()
    {
        CAudioManager.Instance.LoadAudioClip("Audios/Musics", "Audios/SoundFXs");
        // MC_Damage_0 plays at the given point, is still active at 14 frames and has returned by
        // 18, so the clip lasts between about 0.47 and 0.6 s. An unknown clip name is logged.
        CAudioManager.Instance.PlaySoundFX3D("MC_Damage_0", new Vector3(5, 0, 5));
        GameObject sound = GameObject.Find("MC_Damage_0");
        Assert.Equal(new Vector3(5, 0, 5), sound.transform.position);
        Assert.True(sound.GetComponent<AudioSource>().isPlaying);
        Frames(14);
        Assert.True(sound.activeSelf);
        Frames(4);
        Assert.False(sound.activeSelf);
        Assert.Contains("Nope", Log(() => CAudioManager.Instance.PlaySoundFX3D("Nope", Vector3.zero)));
    }

    [Fact]
    public void UIObjectIsPlacedByTheMainCameraAndFollowsItsTarget()
    {
        GameObject camera = new GameObject("Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        // With a MainCamera at the origin facing ahead, a point 10 units straight ahead maps to
        // the screen centre at depth 10, and the item is placed there.
        GameObject item = Pools.UseUGUI(new Vector3(0, 0, 10), "Item");
        Assert.Equal(new Vector3(Screen.width / 2, Screen.height / 2, 10), item.transform.position);

        GameObject target = new GameObject("Target");
        // A second use while the first item is out gives a new object. This one tracks its target
        // after one frame, and ReturnUGUI deactivates it.
        GameObject follower = Pools.UseUGUI(target.transform, "Item");
        Assert.NotSame(item, follower);
        target.transform.position = new Vector3(1, 2, 3);
        Frames(1);
        Assert.Equal(target.transform.position, follower.transform.position);

        Pools.ReturnUGUI(follower);
        Assert.False(follower.activeSelf);
    }

    [Fact]
    public void TimerCountsDownAndIsJustDoneOnce()
    {
        // A new timer reports 1. Counting down 10, 7.5 elapsed gives 0.75, and 10 elapsed makes it
        // done. IsJustDone is true once, then false. A countdown of 0 is just done at once.
        CTimer timer = new CTimer();
        Assert.Equal(1f, timer.GetPercent());
        timer.SetCountDown(10);
        timer.Update(7.5f);
        Assert.Equal(0.75f, timer.GetPercent());
        Assert.False(timer.IsDone() || timer.IsJustDone());
        timer.Update(2.5f);
        Assert.True(timer.IsDone());
        Assert.True(timer.IsJustDone());
        Assert.False(timer.IsJustDone());
        Assert.Equal(1f, timer.GetPercent());

        timer.SetCountDown(0);
        Assert.True(timer.IsJustDone());
    }
}
