/*
 * Plays the arena through the Engine's frames and checks the gun's ammo text, reload display and
 * bullet count, and the spawner's rounds and enemy positions. Each test builds a new Arena, which
 * clears the static scene and timers left by the previous test. Input is driven with Press and
 * Release, which count only in the next frame played. Time advances with Frame or Run at 60 frames
 * a second, each scaled by Time.timeScale.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static UnityEngine.Engine;

// The engine state is static: one class, so xunit runs these one at a time.
public class ArenaTests
{
    [Fact]
    public void FireShootsEveryTenthOfASecondWhileHeld()
    {
        var arena = new Arena();
        // The first frame runs Start on the gun and spawner, and the full count is expected before
        // any shot.
        Frame();
        Assert.Equal("Ammo: 30/300", arena.gun.ammoText.text);
        Press(KeyCode.Mouse0);
        Frame();
        Assert.Equal("Ammo: 29/300", arena.gun.ammoText.text);
        // scene[^1] is the newest Instantiate, the bullet, set at the spawn point's z of 1 with
        // velocity 40 along forward.
        Assert.Equal(1, scene[^1].transform.position.z);
        Assert.Equal(40, scene[^1].GetComponent<Rigidbody>().velocity.z);
        Run(0.5f);
        int fired = arena.Bullets();
        // 0.5 s is 30 frames, so about five shots a tenth of a second apart. The range allows for
        // where the repeat timer falls.
        Assert.InRange(fired, 5, 7);
        Release(KeyCode.Mouse0);
        Run(1);
        Assert.Equal(fired, arena.Bullets());
    }

    [Fact]
    public void ReloadWhenEmptyFillsTheMagazineFromTheReserve()
    {
        var gun = new Arena().gun;
        Press(KeyCode.Mouse0);
        // Mouse0 stays held until a Release, so four seconds of fire empty the 30-round magazine.
        Run(4);
        Assert.Equal("Ammo: 0/300", gun.ammoText.text);
        Assert.True(gun.reloadText.activeSelf && gun.reloadSliderToggle.activeSelf);
        Assert.InRange(gun.reloadSlider.value, 0.1f, gun.reloadSlider.maxValue);
        Run(3);
        Assert.Equal("Ammo: 30/270", gun.ammoText.text);
        Assert.False(gun.reloadText.activeSelf || gun.reloadSliderToggle.activeSelf);
    }

    [Fact]
    public void ReloadOnRStopsFiringAndTakesOnlyTheMissingRounds()
    {
        var arena = new Arena();
        Press(KeyCode.R);
        Run(0.5f);
        Assert.False(arena.gun.reloadSliderToggle.activeSelf);
        Press(KeyCode.Mouse0);
        Run(0.25f);
        int fired = arena.Bullets();
        Press(KeyCode.R);
        Run(0.5f);
        Assert.True(arena.gun.reloadText.activeSelf);
        Press(KeyCode.Mouse0);
        Run(0.5f);
        Assert.Equal(fired, arena.Bullets());
        Run(2);
        Assert.Equal("Ammo: 30/" + (300 - fired), arena.gun.ammoText.text);
    }

    [Fact]
    public void NothingStartsWhileTimeScaleIsNotOne()
    {
        var arena = new Arena();
        // A scale of 0.5 halves deltaTime to 1/120 s.
        Time.timeScale = 0.5f;
        Press(KeyCode.Mouse0);
        Run(1);
        Assert.Equal(0, arena.Bullets());
    }

    [Fact]
    public void AShotWithoutARigidbodyIsLoggedAndCostsARoundAndAnEmptyReserveEndsReloading()
    {
        var gun = new Arena().gun;
        gun.maxAmmo = 1;
        gun.bulletPrefab = new GameObject();
        var error = new StringWriter();
        Console.SetError(error);
        // Each pass fires one frame, then presses R and waits 3 s for any reload to finish.
        for (int i = 0; i < 2; i++)
        {
            Press(KeyCode.Mouse0);
            Frame();
            Press(KeyCode.R);
            Run(3);
        }
        Assert.Contains("Bullet prefab does not have a Rigidbody component.", error.ToString());
        Assert.Equal("Ammo: 29/0", gun.ammoText.text);
        Assert.False(gun.reloadSliderToggle.activeSelf);
    }

    [Fact]
    public void WavesComeFromTheFarSideForSixtyOfEveryNinetySeconds()
    {
        var arena = new Arena();
        // 2.1 s is 126 frames, enough for the first spawn. The 89 s that follow bring the clock to
        // about 91 s.
        Run(2.1f);
        var enemy = Assert.Single(arena.Enemies());
        Assert.Same(arena.spawner.player, enemy.player);
        Assert.InRange(enemy.transform.position.z, 25.5f, 26);
        Run(89);
        Assert.Equal(20, arena.Enemies().Length);
        Assert.Equal("Round: 2", arena.spawner.roundText.text);
        Run(3);
        Assert.Equal(21, arena.Enemies().Length);
    }

    [Fact]
    public void FlanksAndTheBigEnemyComeFromTheirCounts()
    {
        var arena = new Arena();
        // Frames of 1/120 s, then of 1/30 s.
        Time.timeScale = 0.5f;
        Frame();
        // The counters are set directly so the next spawns take the flank and big-enemy branches.
        arena.spawner.counter = 6;
        arena.spawner.counter3 = 16;
        Run(0.1f);
        Time.timeScale = 2;
        arena.spawner.counter2 = 11;
        Run(1.1f);
        var enemies = arena.Enemies();
        Assert.Single(enemies, e => e.transform.position.x < -31);
        Assert.Single(enemies, e => e.transform.position.x > 31);
        Assert.Single(enemies, e => e.speed == arena.spawner.enemy[1].GetComponent<EnemyMovement>().speed);
    }

    [Fact]
    public void EnemiesCloseInOnThePlayerUntilTheyReachIt()
    {
        var arena = new Arena();
        Run(2.1f);
        var enemy = arena.Enemies()[0];
        var player = arena.spawner.player.position;
        float start = Vector3.Distance(enemy.transform.position, player);
        Run(1);
        // MoveTowards advances speed × 1/60 per frame, so 60 frames close the gap by exactly
        // speed.
        Assert.Equal(start - enemy.speed, Vector3.Distance(enemy.transform.position, player), 0.01);
        Run(20);
        // MoveTowards returns the target itself once it is within one step, so exact equality
        // holds.
        Assert.Equal(player, enemy.transform.position);
    }
}
