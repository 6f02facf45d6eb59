/*
 * Drives the shooter scene from test code through the engine, driver and scene-lookup helpers
 * inherited from GameTest, checking each behaviour by elapsed game time. Each test starts the
 * scene fresh with Shooter() or Title(), spawns or finds objects, and then advances time with
 * Engine.Run or Engine.Step. Contacts are played by calling the trigger callbacks directly, so a
 * test controls exactly which object touches which and when. The small helpers below find locks,
 * sounds and clones by name, so the assertions depend on the prefab and child names used in the
 * scene.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The shooter scene (2). Physics is not simulated: a test plays each contact by calling the
/// callback with the other object's Collider2D, as the physics engine would.
/// </summary>
public class ShooterTests : GameTest {
    /// <summary>Scene 2 as `-- shooter` starts it, one frame run (Start done).</summary>
    static void Shooter() {
        Engine.LoadScene(2);
        Engine.Step();
    }

    /// <summary>
    /// Instantiates the prefab under the Enemies container at a local position, then steps one
    /// frame so the enemy's first-frame setup has run before the test touches it.
    /// </summary>
    static Enemy Spawn(string prefab, float x, float y) {
        GameObject enemy = Basic.LoadPrefab(prefab);
        enemy.transform.SetParent(Const.enemies.transform);
        enemy.transform.localPosition = new Vector3(x, y);
        Engine.Step();
        return enemy.GetComponent<Enemy>();
    }

    /// <summary>
    /// Locks are looked up by the child named "Lock"; whether its sprite renderer is on is how the
    /// tests read whether an enemy is locked.
    /// </summary>
    static Collider2D LockOf(Enemy enemy) => enemy.transform.Find("Lock").GetComponent<Collider2D>();
    static bool Locked(Enemy enemy) => enemy.transform.Find("Lock").GetComponent<SpriteRenderer>().enabled;
    static AudioSource Sound(bool bgm = false) => bgm ? Find<SoundManager>("SoundManager").bgmSource : Find<SoundManager>("SoundManager").seSource;
    /// <summary>
    /// Returns null when the effects source has played no one-shot yet, so tests clear lastOneShot
    /// to check that a call played nothing.
    /// </summary>
    static string SE() => Sound().lastOneShot?.name;
    /// <summary>
    /// Enumerating a Transform yields only its direct children, so clones nested deeper are not
    /// counted.
    /// </summary>
    static Transform[] Children(string name, string child) => Find<Transform>(name).Cast<Transform>().Where(t => t.name == child).ToArray();
    static Vector3 World(float x, float y) => Camera.main.ScreenToWorldPoint(new Vector3(x, y));
    static float Z(Transform t) => t.eulerAngles.z;

    /// <summary>
    /// DeltaAngle folds both angles onto the shortest difference, so 330 and -30 compare equal; the
    /// difference must be zero to two decimals.
    /// </summary>
    static void AssertAngle(float expected, float actual) => Assert.Equal(0, Mathf.DeltaAngle(expected, actual), 2);

    [Fact]
    public void StartReachedFromMainSwitchesTheEmitterOffAndLoopsTheBgmAfterFiveSeconds() {
        Title();
        GameManager.Instance.LoadScene(2);
        // The load goes through the GameManager's transition, so the active scene is only checked
        // after about two seconds.
        Engine.Run(2.05f);
        Assert.Equal("Shooter", SceneManager.GetActiveScene().name);
        Assert.False(Find<Emitter>("Emitter").gameObject.activeSelf);

        // At 4.8 s the loop clip must not be set yet, and by 5.1 s it must be playing, looping and
        // at volume 0.3.
        Engine.Run(4.8f);
        Assert.NotEqual("Loop", Sound(true).clip?.name);
        Engine.Run(0.3f);
        Assert.Equal("Loop", Sound(true).clip.name);
        Assert.True(Sound(true).isPlaying && Sound(true).loop);
        Assert.Equal(0.3f, Sound(true).volume, 3);
    }

    [Fact]
    public void EmitterOnceOnDropsAnEnemyOfItsListAtY8UnderEnemies() {
        Shooter();
        Const.emitter.SetActive(true);
        // Nothing appears within 1.9 s but one clone does by 2.05 s, which bounds the first spawn
        // wait.
        Engine.Run(1.9f);
        Assert.DoesNotContain(Const.enemies.transform.Cast<Transform>(), t => t.name.EndsWith("(Clone)"));
        Engine.Run(0.15f);
        Transform first = Const.enemies.transform.Cast<Transform>().First(t => t.name.EndsWith("(Clone)"));
        Assert.Contains(first.name, new[] { "Enemy1(Clone)", "Enemy2(Clone)" });
        Assert.Equal(8, first.localPosition.y);
        Assert.InRange(first.localPosition.x, -2.4f, 2.4f);
        // The next wait is at most the interval again.
        Engine.Run(2.05f);
        // childCount counts every child of Enemies, not only clones, so this is a lower bound
        // after another interval.
        Assert.True(Const.enemies.transform.childCount >= 3);
    }

    [Fact]
    public void LaserLocksQueuedContactsOneByOneThenFiresASpreadAndCoolsDown() {
        Shooter();
        Enemy a = Spawn("Enemy1", -1, 3), b = Spawn("Enemy2", 1, 3), c = Spawn("Enemy1", 0, 4);
        var sight = Find<TargetSight>("TargetSight");
        Driver.Down(320, 600);
        // The sight sits 1.2 world units above the touched point.
        Assert.Equal(World(320, 600).y + 1.2f, sight.transform.position.y, 3);

        sight.OnTriggerStay2D(LockOf(a));
        sight.OnTriggerStay2D(LockOf(b));
        // Both contacts are queued, but after 0.12 s only the first is locked; the second locks
        // after another 0.1 s.
        Engine.Run(0.12f);
        Assert.True(Locked(a));
        Assert.False(Locked(b));
        Assert.Equal("Lock", SE());
        Image[] lamps = Find<Transform>("Indicator").Cast<Transform>().Select(t => t.GetComponent<Image>()).ToArray();
        Assert.Equal(sight.IndicatorOnColor, lamps[0].color);
        Assert.Equal(sight.IndicatorOffColor, lamps[1].color);
        Engine.Run(0.1f);
        Assert.True(Locked(b));

        // No laser exists 0.57 s after the first contact, but by 0.67 s both locked targets get
        // one, spread at -30 and 30 degrees.
        Engine.Run(0.35f);
        Assert.Empty(Children("Bullets", "L_Laser(Clone)"));
        Engine.Run(0.1f);
        Transform[] lasers = Children("Bullets", "L_Laser(Clone)");
        Assert.Equal(2, lasers.Length);
        AssertAngle(-30, Z(lasers[0]));
        AssertAngle(30, Z(lasers[1]));
        Assert.Equal("MultiLock", SE());

        // Cooling down: a contact is ignored for 0.5 s.
        sight.OnTriggerStay2D(LockOf(c));
        // A contact 0.4 s into the cool-down is ignored; a new contact after 0.55 s locks again.
        Engine.Run(0.4f);
        Assert.False(Locked(c));
        Engine.Run(0.15f);
        sight.OnTriggerStay2D(LockOf(c));
        Engine.Run(0.12f);
        Assert.True(Locked(c));
    }

    [Fact]
    public void LaserVolleyComesAtOnceOnReleaseOrPastTargetMaxWithTheSpreadWidening() {
        Shooter();
        var sight = Find<TargetSight>("TargetSight");
        Enemy[] enemies = Enumerable.Range(0, 3).Select(i => Spawn("Enemy1", i - 1, 3)).ToArray();
        Driver.Down(320, 600);
        sight.OnTriggerStay2D(LockOf(enemies[0]));
        Engine.Run(0.12f);
        // Releasing the touch fires at once, even with only one lock.
        Driver.Up();
        Assert.Single(Children("Bullets", "L_Laser(Clone)"));

        Engine.Run(0.6f);
        // With targetMax at 2, three locks go past the maximum, so the second volley fires without
        // a release.
        sight.targetMax = 2;
        Driver.Down(320, 600);
        Engine.Run(0.3f);
        foreach (Enemy e in enemies) sight.OnTriggerStay2D(LockOf(e));
        Engine.Run(0.4f);
        Transform[] lasers = Children("Bullets", "L_Laser(Clone)");
        Assert.Equal(4, lasers.Length);
        // Four lasers in all: one from the release plus three from the second volley, the last at
        // -60 degrees, wider than the two-laser spread of plus and minus 30.
        AssertAngle(-60, Z(lasers[3]));
    }

    [Fact]
    public void LaserThatReachesItsEnemyExplodesThereAndDamagesItAndOneThatMissesReleasesItsLock() {
        Shooter();
        Enemy enemy = Spawn("Enemy2", 1, 3);
        var sight = Find<TargetSight>("TargetSight");
        Driver.Down(320, 600);
        sight.OnTriggerStay2D(LockOf(enemy));
        Engine.Run(0.6f);
        L_Laser laser = Children("Bullets", "L_Laser(Clone)").Single().GetComponent<L_Laser>();
        // Moved onto the enemy so the explosion position can be compared with the enemy position.
        laser.transform.position = enemy.transform.position;

        laser.OnTriggerEnter2D(enemy.GetComponent<Collider2D>());
        Transform explode = Children("Bullets", "Explode(Clone)").Single();
        Assert.Equal(enemy.transform.position, explode.position);
        Assert.False(laser.GetComponent<SpriteRenderer>().enabled);
        Assert.False(enemy.GetComponent<SpriteRenderer>().enabled);
        Engine.Run(0.2f);
        // Unity's overloaded equality makes a destroyed object compare equal to null.
        Assert.True(laser == null);
        Assert.Contains(explode.Cast<Transform>(), t => t.gameObject.activeSelf);

        // A laser that reaches nothing in 2 s releases its target's lock.
        Enemy missed = Spawn("Enemy2", -1, 3);
        // With the 0.2 s already run, this passes the sight's 0.5 s cool-down.
        Engine.Run(0.4f); // the sight's cool-down
        sight.OnTriggerStay2D(LockOf(missed));
        Engine.Run(0.6f);
        Assert.True(Locked(missed));
        // Two more seconds without any contact make the laser give up and release the lock.
        Engine.Run(2);
        Assert.False(Locked(missed));
    }

    [Fact]
    public void DamageThrowsDebrisAndAnItemShakesTheStageHidesTheEnemyAndReleasesItsLock() {
        Shooter();
        Enemy enemy = Spawn("Enemy1", 1, 2);
        // Locked by hand, so the test can check that damage releases the lock.
        enemy.transform.Find("Lock").GetComponent<Lock>().LockOn();
        Transform stage = Find<Transform>("Stage");

        enemy.Damage();
        Engine.Step();
        // Damage throws 20 active debris pieces under the enemy and an item at its position moving
        // upward.
        Assert.Equal(20, enemy.transform.Find("BreakBlock(Clone)").Cast<Transform>().Count(t => t.gameObject.activeSelf));
        Transform item = Children("StageObjects", "Item(Clone)").Single();
        Assert.Equal(enemy.transform.position, item.position);
        Assert.True(item.GetComponent<Rigidbody>().velocity.y > 0);
        Assert.True(stage.localPosition.y > 0);
        Assert.False(enemy.GetComponent<SpriteRenderer>().enabled);
        Assert.False(enemy.GetComponent<Rigidbody2D>().simulated);
        Assert.False(Locked(enemy));
        Assert.Equal("Break", SE());
        Engine.Run(0.1f);
        // The stage shake is over within 0.1 s, and the enemy object is destroyed within about two
        // seconds.
        Assert.Equal(Vector3.zero, stage.localPosition);
        Engine.Run(2);
        Assert.True(enemy == null);
    }

    [Fact]
    public void EnemyReachingTheGroundExplodesShakesTheStageAndFlashesTheSky() {
        Shooter();
        Enemy enemy = Spawn("Enemy2", -1, 1);
        var sky = Find<SpriteRenderer>("Sky");
        Color skyColor = sky.color;

        enemy.OnTriggerEnter2D(Find<Collider2D>("Ground"));
        Assert.True(enemy.isDead);
        // A ground hit marks the enemy dead at once and places a 0.6-scale explosion under it.
        Assert.Equal(0.6f, enemy.transform.Find("Explode(Clone)").localScale.x, 3);
        Assert.Equal("Explode", SE());
        Assert.Equal(Colors.White, sky.color);
        Engine.Run(0.05f);
        Assert.True(Find<Transform>("Stage").localPosition.y > 0.1f);
        Engine.Run(0.8f);
        // The white sky flash fades back to the original colour within 0.85 s.
        Assert.Equal(skyColor, sky.color);
        Engine.Run(1.2f);
        Assert.True(enemy == null);
    }

    [Fact]
    public void WeaponButtonCyclesLaserShotBeamWithItsLabelGaugeAndBeam() {
        Shooter();
        GameObject gauge = Find<CircleGauge>("CircleGauge").gameObject, beam = Find<Laser>("Beam").gameObject;
        Assert.Equal("L-LASER", Text("WeaponText"));
        foreach (string label in new[] { "SHOT", "BEAM", "L-LASER" }) {
            // Cleared so each click's sound is checked on its own rather than left over from the
            // previous one.
            Sound().lastOneShot = null;
            Assert.True(Driver.Click("WeaponButton"));
            Assert.Equal(label, Text("WeaponText"));
            // The gauge is shown only for SHOT and the beam only for BEAM.
            Assert.Equal(label == "SHOT", gauge.activeSelf);
            Assert.Equal(label == "BEAM", beam.activeSelf);
            Assert.Equal("Change", SE());
        }
    }

    [Fact]
    public void ShotFiresTowardTheSightEveryFifthOfASecondWhileHeldAboveTheLine() {
        Shooter();
        Driver.Click("WeaponButton");
        Transform player = Find<Transform>("Player");
        Driver.Down(480, 700);
        Engine.Run(1);
        Transform[] bullets = Children("Bullets", "PlayerBullet(Clone)");
        // One second at one bullet per 0.2 s gives four or five bullets, depending on whether the
        // first fires at once.
        Assert.InRange(bullets.Length, 4, 5);
        Vector2 aim = World(480, 700) - player.position;
        Vector2 velocity = bullets[0].GetComponent<Rigidbody2D>().velocity;
        // Bullets move at speed 10 along the line from the player to the sight.
        Assert.Equal(0, Vector2.Distance(aim.normalized * 10, velocity), 3);
        float degree = Basic.GetAim(player.position, World(480, 700)) - 90;
        // The arrow turns to 0.9 of the aim angle.
        AssertAngle(degree * 0.9f, Z(Find<Transform>("Arrow")));

        // Touching at screen y 300, below the line, must fire nothing more.
        Driver.Down(480, 300);
        Engine.Run(0.5f);
        Assert.Equal(bullets.Length, Children("Bullets", "PlayerBullet(Clone)").Length);

        Enemy enemy = Spawn("Enemy1", 1, 2);
        bullets[0].GetComponent<PlayerBullet>().OnTriggerEnter2D(enemy.GetComponent<Collider2D>());
        Assert.Single(Children("Bullets", "Explode(Clone)"));
        Assert.False(enemy.GetComponent<SpriteRenderer>().enabled);
        Engine.Step();
        Assert.True(bullets[0] == null);
    }

    [Fact]
    public void BeamTurnsToTheSightGrowsHitsEveryEnemyInsideShrinksAndRefiresUntilRelease() {
        Shooter();
        Driver.Click("DamageButton");
        // The DamageButton targets give two still enemies to sweep with the beam.
        Enemy[] enemies = { Find<Enemy>("Enemy1(Clone)"), Find<Enemy>("Enemy2(Clone)") };
        Driver.Click("WeaponButton");
        Driver.Click("WeaponButton");
        var laser = Find<Laser>("Beam");
        Transform beam = laser.transform.Find("Beam");
        int Items() => Children("StageObjects", "Item(Clone)").Length;
        Engine.Run(0.2f);
        Vector3 from = Find<Transform>("Player").position;

        Driver.Down(480, 700);
        AssertAngle(Basic.GetAim(from, World(480, 700)) - 90, Z(laser.transform));
        foreach (Enemy e in enemies) laser.OnTriggerEnter2D(e.GetComponent<Collider2D>());
        Engine.Run(0.25f);
        // Within 0.25 s the beam has grown to a length of 800 and its edge is shown.
        Assert.Equal(800, beam.localScale.y, 1);
        Assert.True(laser.transform.Find("Edge1").gameObject.activeSelf);
        Engine.Run(3.1f);
        int hits = Items();
        // Over 3.1 s each of the two enemies is hit 20 to 25 times; each hit leaves an item, and
        // an even count shows both were hit equally.
        Assert.InRange(hits, 2 * 20, 2 * 25);
        Assert.Equal(0, hits % 2);
        Assert.Equal(0, beam.localScale.y, 3);
        // The beam has shrunk to zero and stays idle for 0.9 s, then fires again while the touch
        // is still held.
        Engine.Run(0.9f);
        Assert.Equal(hits, Items());
        Engine.Run(0.6f);
        Assert.True(Items() > hits);

        Driver.Up();
        Engine.Run(0.2f);
        hits = Items();
        // After the release, no further hits come.
        Engine.Run(2);
        Assert.Equal(hits, Items());
    }

    [Fact]
    public void DamageButtonPlacesTwoStillTargetsThatSurviveHitsAndAgainRestartsTheEmitter() {
        Shooter();
        Assert.True(Driver.Click("DamageButton"));
        Assert.Equal("Disable", Text("DamageText"));
        Assert.Equal(new[] { "Enemy1(Clone)", "Enemy2(Clone)" }, Const.enemies.transform.Cast<Transform>().Select(t => t.name));
        var enemy = Find<Enemy>("Enemy1(Clone)");
        // The placed targets sit at a fixed position with no gravity, the emitter is off, and
        // damage does not remove them.
        Assert.Equal(new Vector3(2.09f, 3.23f), enemy.transform.localPosition);
        Assert.Equal(0, enemy.GetComponent<Rigidbody2D>().gravityScale);
        Assert.False(Const.emitter.activeSelf);
        enemy.Damage();
        Engine.Run(2.1f);
        Assert.True(enemy != null && enemy.GetComponent<SpriteRenderer>().enabled);

        Assert.True(Driver.Click("DamageButton"));
        Assert.Equal("Enable", Text("DamageText"));
        // A second click clears all enemies and turns the emitter back on.
        Assert.Equal(0, Const.enemies.transform.childCount);
        Assert.True(Const.emitter.activeSelf);
    }

    [Fact]
    public void CloudsDriftLeftWhenEnabledAndWrapPastMinusTen() {
        Shooter();
        var cloud = Find<Cloud>("Cloud");
        float x = cloud.transform.position.x;
        Engine.Run(1);
        // Clouds stay put until enabled, then drift 0.1 units per second left; disabling them
        // through Clouds stops them again.
        Assert.Equal(x, cloud.transform.position.x);
        Find<Stage>("Stage").CloudsEnable(true);
        Engine.Run(1);
        Assert.Equal(x - 0.1f, cloud.transform.position.x, 3);
        Find<Clouds>("Clouds").Enable(false);
        Engine.Run(1);
        Assert.Equal(x - 0.1f, cloud.transform.position.x, 3);

        cloud.transform.localPosition = new Vector3(-10.01f, 1);
        Engine.Step();
        // Past -10 a cloud reappears near x 10 at a height between 0 and 4.5.
        Assert.InRange(cloud.transform.localPosition.x, 9.9f, 10.1f);
        Assert.InRange(cloud.transform.localPosition.y, 0, 4.5f);
    }

    [Fact]
    public void CircleGaugeClampsTo51AndTicksOnlyPastTwoDegrees() {
        Shooter();
        var gauge = Find<CircleGauge>("CircleGauge");
        gauge.SetAngle(-80);
        // -80 is clamped to -51 and plays a tick.
        AssertAngle(-51, Z(gauge.Arrow.transform));
        Assert.Equal("Tick", SE());
        Sound().lastOneShot = null;
        // The test expects no tick at 49.5 but a tick at 48.
        gauge.SetAngle(49.5f);
        Assert.Null(SE());
        gauge.SetAngle(48);
        Assert.Equal("Tick", SE());
    }

    [Fact]
    public void FpsCounterKeptFromTheStartStableAspectCloudAndButtonCircleRunInTheScenes() {
        Engine.LoadScene(0);
        Engine.Run(1.1f);
        Assert.Equal("60", Text("FPSCounter"));
        Shooter();
        // The camera keeps an orthographic size of 4.8.
        Assert.Equal(4.8f, Camera.main.orthographicSize, 4);
        var cloud = (RectTransform)Find<WCloud>("WCloud").transform;
        cloud.anchoredPosition = new Vector2(-560, 30);
        Engine.Run(0.25f);
        // The cloud moves 20 units per second left, then within the next 0.3 s wraps to between
        // 565 and 570.
        Assert.Equal(-565, cloud.anchoredPosition.x, 3);
        Engine.Run(0.3f);
        Assert.InRange(cloud.anchoredPosition.x, 565, 570);
        // The circle turns at -50 degrees per second; the extra 1/60 s is the frame run by
        // Shooter().
        AssertAngle(-50 * (1 / 60f + 0.55f), Z(Find<ButtonCircle>("Circle").transform)); // Shooter() ran one frame
        Assert.Equal("60", Text("FPSCounter"));
    }
}
