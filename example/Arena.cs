// Plays the engine's part: builds the arena as scene 0 in code, feeds typed input and steps frames.
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

public static class Arena {
    /// <summary>
    /// Seconds per stepped frame, so 20 steps make one second of game time.
    /// </summary>
    public const float FrameTime = 0.05f;
    /// <summary>
    /// Only these names may appear in an input line; any other name makes the whole line be
    /// skipped.
    /// </summary>
    static readonly string[] AxisNames = { "Horizontal", "Vertical", "Mouse X", "Mouse Y", "Fire1", "ChangeWeapon", "Restart" };

    /// <summary>
    /// Must run before Build or any scene load: it gives the Enemy layer a number, without which
    /// NameToLayer gives the walker layer -1, and it lets a SceneManager.LoadScene(0) rebuild the
    /// arena through Build.
    /// </summary>
    public static void Register() {
        LayerMask.Layers["Enemy"] = 8;
        SceneManager.Builders[0] = Build;
    }

    /// <summary>
    /// Everything made here is a live scene object except the walker and bullet templates, which
    /// Engine.Prefab takes out of the live list so they never update or collide and serve only as
    /// originals to copy.
    /// </summary>
    static void Build() {
        GameObject player = new GameObject("Player");
        PlayerController controller = player.AddComponent<PlayerController>();
        player.GetComponent<NavMeshAgent>().speed = 4;
        controller.turnspeed = 90;
        controller.elevatespeed = 90;
        GameObject camera = Child("Main Camera", player, new Vector3(0, 0, 0));
        controller.maincamera = camera.transform;
        controller.bulletSpawn = Child("Bullet Spawn", player, new Vector3(0, 0, 1)).transform;
        GunDisplay display = camera.AddComponent<GunDisplay>();
        display.OffColor = new Color(0.5f, 0.5f, 0.5f);
        display.Colors = new[] { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1) };
        display.Bars = new GameObject[3];
        for (int i = 0; i < 3; i++) {
            display.Bars[i] = Child("Bar " + i, camera, new Vector3(0, 0, 0));
            for (int j = 0; j < 8; j++) {
                // Status finds these squares by this exact name, and every square starts at
                // OffColor, so a lit square is one whose colour differs from it.
                Child("Backsquares (" + j + ")", display.Bars[i], new Vector3(0, 0, 0)).AddComponent<SpriteRenderer>().color = display.OffColor;
            }
        }
        // Each call makes its own bullet template; the arguments in order are speed, fire time,
        // damage, splash and particle count.
        controller.bullets = new[] { Weapon(8, 1, 3, 1.5f, 20), Weapon(20, 0.5f, 4, 0, 5), Weapon(15, 0.25f, 1, 0, 2) };

        GameObject walker = new GameObject("Walker") { layer = LayerMask.NameToLayer("Enemy") };
        walker.AddComponent<WalkerAI>();
        walker.GetComponent<NavMeshAgent>().speed = 1;
        walker.AddComponent<Damagable>().Health = 5;
        walker.AddComponent<Collider>().radius = 0.5f;
        Engine.Prefab(walker);

        GameObject spawner = new GameObject("Spawner");
        spawner.transform.position = new Vector3(0, 0, 10);
        Spawner spawn = spawner.AddComponent<Spawner>();
        spawn.SpawnPoint = spawner.transform;
        spawn.SpawnEnemy = walker;
        spawn.SpawnTime = 4;
    }

    static GameObject Child(string name, GameObject parent, Vector3 localPosition) {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = localPosition;
        return child;
    }

    static ShooterBase.BulletData Weapon(float speed, float fireTime, int damage, float splash, int particles) {
        GameObject bullet = new GameObject("Bullet");
        bullet.AddComponent<SpriteRenderer>();
        bullet.AddComponent<Collider>().radius = 0.1f;
        BulletScript script = bullet.AddComponent<BulletScript>();
        script.Damage = damage;
        script.Splash = splash;
        script.Particles = particles;
        Engine.Prefab(bullet);
        return new ShooterBase.BulletData { prefab = bullet, speed = speed, fireTime = fireTime };
    }

    // Each line: [N] Name=value, Name=value ... held for N frames (1 when absent).
    static void Main() {
        Register();
        Build();
        string line;
        while ((line = Console.ReadLine()) != null) {
            // Group 1 is an optional count of up to six digits and group 2 the rest: "20
            // Vertical=1, Mouse X=0.5" holds those two axes for 20 frames, and an empty line steps
            // one frame with every axis at 0.
            Match m = Regex.Match(line.Trim(), @"^(\d{1,6})?\s*(.*)$");
            // Axes are cleared per line, so nothing carries over from the previous line; a skipped
            // line still clears them but steps no frame.
            Input.Axes.Clear();
            bool ok = true;
            foreach (string pair in m.Groups[2].Value.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)) {
                string[] kv = pair.Split('=');
                // A pair fails on a missing or extra '=', an unknown name, a value that is not an
                // invariant-culture float, or a name already given on the line; after the first
                // failure the remaining pairs are not checked.
                ok = ok && kv.Length == 2 && AxisNames.Contains(kv[0].Trim())
                    && float.TryParse(kv[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value)
                    && Input.Axes.TryAdd(kv[0].Trim(), value);
            }
            if (!ok) {
                Console.Error.WriteLine("skipped, not [N] Name=value, ...: " + line);
                continue;
            }
            // A count of 0 steps no frame but still prints a status line.
            int frames = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) : 1;
            for (int i = 0; i < frames; i++) Engine.Step(FrameTime);
            Console.WriteLine(Status());
        }
    }

    public static string Status() {
        GameObject player = GameObject.Find("Player");
        PlayerController controller = player.GetComponent<PlayerController>();
        GunDisplay display = player.GetComponentInChildren<GunDisplay>();
        Vector3 facing = player.transform.forward, look = controller.maincamera.forward;
        // One count per bar of squares not at OffColor, so "2/0/0" means two lit squares in the
        // first bar only.
        string bars = string.Join("/", display.Bars.Select(bar => Enumerable.Range(0, 8).Count(i =>
            !bar.transform.Find("Backsquares (" + i + ")").GetComponent<SpriteRenderer>().color.Equals(display.OffColor))));
        BulletScript[] bullets = Live<BulletScript>();
        string walkers = string.Join(";", Live<Damagable>().Select(d => d.Health + "@" + Format(d.transform.position)));
        // Yaw is atan2(x, z) of the player's forward, so +z gives 0 and +x gives 90; pitch is the
        // camera's angle above the horizontal, 90 straight up; spent counts live bullets whose
        // sprite is hidden.
        return FormattableString.Invariant($"t={Time.time:F2} pos={Format(player.transform.position)} yaw={Math.Atan2(facing.x, facing.z) * 180 / Math.PI:F1} pitch={Math.Atan2(look.y, Math.Sqrt(look.x * look.x + look.z * look.z)) * 180 / Math.PI:F1} weapon={controller.selectedWeapon} charge={controller.charge:F2} bars={bars} bullets={bullets.Length} spent={bullets.Count(b => !b.GetComponent<SpriteRenderer>().enabled)} particles={bullets.Sum(b => b.GetComponent<ParticleSystem>().emitted)} walkers={walkers} killed={controller.killed}");
    }

    // The components of type T on live scene objects.
    public static T[] Live<T>() where T : Component => Engine.Objects.Select(o => o.GetComponent<T>()).Where(c => c != null).ToArray();

    /// <summary>
    /// Invariant culture keeps '.' as the decimal mark whatever the machine's locale.
    /// </summary>
    static string Format(Vector3 v) => FormattableString.Invariant($"({v.x:F2},{v.y:F2},{v.z:F2})");
}
