/*
 * Runs the player's three weapons, chosen by the weapon field. While the left button is held,
 * Update fires Shot bullets toward TargetSight every bulletInterval, or turns the Beam child
 * toward the sight and switches its Laser component on at press and off at release. Laser-weapon
 * shots are not made here: TargetSight calls Fire once per locked target. ChangeWeapon cycles
 * Laser, Shot, Beam and back to Laser, and tells TargetSight. ChangeDamage toggles a mode that
 * respawns two fixed enemies.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    public GameObject Bullets;
    public GameObject BulletPrefab;
    public GameObject TargetSight;
    public GameObject CircleGauge;
    public GameObject Laser;
    public GameObject Beam;

    private Text weaponLabel;
    private Text damageLabel;

    public Weapon.Type weapon;
    private float bulletTime;
    private float bulletInterval = 0.2f;
    private Vector2 limitPos = new Vector2(2.5f, 2);
    private GameObject enemy;

    void Start()
    {
        Application.targetFrameRate = 60;
        enemy = GameObject.Find("Enemy2");

        weapon = Weapon.Type.Laser;

        CircleGauge.SetActive(false);

        weaponLabel = GameObject.Find("WeaponText").GetComponent<Text>();
        weaponLabel.text = "L-LASER";

        damageLabel = GameObject.Find("DamageText").GetComponent<Text>();
        damageLabel.text = "Enable";
    }

    void Update()
    {
        // ShotGun
        if (weapon == Weapon.Type.Shot)
        {
            if (Input.GetMouseButton(0))
            {
                // target近い
                if (TargetSight.transform.position.y < -1.5f) return;
                // The return above leaves Update while the sight is below y -1.5, so the timer
                // does not run there.
                bulletTime += Time.deltaTime;
                // A bullet fires on the first frame past 0.2 s, which at 60 fps is the 13th frame
                // (about 0.217 s).
                if (bulletTime > bulletInterval)
                {
                    Fire(TargetSight);
                    bulletTime = 0;
                }
            }
        }

        // Beam
        if (weapon == Weapon.Type.Beam)
        {
            if (Input.GetMouseButton(0))
            {
                // target近い
                if (TargetSight.transform.position.y < -1.5f) return;
                // Shot bullets get the same aim-minus-90 rotation, and PlayerBullet.Fire moves
                // them along transform.up.
                var degree = Basic.GetAim(transform.position, TargetSight.transform.position) - 90;
                Beam.transform.eulerAngles = new Vector3(0, 0, degree);
            }
            // Down and Up each fire once per press, so every Enable is matched by a Disable on
            // release.
            if (Input.GetMouseButtonDown(0))
            {
                Beam.GetComponent<Laser>().Enable();
            }
            if (Input.GetMouseButtonUp(0))
            {
                Beam.GetComponent<Laser>().Disable();
            }
        }
    }

    public void Fire(GameObject target, float deg = 0)
    {
        GameObject b = null;
        if (weapon == Weapon.Type.Laser) b = Laser;
        if (weapon == Weapon.Type.Shot) b = BulletPrefab;
        // Beam returns before anything is instantiated, because the beam is a persistent child
        // that Update drives.
        if (weapon == Weapon.Type.Beam) return;

        GameObject bullet = Instantiate(b, Bullets.transform);
        bullet.transform.position = transform.position;
        if (weapon == Weapon.Type.Laser)
        {
            // L_Laser receives the locked target and the spread angle that TargetSight computes
            // for each shot.
            bullet.GetComponent<L_Laser>().Fire(target, deg);
        }
        else
        {
            // Only Shot reaches this branch, because Beam has already returned above.
            var degree = Basic.GetAim(transform.position, TargetSight.transform.position) - 90;
            bullet.transform.eulerAngles = new Vector3(0, 0, degree);

            if (weapon == Weapon.Type.Shot)
                bullet.GetComponent<PlayerBullet>().Fire();
            else if (weapon == Weapon.Type.Beam)
                bullet.GetComponent<Laser>().Fire();
            return;
        }
    }

    public void ChangeWeapon()
    {
        Debug.Log("ChangeWeapon called");
        if (weapon == Weapon.Type.Laser)
        {
            weapon = Weapon.Type.Shot;
            weaponLabel.text = "SHOT";
            CircleGauge.SetActive(true);
            Beam.SetActive(false);
        }
        else if (weapon == Weapon.Type.Shot)
        {
            weapon = Weapon.Type.Beam;
            weaponLabel.text = "BEAM";
            CircleGauge.SetActive(false);
            Beam.SetActive(true);
        }
        else if (weapon == Weapon.Type.Beam)
        {
            weapon = Weapon.Type.Laser;
            weaponLabel.text = "L-LASER";
            CircleGauge.SetActive(false);
            Beam.SetActive(false);
        }
        // TargetSight needs the new type, because its open, close and aim handling depends on it.
        TargetSight.GetComponent<TargetSight>().Change(weapon);

        // SoundManager.Instance plays the change sound after every switch, including a wrap back
        // to Laser.
        SoundManager.Instance.PlaySE(Config.SE.Change);
    }

    public void ChangeDamage()
    {
        // The flag is flipped first, and the Enemies container is emptied in both cases before its
        // new state is set up.
        Const.disableDamage = !Const.disableDamage;
        Const.enemies.transform.Clear();

        if (Const.disableDamage)
        {
            var obj1 = Basic.LoadPrefab("Enemy1");
            obj1.transform.position = new Vector2(2.09f, 3.23f);
            obj1.GetComponent<Rigidbody2D>().gravityScale = 0;
            // SetParent with worldPositionStays false keeps the position set above as the local
            // position inside the Enemies container.
            obj1.transform.SetParent(Const.enemies.transform, false);
            obj1.GetComponent<Collider2D>().enabled = true;

            var obj2 = Basic.LoadPrefab("Enemy2");
            obj2.transform.position = new Vector2(-0.75f, 3.0f);
            obj2.GetComponent<Rigidbody2D>().gravityScale = 0;
            obj2.transform.SetParent(Const.enemies.transform, false);
            obj2.GetComponent<Collider2D>().enabled = true;

            // In the no-damage mode the Emitter is hidden and only the two fixed enemies remain;
            // switching back shows the Emitter again and spawns nothing here.
            Const.emitter.SetActive(false);
            damageLabel.text = "Disable";
        }
        else
        {
            Const.emitter.SetActive(true);
            damageLabel.text = "Enable";
        }
    }
}
