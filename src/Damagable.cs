/*
 * Subtracts damage from Health and destroys the object once Health drops below zero.
 */
using UnityEngine;

public class Damagable : MonoBehaviour {
    public int Health;
	
    public void Damage(int amount) {
        Health -= amount;
        if (Health < 0) {
            Destroy(gameObject);
        }
    }
}
