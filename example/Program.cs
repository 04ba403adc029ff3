// The start, in the Unity editor's place: builds the arena scene and plays it from typed commands.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.Engine;

// Invariant culture makes float.Parse of "wait 0.5" and the "0.00" and "0.0" formats in Status use
// a dot, whatever the machine's locale.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
var arena = new Arena();
string line;
// Each line is "press KEY", "release KEY" or "wait SECONDS". Any other line just plays a tenth of
// a second before the status is printed.
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ');
    if (words[0] == "press")
    {
        // Enum.Parse is case-sensitive here, so the key must be written as a KeyCode member, R or
        // Mouse0.
        Press(Enum.Parse<KeyCode>(words[1]));
    }
    else if (words[0] == "release")
    {
        Release(Enum.Parse<KeyCode>(words[1]));
    }
    // A press or release counts only in the first frame Run plays, because Frame clears both input
    // sets at its end. "wait 0.5" plays Round(30) = 30 frames.
    Run(words[0] == "wait" ? float.Parse(words[1]) : 0.1f);
    Console.WriteLine(arena.Status());
}

public class Arena
{
    public PlayerShoot gun;
    public SpawnManager spawner;

    public Arena()
    {
        // Reset comes first because the scene and timers are static, and objects left from an
        // earlier Arena would otherwise keep running.
        Reset();
        var player = new GameObject();
        player.transform.position = new(0, 1, 0);
        gun = player.AddComponent<PlayerShoot>();
        gun.bulletPrefab = new GameObject();
        gun.bulletPrefab.AddComponent<Rigidbody>();
        gun.bulletSpawn = new GameObject().transform;
        // The spawn point sits one unit ahead of the player along z, so a new bullet starts at z =
        // 1.
        gun.bulletSpawn.position = new(0, 1, 1);
        gun.bulletSpeed = 40;
        gun.ammoText = new GameObject().AddComponent<TextMeshProUGUI>();
        gun.reloadText = new GameObject();
        gun.reloadText.SetActive(false);
        gun.reloadSliderToggle = new GameObject();
        gun.reloadSliderToggle.SetActive(false);
        gun.reloadSlider = gun.reloadSliderToggle.AddComponent<Slider>();
        spawner = new GameObject().AddComponent<SpawnManager>();
        // These enemy prefabs, of speed 2 and 1, are never put in the scene, so Enemies finds only
        // spawned copies.
        spawner.enemy = new[] { Enemy(2), Enemy(1) };
        spawner.player = player.transform;
        spawner.roundText = new GameObject().AddComponent<TextMeshProUGUI>();
        // Only the player and the spawner join the scene. The prefabs and UI objects stay outside
        // it, so Frame runs none of their behaviours, and the bullet prefab's Rigidbody is not
        // counted by Bullets.
        scene.Add(player);
        scene.Add(spawner.gameObject);
    }

    static GameObject Enemy(float speed)
    {
        var enemy = new GameObject();
        enemy.AddComponent<EnemyMovement>().speed = speed;
        return enemy;
    }

    public int Bullets() => scene.Count(g => g.GetComponent<Rigidbody>() != null);

    public EnemyMovement[] Enemies() => scene.Select(g => g.GetComponent<EnemyMovement>()).Where(e => e != null).ToArray();

    public string Status()
    {
        // Distances are measured to the player's current position, and "nearest" shows "-" when no
        // enemy is in the scene.
        var distances = Enemies().Select(e => Vector3.Distance(e.transform.position, spawner.player.position)).ToList();
        return $"{gun.ammoText.text} | {spawner.roundText.text} | reload {(gun.reloadText.activeSelf ? "shown" : "hidden")} {gun.reloadSlider.value:0.00}"
            + $" | bullets {Bullets()} | enemies {distances.Count} | nearest {(distances.Count > 0 ? distances.Min().ToString("0.0") : "-")}";
    }
}
