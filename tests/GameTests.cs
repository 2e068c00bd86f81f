/*
 * Checks the game on Level0: music, HUD, movement, shooting, reload, weapon switching, damage,
 * victory, restart, flying up and spawn zones. Each test starts from a freshly built level with
 * one frame stepped, and the MC is looked up after that frame. One frame is 1/30 s, so 30 frames
 * are one second at time scale 1. Stick and Hold each replace the whole input, so setting one
 * clears the other.
 */
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Jobs 1 to 10 on the Level0 that example/ lays out.</summary>
public class GameTests : EngineTest
{
    readonly MCController mc;

    public GameTests()
    {
        // Registering the builder under "Level0" lets a scene load by that name rebuild the level,
        // and the restart test relies on this.
        EngineHost.SetSceneBuilder("Level0", Level0.Build);
        Level0.Build();
        Frames(1);
        mc = GameObject.FindWithTag("MC").GetComponent<MCController>();
    }

    static void Stick(float x, float y) { EngineHost.SetInput(new string[0], new Dictionary<string, float> { { "LeftStickX", x }, { "LeftStickY", y } }); }
    /// <summary>
    /// The current weapon is read on each access, so the property follows weapon switches.
    /// </summary>
    Animator WeaponAnimator { get { return mc.currentWeapon.GetComponent<Animator>(); } }

    [Fact]
    public void LaunchPlaysBossFightLooped()
    {
        AudioSource music = GameObject.Find("CAudioManager").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.Equal("BossFight", music.clip.name);
        Assert.True(music.loop);
    }

    [Fact]
    public void HudFollowsStatus()
    {
        Assert.Equal(MCController.Status.Start, mc.status);
        Assert.True(mc.guide.activeSelf && mc.textBottom.gameObject.activeSelf);
        Assert.False(mc.textMid.gameObject.activeSelf || mc.crosshair.activeSelf || mc.FX01.activeSelf || mc.FX02.activeSelf);
        Assert.Equal("Press any button to start", mc.textBottom.text);

        // Any button starts the game. S held for two frames moves the status from Start to
        // Playing, shows the crosshair and hides the guide.
        Hold("S");
        Frames(2);
        Assert.Equal(MCController.Status.Playing, mc.status);
        Assert.True(mc.crosshair.activeSelf);
        Assert.False(mc.guide.activeSelf || mc.textBottom.gameObject.activeSelf);

        mc.EndGame();
        Frames(1);
        Assert.True(mc.textMid.gameObject.activeSelf);
    }

    [Fact]
    public void StickMovesWhereTheFaceLooksClampedToUnitLength()
    {
        Vector3 start = mc.Position;
        // The stick held forward for 30 frames moves the MC 10 units along z, which is 10 units a
        // second. After the face turns 90 degrees, the same input moves it along x.
        Stick(0, 1);
        Frames(30);
        Assert.Equal(10f, mc.Position.z - start.z, 1);
        Assert.True(CUtility.IsAnimation(WeaponAnimator, "Run"));

        mc.face.localRotation = Quaternion.Euler(0, 90, 0);
        start = mc.Position;
        Frames(30);
        Assert.Equal(10f, mc.Position.x - start.x, 1);

        start = mc.Position;
        // The diagonal (1, 1) has length about 1.41, yet the MC still covers 10 units in 30
        // frames, so the input is clamped to unit length. Height stays unchanged.
        Stick(1, 1);
        Frames(30);
        Assert.Equal(10f, (mc.Position - start).magnitude, 1);
        Assert.Equal(start.y, mc.Position.y, 2);
    }

    [Fact]
    public void ShootingHitsWhatTheRayFinds()
    {
        GameObject.Find("EnemyManager").GetComponent<EnemyManager>().SpawnEnemy("Skeleton", mc.Position + new Vector3(0, 0, 20));
        Enemy skeleton = GameObject.FindWithTag("Enemy").GetComponent<Enemy>();
        // Holding fire for four frames lets one shot off: ammo goes from 20 to 19 and the
        // skeleton's HP from 100 to 75. Four such shots kill it in the enemy test.
        Frames(10);
        Hold("Mouse0");
        Frames(4);
        Assert.Equal(19, mc.currentWeapon.currentAmmo);
        Assert.Equal(75, skeleton.HP);
        Assert.True(GameObject.Find("FX_Blood").activeSelf);

        // Turning the face by -22 degrees aims the ray past the skeleton, so the impact effect for
        // the plane shows instead of blood.
        mc.face.localRotation = Quaternion.Euler(0, -22, 0);
        Frames(4);
        Assert.True(GameObject.Find("FX_ImpactPlane").activeSelf);

        Hold();
        // With no ammo, Shoot leaves the count at 0 and starts the Reload animation.
        mc.currentWeapon.currentAmmo = 0;
        mc.currentWeapon.Shoot();
        Assert.Equal(0, mc.currentWeapon.currentAmmo);
        Assert.True(mc.currentWeapon.IsOutOfAmmo());
        Assert.True(CUtility.IsAnimation(WeaponAnimator, "Reload"));
    }

    [Fact]
    public void ReloadRefillsOnceItsClipEndsAndIsNotRestarted()
    {
        // R starts Reload on a part-empty weapon. Pressing R again 21 frames in does not restart
        // the clip, and the ammo is back to 20 within 32 frames of the first press.
        mc.currentWeapon.currentAmmo = 5;
        Hold("R");
        Frames(1);
        Assert.True(CUtility.IsAnimation(WeaponAnimator, "Reload"));
        Hold();
        Frames(20);
        Hold("R");
        Frames(1);
        Hold();
        Frames(10);
        Assert.Equal(20, mc.currentWeapon.currentAmmo);
    }

    [Fact]
    public void SwitchTogglesWeaponsButNotWhileAppearPlays()
    {
        Frames(10);
        // Cross switches to Archtronic. Holding it for 5 more frames does not switch back while
        // Appear plays. Q later toggles back to Blaster, starts Appear and deactivates the other
        // weapon.
        Hold("Cross");
        Frames(1);
        Assert.Equal("Archtronic", mc.currentWeapon.weaponName);
        Frames(5);
        Assert.Equal("Archtronic", mc.currentWeapon.weaponName);
        Hold();
        Frames(10);
        Hold("Q");
        Frames(1);
        Assert.Equal("Blaster", mc.currentWeapon.weaponName);
        Assert.True(CUtility.IsAnimation(WeaponAnimator, "Appear"));
        Assert.False(mc.weapons[1].gameObject.activeSelf);
    }

    [Fact]
    public void DamagePlaysEffectsAndSoundsAndEndsTheGameAtZero()
    {
        // HP goes from 10 to 7 to 4. The first hit shows FX01 and plays MC_Damage_0 at the MC. The
        // second swaps FX01 for FX02 and plays MC_Damage_1.
        mc.Damage(3);
        Assert.True(mc.FX01.activeSelf);
        Assert.Equal(mc.Position, GameObject.Find("MC_Damage_0").transform.position);
        mc.Damage(3);
        Assert.Equal(4, mc.CurHP);
        Assert.True(mc.FX02.activeSelf);
        Assert.False(mc.FX01.activeSelf);
        Assert.NotNull(GameObject.Find("MC_Damage_1"));

        // Reaching 0 HP ends the game: time scale 0.25, "Game Over", and the stick no longer moves
        // the MC.
        mc.Damage(4);
        Assert.Equal(MCController.Status.End, mc.status);
        Assert.Equal(0.25f, Time.timeScale);
        Assert.Equal("Game Over", mc.textMid.text);
        Vector3 at = mc.Position;
        Stick(0, 1);
        Frames(10);
        Assert.Equal(at, mc.Position);
        Assert.Equal(MCController.Status.End, mc.status);
    }

    [Fact]
    public void VictoryEndsTheGameWithHugeHP()
    {
        // Victory also ends the game, showing "Victory" and setting HP to 99999.
        mc.EndGame(true);
        Assert.Equal("Victory", mc.textMid.text);
        Assert.Equal(99999, mc.CurHP);
    }

    [Fact]
    public void LevelRestartsThreeRealSecondsAfterTheEnd()
    {
        // Frames are 1/30 s of unscaled time despite the 0.25 time scale. After 88 frames (2.93 s)
        // the old MC remains; after 91 frames (3.03 s) the level has been rebuilt with time scale
        // 1. One frame later the new MC is at Start with 10 HP.
        mc.EndGame();
        Frames(88);
        Assert.Same(mc, GameObject.FindWithTag("MC").GetComponent<MCController>());
        Frames(3);
        MCController fresh = GameObject.FindWithTag("MC").GetComponent<MCController>();
        Assert.NotSame(mc, fresh);
        Assert.Equal(1f, Time.timeScale);
        Frames(1);
        Assert.Equal(MCController.Status.Start, fresh.status);
        Assert.Equal(10, fresh.CurHP);
    }

    [Fact]
    public void FlyUpRisesTo90ThenFallsBackToTheGround()
    {
        float ground = mc.Position.y, top = 0;
        // The highest point is tracked over 180 frames (6 s). It must reach 90, and by the end the
        // MC is back at ground height with flying up over.
        mc.FlyUp();
        for (int i = 0; i < 180; i++)
        {
            Frames(1);
            top = System.Math.Max(top, mc.Position.y);
        }
        Assert.True(top >= 90);
        Assert.False(mc.IsFlyUp);
        Assert.Equal(ground, mc.Position.y, 2);
    }

    [Fact]
    public void SpawnZoneSpawnsItsChildrenOnceTheMCEnters()
    {
        GameObject zone = GameObject.Find("SpawnZone");
        Vector3 skeletonAt = GameObject.Find("Skeleton").transform.position;
        // A child is renamed to hold a decimal point, and the run uses de-DE, whose decimal
        // separator is a comma. The expected counts depend on that name being read the same way
        // regardless.
        GameObject.Find("Rhino-2").name = "Rhino-1.5";
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        // After 55 frames walking forward, the zone has switched itself off and only the skeleton
        // has spawned, at its child's x. After 62 more frames a second enemy exists.
        Stick(0, 1);
        Frames(55);
        Assert.False(zone.activeSelf);
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        Assert.Single(enemies);
        Assert.Equal(skeletonAt.x, enemies[0].transform.position.x, 1);
        Stick(0, 0);
        Frames(62);
        CultureInfo.CurrentCulture = culture;
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Enemy").Length);
    }
}
