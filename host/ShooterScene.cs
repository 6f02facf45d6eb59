using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Scene 2 "Shooter": the Main objects with WGameManager in GameManager's place (GameManager's
/// Awake and DoStart run there too), plus the shooter that WGameManager and Player find by name.
/// </summary>
public static partial class Scenes {
    static void RegisterShooterPrefabs() {
        Engine.RegisterPrefab("Explode", () => {
            var explode = Add<Explode>("Explode");
            // Child 0 is the puff that Explode clones.
            GameObject puff = Obj("Puff", explode.gameObject, false);
            puff.AddComponent<SpriteRenderer>();
            puff.AddComponent<ExplodeChild>();
            return explode.gameObject;
        });
        Engine.RegisterPrefab("BreakBlock", () => {
            var breakBlock = Add<BreakBlock>("BreakBlock");
            breakBlock.Block = Obj("Block", breakBlock.gameObject, false);
            breakBlock.Block.AddComponent<SpriteRenderer>();
            breakBlock.Block.AddComponent<Rigidbody2D>();
            return breakBlock.gameObject;
        });
        Engine.RegisterPrefab("Item", () => {
            GameObject item = Add<SpriteRenderer>("Item").gameObject;
            item.AddComponent<Rigidbody>();
            return item;
        });
        foreach (string name in new[] { "Enemy1", "Enemy2" }) {
            Engine.RegisterPrefab(name, () => {
                GameObject enemy = Add<SpriteRenderer>(name).gameObject;
                enemy.tag = "Enemy";
                enemy.AddComponent<Rigidbody2D>();
                // Enemy.Update turns it on once the enemy is down to y 5.4.
                enemy.AddComponent<Collider2D>().enabled = false;
                enemy.AddComponent<Enemy>();
                GameObject mark = Obj("Lock", enemy);
                mark.tag = "EnemyLock";
                mark.AddComponent<SpriteRenderer>().enabled = false;
                mark.AddComponent<Collider2D>();
                mark.AddComponent<Lock>();
                return enemy;
            });
        }
        // The player's bullet and laser, which Player clones.
        foreach (System.Type shot in new[] { typeof(PlayerBullet), typeof(L_Laser) }) {
            Engine.RegisterPrefab(shot.Name, () => {
                GameObject go = Add<SpriteRenderer>(shot.Name).gameObject;
                go.AddComponent<Rigidbody2D>();
                go.AddComponent<Collider2D>();
                go.AddComponent(shot);
                return go;
            });
        }
    }

    static GameObject Prefab(string name) => Resources.Load(name) as GameObject;

    static void BuildShooter() {
        GameManager gm = BuildMain(typeof(WGameManager));
        // WGameManager finds the shooter's Emitter by name; the ball game's item emitter goes by another.
        gm.Emitter.name = "ItemEmitter";

        // The stage that WGameManager shakes and flashes.
        GameObject world = gm.Stage;
        var stage = world.AddComponent<Stage>();
        stage.Sky = gm.Sky;
        stage.skyColor = new Color(0.4f, 0.7f, 1f);
        stage.Clouds = gm.Ball.GetComponent<Ball>().Clouds;
        stage.Clouds.AddComponent<Clouds>();
        for (int i = 0; i < 2; i++) {
            var cloud = Add<Cloud>("Cloud", stage.Clouds);
            cloud.gameObject.AddComponent<SpriteRenderer>();
            cloud.transform.localPosition = new Vector3(4 - 6 * i, 2 + i);
        }

        GameObject enemies = Obj("Enemies", world);
        Obj("StageObjects", world);
        Obj("Fellow", world);
        GameObject bullets = Obj("Bullets", world);
        var emitter = Add<Emitter>("Emitter", world);
        emitter.Enemies = new List<GameObject> { Prefab("Enemy1"), Prefab("Enemy2") };
        GameObject placed = Object.Instantiate(Prefab("Enemy2"), enemies.transform);
        placed.name = "Enemy2";
        placed.transform.localPosition = new Vector3(0, 8);

        TargetSight sight = BuildTargetSight();
        var player = Add<Player>("Player", world);
        player.transform.localPosition = new Vector3(0, -3.5f);
        player.TargetSight = sight.gameObject;
        player.Bullets = bullets;
        player.BulletPrefab = Prefab("PlayerBullet");
        // The scene's bullet template points at the Bullets that hold its explosions.
        player.BulletPrefab.GetComponent<PlayerBullet>().bulletParent = bullets;
        player.Laser = Prefab("L_Laser");
        var gauge = Add<CircleGauge>("CircleGauge", player.gameObject);
        gauge.Arrow = Add<SpriteRenderer>("Arrow", gauge.gameObject).gameObject;
        player.CircleGauge = gauge.gameObject;
        // The beam is on only for the Beam weapon.
        var beam = Add<Laser>("Beam", player.gameObject, false);
        foreach (string part in new[] { "Beam", "Edge1", "Edge2", "Center" })
            Add<SpriteRenderer>(part, beam.gameObject);
        beam.transform.Find("Beam").gameObject.AddComponent<Collider2D>();
        // The body hands the child's contacts to Laser.
        beam.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0;
        player.Beam = beam.gameObject;

        Label("WeaponText", gm.Canvas);
        Label("DamageText", gm.Canvas);
        Add<Image>("Circle", Button("WeaponButton", gm.Canvas, player.ChangeWeapon).gameObject).gameObject.AddComponent<ButtonCircle>();
        Add<Image>("WCloud", gm.Canvas).gameObject.AddComponent<WCloud>();
        Button("DamageButton", gm.Canvas, player.ChangeDamage);
    }

    /// <summary>The crosshair with its lock counter, lock gauge and the area whose collider meets the enemies' locks.</summary>
    static TargetSight BuildTargetSight() {
        var sight = Add<TargetSight>("TargetSight");
        GameObject s = sight.gameObject;
        s.AddComponent<SpriteRenderer>();
        s.AddComponent<Rigidbody2D>();
        sight.IndicatorOnColor = new Color(1f, 0.3f, 0.2f);
        sight.IndicatorOffColor = new Color(0.5f, 0.5f, 0.5f);
        sight.TargetAreaColor = new Color(1f, 0.3f, 0.2f, 0.5f);
        sight.TargetAreaOffColor = new Color(1f, 1f, 1f, 0.3f);
        GameObject indicator = Obj("Indicator", s);
        for (int i = 0; i < sight.targetMax; i++) Add<Image>("Indicator" + i, indicator);
        GameObject area = Add<SpriteRenderer>("TargetArea", s).gameObject;
        Add<Collider2D>("Collider", area);
        Add<Image>("Bar", Obj("Lock", s));
        Panel("UIParts", s);
        Obj("ItemCollector", s);
        return sight;
    }
}
