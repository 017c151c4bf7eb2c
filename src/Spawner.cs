/*
 * Starts a coroutine that spawns SpawnEnemy at SpawnPoint's position and rotation right away, then
 * once every SpawnTime seconds while this component exists.
 */
using UnityEngine;
using System.Collections;

public class Spawner : MonoBehaviour {
    public Transform SpawnPoint;
    public GameObject SpawnEnemy;
    public float SpawnTime;

    private void Start() {
        StartCoroutine(Spawn());
    }

    private IEnumerator Spawn() {
        while (this) {
            Instantiate(SpawnEnemy, SpawnPoint.position, SpawnPoint.rotation);
            yield return new WaitForSeconds(SpawnTime);
        }
    }
}
