/*
 * Makes a timed projectile. It dies after five seconds, or on impact damages the struck Damagable
 * and, when Splash is positive, each other Enemy-layer Damagable in range once. Then it hides,
 * emits particles and is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(ParticleSystem))]
public class BulletScript : MonoBehaviour {
    public int Damage;
    public float Splash;
    public int Particles;
    
	void Start () {
        Destroy(gameObject, 5);
    }

    void OnCollisionEnter(Collision collision) {
        Damagable d = collision.gameObject.GetComponent<Damagable>();
        if (d != null) {
            d.Damage(Damage);
        }
        if (Splash > 0) {
            // Adding the direct target to the set first stops it from taking splash damage a
            // second time.
            HashSet<Damagable> ds = new HashSet<Damagable>();
            ds.Add(d);
            Collider[] cs = Physics.OverlapSphere(transform.position, Splash, 1 << LayerMask.NameToLayer("Enemy"));
            foreach (Collider c in cs) {
                d = c.GetComponent<Damagable>();
                if (d == null || ds.Contains(d)) continue;
                d.Damage(Damage);
                ds.Add(d);
            }
        }
        GetComponent<SpriteRenderer>().enabled = false;
        GetComponent<Collider>().enabled = false;
        GetComponent<ParticleSystem>().Emit(Particles);
        Destroy(gameObject, 2);
    }
}
