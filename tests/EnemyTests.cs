/*
 * Runs the enemies against the MC of the Level0 scene, stepping the engine at 30 frames a second
 * so that frame counts stand for times. The constructor builds the level and steps one frame
 * before it looks up the MC. Spawn asks the scene's EnemyManager for an enemy placed relative to
 * the MC, then reads it back by the Enemy tag.
 */
using UnityEngine;
using Xunit;

/// <summary>Jobs 11 and 12: the enemies against the MC of Level0.</summary>
public class EnemyTests : EngineTest
{
    readonly MCController mc;

    public EnemyTests()
    {
        Level0.Build();
        Frames(1);
        mc = GameObject.FindWithTag("MC").GetComponent<MCController>();
    }

    /// <summary>
    /// Returns whichever object tagged Enemy is found first, so it only gives the new enemy when
    /// the scene held none before.
    /// </summary>
    T Spawn<T>(string name, Vector3 offset) where T : Enemy
    {
        GameObject.Find("EnemyManager").GetComponent<EnemyManager>().SpawnEnemy(name, mc.Position + offset);
        return GameObject.FindWithTag("Enemy").GetComponent<T>();
    }

    [Fact]
    public void SkeletonWalksToTheMCAttacksInRangeAndDiesFromWeaponDamage()
    {
        Enemy skeleton = Spawn<Skeleton>("Skeleton", new Vector3(0, 0, 10));
        Frames(31);
        // After 31 frames, about one second, the skeleton has stopped 6 units short of the MC on
        // z. The zero precision rounds both values to whole units.
        Assert.Equal(6f, skeleton.transform.position.z - mc.Position.z, 0);
        Assert.Equal(10, mc.CurHP);

        // The HP checks place the hits in time: one by frame 61, none more by 76 and a second by
        // 92, so hits land about a second apart.
        Frames(30);
        Assert.Equal(9, mc.CurHP);
        Frames(15);
        Assert.Equal(9, mc.CurHP);
        Frames(16);
        Assert.Equal(8, mc.CurHP);

        // Four shots kill the skeleton. Later damage leaves HP at 0, not below it, and 40 frames
        // on the enemy is gone and the MC has taken no more hits.
        for (int i = 0; i < 4; i++) mc.currentWeapon.Shoot();
        Assert.True(skeleton.IsDead);
        skeleton.Damage(25);
        Assert.Equal(0, skeleton.HP);
        Frames(40);
        Assert.Equal(8, mc.CurHP);
        Assert.Null(GameObject.FindWithTag("Enemy"));
    }

    [Fact]
    public void RhinoTurnsChargesPastTheMCAndHitsOncePerCharge()
    {
        Rhino rhino = Spawn<Rhino>("Rhino", new Vector3(10, 0, 10));
        Frames(10);
        Assert.True(rhino.TargetPosition.y < -98);
        // The rhino starts at (10, 0, 10) from the MC, so facing the MC means a yaw of 225. While
        // it turns, the yaw is still above that value.
        Assert.InRange(rhino.transform.eulerAngles.y, 226, 359);

        Frames(20);
        Assert.Equal(225, rhino.transform.eulerAngles.y, 0);
        // Once turned, the charge target lies DISTANCE from the MC, so the charge runs past it.
        Assert.Equal(rhino.DISTANCE, (rhino.TargetPosition - mc.Position).magnitude, 0);

        Frames(90);
        Assert.Equal(9, mc.CurHP);
        Assert.True(mc.IsFlyUp);
        Assert.True(rhino.IsAttacked);
        // Putting the MC on the rhino after the charge has hit costs no more HP: one hit per
        // charge.
        mc.transform.position = rhino.transform.position;
        Frames(1);
        Assert.Equal(9, mc.CurHP);

        rhino.SetDistance(5);
        Assert.True(rhino.TargetPosition.y < -98);
    }
}
