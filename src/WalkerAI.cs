using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
public class WalkerAI : MonoBehaviour {

    // Player disguised as a gameobject and a nav mesh agent
    private GameObject player;
    private NavMeshAgent agent;

    // Fill with hard coded data (naughty practice). 
    private void Start() {
        // Needs an object named exactly "Player" with a PlayerController, or the Update calls
        // throw.
        player = GameObject.Find("Player");
        agent = GetComponent<NavMeshAgent>();
    }

    // Run once per frame - this is when we set the destination of the AI.
    private void Update() {
        agent.SetDestination(player.transform.position);
        // Check proximity and end game if the player is too close.
        if ((player.transform.position - transform.position).sqrMagnitude < 0.75f)
            player.GetComponent<PlayerController>().killed = true;
    }
}
