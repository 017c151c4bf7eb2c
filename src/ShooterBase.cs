using UnityEngine;
using System.Collections.Generic;
using UnityEngine.AI;

public class ShooterBase : MonoBehaviour {
    // Weapon data array
    public BulletData[] bullets;
    protected delegate void TimeEventAction();
    // Priority queue storing delegates sorted by their time
    PriorityQueue<TimeEventAction, float> alarm = new PriorityQueue<TimeEventAction, float>();
    public Transform bulletSpawn;


    // Initialize all of the guns to be allowed to fire.
    protected virtual void Start() {
        foreach (var bullet in bullets) {
            bullet.Init(this);
        }
    }

    // Dequeue all events that have occured before the time ordering in the queue.
    protected virtual void Update() {
        // This drains every event due this frame, including ones a callback adds with a zero
        // delay, before returning.
        TimeEventAction t = null;
        while (alarm.DequeueBefore(Time.time, ref t))
            t();
    }

    protected void AddAlarmEvent(float relativetime, TimeEventAction action) {
        alarm.Enqueue(action, Time.time + relativetime);
    }

    protected GameObject Shoot(int weaponindex, Vector3 direction, bool ignoredelay = false) {
        return bullets[weaponindex].Shoot(direction, ignoredelay);
    }

    // Bullet data for a weapon.
    [System.Serializable]
    public class BulletData {
        public GameObject prefab; // Bullet prefab
        public float speed; // Speed of bullet
        public float fireTime; // Time before gun can fire again.
        /// <summary>
        /// A fresh BulletData can't fire until Init runs in Start.
        /// </summary>
        private bool canfire; // Can't fire before this variable is set to true
        [HideInInspector]private ShooterBase shooter; // Shooterbase (because this is not a monobehaviour).

        internal GameObject Shoot(Vector3 direction, bool ignoredelay = false) {
            // Don't shoot if we can't shoot!
            if (!canfire && !ignoredelay)
                return null;
            // Actually spawn the new bullet
            GameObject o = Object.Instantiate(prefab, shooter.bulletSpawn.position, Quaternion.identity);
            // Normalize the direction so only speed sets the bullet speed; the prefab must have a
            // Rigidbody.
            o.GetComponent<Rigidbody>().velocity = this.speed * direction.normalized; // Add velocity
            // With fireTime at 0 or less, there is no cooldown and the gun can fire every call.
            if (fireTime > 0) { // Delay to firing.
                this.canfire = false;
                // The cooldown runs through the owner's alarm queue, so it only clears while the
                // owner's Update keeps running.
                shooter.AddAlarmEvent(fireTime, () => this.canfire = true);
            }
            return o;
        }
        public void Init(ShooterBase shooter) {
            this.shooter = shooter;
            this.canfire = true;
        }
    }
}
