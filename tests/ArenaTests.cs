/*
 * Drives the example arena through Engine.Step with held input axes and checks the scripts through
 * their fields, object positions, Arena.Status and the live bullet and walker lists. Each test
 * starts from a freshly rebuilt scene, but Time.time and all other static engine state carry over
 * between tests. Frames are 0.05 s, so 20 frames make one second, and vectors are compared within
 * 0.01 per component.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The scripts in the arena that the example builds, one test a job; engine state is shared, so
// these run one at a time in this class.
public class ArenaTests {
    static ArenaTests() { Arena.Register(); }

    // A fresh arena through the restart path; nothing in it has started yet.
    public ArenaTests() {
        Input.Axes.Clear();
        // LoadScene only marks the scene; this Step destroys every live object and calls Build at
        // the end of the frame, so the new scripts get Start on the next Step.
        SceneManager.LoadScene(0);
        Engine.Step(Arena.FrameTime);
    }

    static PlayerController Player => GameObject.Find("Player").GetComponent<PlayerController>();
    static Damagable[] Walkers => Arena.Live<Damagable>();
    static BulletScript[] Bullets => Arena.Live<BulletScript>();

    /// <summary>
    /// The axes are set once and held for all count frames; any axis not listed reads 0.
    /// </summary>
    static void Frames(int count, params (string axis, float value)[] held) {
        Input.Axes.Clear();
        foreach (var (axis, value) in held) Input.Axes[axis] = value;
        for (int i = 0; i < count; i++) Engine.Step(Arena.FrameTime);
    }

    static void Near(Vector3 expected, Vector3 actual) {
        Assert.Equal(expected.x, actual.x, 0.01);
        Assert.Equal(expected.y, actual.y, 0.01);
        Assert.Equal(expected.z, actual.z, 0.01);
    }

    [Fact]
    public void MoveAtAgentSpeedAlongFacingNeverFasterOnDiagonals() {
        // Facing +x, 10 frames forward at speed 4 cover 0.5 s × 4 = 2 units; the diagonal then
        // covers 2 units at 45 degrees, 1.41 along each of +x and -z, and half input backwards
        // covers 1 unit.
        Frames(20, ("Mouse X", 1));
        Frames(10, ("Vertical", 1));
        Near(new Vector3(2, 0, 0), Player.transform.position);
        Frames(10, ("Vertical", 1), ("Horizontal", 1));
        Near(new Vector3(2 + 1.41f, 0, -1.41f), Player.transform.position);
        Frames(10, ("Vertical", -0.5f));
        Near(new Vector3(2.41f, 0, -1.41f), Player.transform.position);
    }

    [Fact]
    public void LookLocksCursorTurnsAndStopsPitchAtNinetyDegrees() {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        Frames(10, ("Mouse X", 0.5f));
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
        Near(new Vector3(0.38f, 0, 0.92f), Player.transform.forward);
        Frames(40, ("Mouse Y", 1));
        Near(new Vector3(0, -1, 0), Player.maincamera.forward);
        Frames(80, ("Mouse Y", -1));
        Near(new Vector3(0, 1, 0), Player.maincamera.forward);
    }

    [Fact]
    public void ChargeLightsTheSelectedBarAndReleaseFiresAlongTheCamera() {
        // Raises the camera 45 degrees, which gives the velocity checked below: 8 × cos 45 = 5.66
        // in y and z.
        Frames(10, ("Mouse Y", -1));
        Frames(11, ("Fire1", 1));
        Assert.Equal(2, Player.charge, 0.001);
        Assert.Contains("bars=2/0/0", Arena.Status());
        Frames(61, ("Fire1", 1));
        Assert.Equal(8, Player.charge);
        Assert.Contains("bars=8/0/0", Arena.Status());
        Assert.Empty(Bullets);
        Frames(1);
        Near(8 * Player.maincamera.forward, Assert.Single(Bullets).GetComponent<Rigidbody>().velocity);
        Near(new Vector3(0, 5.66f, 5.66f), Bullets[0].GetComponent<Rigidbody>().velocity);
        Assert.Equal(0, Player.charge);
    }

    [Fact]
    public void ChangeWeaponSwitchesOnceWrapsBothWaysAndDropsCharge() {
        // Held 11 frames it switches once, 0 to 1; 0.7 does not count as pressed, so the next 1 is
        // a fresh press to 2, the press after a release wraps to 0, and -1 wraps back to 2.
        Frames(11, ("ChangeWeapon", 1));
        Assert.Equal(1, Player.selectedWeapon);
        Frames(1, ("ChangeWeapon", 0.7f));
        Assert.Equal(1, Player.selectedWeapon);
        Frames(1, ("ChangeWeapon", 1));
        Frames(1);
        Frames(1, ("ChangeWeapon", 1));
        Assert.Equal(0, Player.selectedWeapon);
        Frames(1, ("ChangeWeapon", -1));
        Assert.Equal(2, Player.selectedWeapon);
        Frames(5, ("Fire1", 1));
        Frames(1, ("Fire1", 1), ("ChangeWeapon", 1));
        Assert.Equal(0, Player.charge);
        Frames(1);
        Assert.Empty(Bullets);
    }

    [Fact]
    public void NoSecondShotWithinFireTime() {
        Frames(1, ("Fire1", 1));
        Frames(1);
        Frames(1, ("Fire1", 1));
        Frames(1);
        Assert.Single(Bullets);
        // The third press releases 22 frames, 1.1 s, after the first shot, past weapon 0's fire
        // time of 1 s.
        Frames(18);
        Frames(1, ("Fire1", 1));
        Frames(1);
        Assert.Equal(2, Bullets.Length);
    }

    [Fact]
    public void ChargeWidensRocketSplashRaisesHeavyDamageAndAddsGunShots() {
        Frames(1, ("ChangeWeapon", -1));
        Frames(71, ("Fire1", 1));
        Frames(1);
        Frames(2);
        Assert.Single(Bullets);
        Frames(14);
        Assert.Equal(7, Bullets.Length);
        Frames(1, ("ChangeWeapon", 1));
        Frames(11, ("Fire1", 1));
        Frames(1);
        // Weapon 0 charged for 11 frames holds charge 2, so splash is 1.5 × (1 + 7 × 2 / 8) =
        // 4.125.
        Assert.Equal(1.5 * (1 + 7 * 2.0 / 8), Bullets.Last().Splash, 0.001);
        Frames(1, ("ChangeWeapon", 1));
        Frames(21, ("Fire1", 1));
        Frames(1);
        Assert.Equal(8, Bullets.Last().Damage);
    }

    [Fact]
    public void RocketHitsOneWalkerSplashesOthersInRangeOnceAndFades() {
        // The first frame runs Start, so the spawner puts out its walker at (0, 0, 10); two copies
        // are added at x 1 and x 5 and the spawner is removed.
        Frames(1);
        GameObject spawner = GameObject.Find("Spawner");
        GameObject walker = spawner.GetComponent<Spawner>().SpawnEnemy;
        Object.Instantiate(walker, new Vector3(1, 0, 10), Quaternion.identity);
        Object.Instantiate(walker, new Vector3(5, 0, 10), Quaternion.identity);
        Object.Destroy(spawner);
        Frames(1, ("Fire1", 1));
        Frames(1);
        BulletScript rocket = Bullets[0];
        while (rocket.GetComponent<SpriteRenderer>().enabled) Frames(1);
        // In live-list order: the walker hit directly and the one at x 1 lose 3 each, while the
        // one at x 5 is out of splash range.
        Assert.Equal(new[] { 2, 2, 5 }, Walkers.Select(d => d.Health));
        Assert.False(rocket.GetComponent<Collider>().enabled);
        Assert.Equal(20, rocket.GetComponent<ParticleSystem>().emitted);
        Frames(38);
        Assert.True(rocket);
        Frames(3);
        Assert.False(rocket);
    }

    [Fact]
    public void BulletThatHitsNothingIsGoneAfterFiveSeconds() {
        // Twenty frames of Mouse Y -1 aim straight up, so the shot meets nothing; it lives past 99
        // frames and is gone by 103, about 5 s.
        Frames(20, ("Mouse Y", -1));
        Frames(1, ("Fire1", 1));
        Frames(1);
        BulletScript rocket = Bullets[0];
        Frames(99);
        Assert.True(rocket);
        Frames(4);
        Assert.False(rocket);
    }

    [Fact]
    public void WalkerAtZeroHealthLivesAndBelowZeroDies() {
        Frames(1);
        Damagable walker = Walkers[0];
        // Health 5 minus 5 leaves 0 and the walker survives; one more point takes it to -1 and it
        // is gone after the next frame.
        walker.Damage(5);
        Frames(1);
        Assert.True(walker);
        walker.Damage(1);
        Frames(1);
        Assert.False(walker);
    }

    [Fact]
    public void SpawnerSpawnsAtOnceThenEverySpawnTimeUntilDestroyed() {
        Frames(1);
        Assert.Single(Walkers);
        // The second walker comes 80 frames, SpawnTime 4 s, after the first: still one 79 frames
        // in, two 83 frames in.
        Frames(78);
        Assert.Single(Walkers);
        Frames(4);
        Assert.Equal(2, Walkers.Length);
        Object.Destroy(GameObject.Find("Spawner"));
        Frames(100);
        Assert.Equal(2, Walkers.Length);
    }

    [Fact]
    public void WalkerChasesAndCatchesThePlayerWhoCanThenOnlyRestart() {
        Frames(21);
        Near(new Vector3(0, 0, 9), Walkers[0].transform.position);
        Assert.False(Player.killed);
        Frames(180);
        Assert.True(Player.killed);
        Frames(10, ("Vertical", 1), ("Mouse X", 1), ("Fire1", 1));
        Frames(1);
        Near(new Vector3(0, 0, 0), Player.transform.position);
        Near(new Vector3(0, 0, 1), Player.transform.forward);
        Assert.Empty(Bullets);
        Frames(1, ("Restart", 1));
        // The restart rebuilds the scene at the end of that same frame, so Player is already the
        // new, unkilled one, and the next frame brings a full-health walker.
        Assert.False(Player.killed);
        Frames(1);
        Assert.Single(Walkers);
        Assert.Equal(5, Walkers[0].Health);
    }
}
