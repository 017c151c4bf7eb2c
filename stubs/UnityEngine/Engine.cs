// Stand-in for the Unity engine: the frame loop, time, input, physics contacts, nav agents and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public static class Engine {
        // Live scene objects; prefabs are kept out.
        public static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<(GameObject obj, float time)> destroys = new List<(GameObject, float)>();
        static readonly List<(IEnumerator routine, float time)> coroutines = new List<(IEnumerator, float)>();
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        public static void Prefab(GameObject prefab) {
            Objects.Remove(prefab);
            foreach (Transform child in prefab.transform.children) Prefab(child.gameObject);
        }

        internal static void Resume(IEnumerator routine) {
            if (routine.MoveNext()) coroutines.Add((routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        public static void Step(float dt) {
            Time.deltaTime = dt;
            Time.time += dt;
            List<MonoBehaviour> behaviours = Objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started)) {
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours) Call(b, "Update");
            var due = coroutines.FindAll(c => c.time <= Time.time);
            coroutines.RemoveAll(due.Contains);
            // Coroutines keep being resumed after their behaviour or object is destroyed, unlike
            // Unity, which stops them.
            foreach (var c in due) Resume(c.routine);

            foreach (GameObject o in Objects) {
                NavMeshAgent agent = o.GetComponent<NavMeshAgent>();
                if (agent != null) {
                    // Straight at the destination, stopping on it.
                    if (agent.destination is Vector3 d) {
                        Vector3 to = d - o.transform.position;
                        // The agent moves straight at full speed with no acceleration, path or
                        // obstacle avoidance, and the object's rotation is never turned whatever
                        // updateRotation says, unlike Unity's NavMeshAgent.
                        agent.velocity = to.sqrMagnitude <= agent.speed * agent.speed * dt * dt ? to * (1 / dt) : to.normalized * agent.speed;
                    }
                    o.transform.position += agent.velocity * dt;
                }
                Rigidbody body = o.GetComponent<Rigidbody>();
                // A body moves only by its velocity with no gravity or drag, unlike a Unity
                // Rigidbody, which falls under gravity by default.
                if (body != null) o.transform.position += body.velocity * dt;
            }

            // OnCollisionEnter once per new contact in which a rigidbody takes part, to both sides.
            Collider[] colliders = Physics.Colliders().ToArray();
            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++) {
                for (int j = i + 1; j < colliders.Length; j++) {
                    Collider a = colliders[i], b = colliders[j];
                    if (!a.enabled || !b.enabled || !a.Within(b.transform.position, b.radius)) continue;
                    if (a.GetComponent<Rigidbody>() == null && b.GetComponent<Rigidbody>() == null) continue;
                    if (touching.Add((a, b)) && !contacts.Contains((a, b))) {
                        Send(a, b);
                        Send(b, a);
                    }
                }
            }
            contacts = touching;

            foreach (var d in destroys.FindAll(d => d.time <= Time.time)) Kill(d.obj);
            destroys.RemoveAll(d => d.time <= Time.time);
            if (SceneManager.loading >= 0) {
                int index = SceneManager.loading;
                SceneManager.loading = -1;
                foreach (GameObject o in Objects.ToList()) Kill(o);
                SceneManager.Builders[index]();
            }
        }

        static void Send(Collider to, Collider other) {
            foreach (MonoBehaviour b in to.gameObject.components.OfType<MonoBehaviour>().ToList()) {
                Call(b, "OnCollisionEnter", new Collision { gameObject = other.gameObject });
            }
        }

        // The most derived Start, Update or OnCollisionEnter, whatever its access; script exceptions pass through.
        static void Call(MonoBehaviour b, string name, params object[] args) {
            // Awake, OnEnable, LateUpdate, FixedUpdate and other messages are never sent, unlike
            // Unity.
            MethodInfo m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        static void Kill(GameObject o) {
            o.destroyed = true;
            Objects.Remove(o);
            foreach (Component c in o.components) c.destroyed = true;
            foreach (Transform child in o.transform.children) Kill(child.gameObject);
        }
    }

    public static class Time {
        public static float time, deltaTime;
    }

    public static class Input {
        // Set by the host; an unset axis reads 0.
        public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        /// <summary>
        /// Returns the value exactly as set, with no smoothing, and 0 rather than Unity's exception
        /// for an axis name that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => Axes.TryGetValue(axisName, out float v) ? v : 0;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class LayerMask {
        // Named by the host.
        public static readonly Dictionary<string, int> Layers = new Dictionary<string, int>();
        public static int NameToLayer(string layerName) => Layers.TryGetValue(layerName, out int l) ? l : -1;
    }

    public class Rigidbody : Component {
        public Vector3 velocity;
    }

    // A sphere of radius round the object's position.
    public class Collider : Component {
        public float radius;
        public bool enabled = true;
        internal bool Within(Vector3 center, float r) => (transform.position - center).sqrMagnitude < (r + radius) * (r + radius);
    }

    public class Collision {
        public GameObject gameObject;
    }

    public static class Physics {
        internal static IEnumerable<Collider> Colliders() => Engine.Objects.Select(o => o.GetComponent<Collider>()).Where(c => c != null && c.enabled);
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && c.Within(position, radius)).ToArray();
    }

    public class SpriteRenderer : Component {
        public Color color;
        public bool enabled = true;
    }

    public class ParticleSystem : Component {
        public int emitted;
        public void Emit(int count) { emitted += count; }
    }

    public class AudioSource : Component { }
}

namespace UnityEngine.AI {
    public class NavMeshAgent : Component {
        public Vector3 velocity;
        public float speed;
        public bool updateRotation = true;
        internal Vector3? destination;
        public void SetDestination(Vector3 target) { destination = target; }
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        // Scene builders by build index, registered by the host.
        public static readonly Dictionary<int, Action> Builders = new Dictionary<int, Action>();
        internal static int loading = -1;
        // Carried out at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) { loading = sceneBuildIndex; }
    }
}
