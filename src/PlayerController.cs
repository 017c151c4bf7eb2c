using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(NavMeshAgent))] // Preemptively add nav mesh agent component
public class PlayerController : ShooterBase {
    // Boring exposed fields
    public int health;

    public Transform maincamera;
    public float elevatespeed;
    public float turnspeed;

    // Weapon element selection
    public int selectedWeapon = 0;

    // Nav mesh that moves the player because it has that component >:)
    private NavMeshAgent agent;
    // 45 degree cosine of a 90 degree rotation of the vector 0 0 1, which is the maximum rotation down
    const float cos45 = 0.70710678118654752440084436210485f;
    // Need to prevent continuously switching
    private int lastchangeweapon;
    
    private GunDisplay disp;

    public float charge;

    // Dead :(
    public bool killed;

    protected override void Start() {
        base.Start();
        agent = GetComponent<NavMeshAgent>();
        disp = GetComponentInChildren<GunDisplay>(); // Things are nested. GunDisplay is in the main camera.
        // Lock the mouse to the screen.
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        // Says that you control the rotation of the object, not the movement. Ergo agent makes you move upright.
        agent.updateRotation = false;
    }

    protected override void Update() {
        base.Update();

        // When dead, the player stops moving and skips all input except restart, which reloads the
        // first scene in the build.
        if (killed) { // If we're dead, our life is over
            agent.velocity = Vector2.zero;
            if (Input.GetAxis("Restart") > 0)
                SceneManager.LoadScene(0); // Reload the scene
            return; // Don't run this code any more
        }

        // Charge runs during charge process.
        if (Input.GetAxis("Fire1") > 0) {
            charge += 2 * Time.deltaTime;
            if (charge > 8) charge = 8;
            else if (charge < 1) charge = 1;
        } else if (charge > 0 || Input.GetAxis("Fire1") < 0) { // Condition of charging cancelled, or released
            Shoot(maincamera.forward);
            charge = 0;
        } else {
            charge = 0;
        }

        // Select weapon with ChangeWeapon based on what gun is pointed at. Can send 1 -1 or 0
        float cw = Input.GetAxis("ChangeWeapon");
        // The 0.75 threshold with lastchangeweapon makes a held input switch only once; the axis
        // has to return near zero before it can switch again.
        if (cw > 0.75f) { // Certain positive direction - change weapon up
            if (lastchangeweapon != 1) {
                // Wraps around the weapon list; switching drops any charge built up.
                selectedWeapon = (selectedWeapon + 1) % bullets.Length;
                lastchangeweapon = 1;
                charge = 0;
            }
        } else if (cw < -0.75f) { // Certain negative direction - change weapon down
            if (lastchangeweapon != -1) {
                // Adding Length before the modulo keeps the index non-negative when stepping down
                // from 0.
                selectedWeapon = (selectedWeapon - 1 + bullets.Length) % bullets.Length;
                lastchangeweapon = -1;
                charge = 0;
            }
        } else { // Reset it.
            lastchangeweapon = 0;
        }
        // Compute the direction of the forward and right (strafe) vectors for moving the player around
        Vector3 fwddir = new Vector3(
            Input.GetAxis("Horizontal"),
            0,
            Input.GetAxis("Vertical")
        );
        // Normalize only when the length exceeds 1, so diagonal input isn't faster while analog
        // input below 1 keeps its smaller magnitude.
        if (fwddir.x * fwddir.x + fwddir.z * fwddir.z > 1) {
            fwddir.Normalize(); // Clamp speed at 1.
        }
    
        transform.rotation *= Quaternion.AngleAxis(turnspeed * Input.GetAxis("Mouse X") * Time.deltaTime, Vector3.up); // Rotate around the up axis 
        Quaternion lrot;
        maincamera.localRotation = lrot = maincamera.localRotation * Quaternion.AngleAxis(elevatespeed * Input.GetAxis("Mouse Y") * Time.deltaTime, Vector3.right); // Rotate around the right axis
        // A pure pitch rotation by angle a has w = cos(a/2), so w at or below cos45 means the
        // pitch has reached 90 degrees; clamp it to exactly 90 up or down, keeping the sign of x.
        if (lrot.w <= cos45) { // If the rotation is too far up or down, stop and retain that value
            lrot.w = cos45;
            lrot.x = cos45 * Mathf.Sign(lrot.x);
            maincamera.transform.localRotation = lrot;
        }

        // finally, move using nav mesh and move direction
        agent.velocity = transform.rotation * fwddir * agent.speed;

        // The cast truncates, so charge 3.9 lights three squares.
        disp.SetAllBarLevels(selectedWeapon, (int)charge);
    }

    protected void Shoot(Vector3 direction) {
        GameObject newbullet = Shoot(selectedWeapon, direction);
        if (newbullet == null) {
            return;
        }
        // Charge scales each weapon differently. Weapon 0 splash grows by 1 + 7c/8, giving 8x at
        // c=8. Weapon 1 damage grows by 1 + 3c/8, giving 4x at c=8.
        switch (selectedWeapon) {
            case 0:
                // Increase the size of the explosion by scaling the current explosion radius
                newbullet.GetComponent<BulletScript>().Splash *= 1 + 7 * charge / 8;
                break;
            case 1:
                // Increase the bullet damage 
                newbullet.GetComponent<BulletScript>().Damage = (int)(newbullet.GetComponent<BulletScript>().Damage * (1 + 3 * charge / 8));
                break;
            case 2:
                // Fire more bullets by creating delayed events that create new gun bullets
                for (int i = 2; i < charge; i++) {
                    AddAlarmEvent(0.125f * (i - 1), () => {
                        // Extra shots bypass the fire delay and aim where the camera faces when
                        // they fire, not at release.
                        Shoot(2, maincamera.forward, true);
                    });
                }
                break;
        }

    }  
}
