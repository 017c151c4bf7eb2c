// Stand-in for the Unity engine: objects, components and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;

        // False once destroyed, as the scripts test it.
        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        // Copies the object with its components and children; references inside are not remapped.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
            GameObject copy = Copy(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        static GameObject Copy(GameObject original) {
            GameObject copy = new GameObject(original.name) { layer = original.layer };
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            foreach (Component c in original.components) {
                if (c is Transform) continue;
                // The clone also carries the started and destroyed flags, so a copy of a behaviour
                // that has already started never gets Start, unlike a Unity clone.
                Component clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in original.transform.children) {
                Copy(child.gameObject).transform.parent = copy.transform;
            }
            return copy;
        }

        // Carried out at the end of the frame in which t seconds have passed.
        public static void Destroy(GameObject obj, float t = 0) {
            Engine.destroys.Add((obj, Time.time + t));
        }
    }

    public class GameObject : Object {
        public string name;
        public int layer;
        public Transform transform;
        internal List<Component> components = new List<Component>();

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public T GetComponent<T>() where T : Component => (T)components.Find(c => c is T);

        public T GetComponentInChildren<T>() where T : Component {
            T found = GetComponent<T>();
            foreach (Transform child in transform.children) {
                found = found ?? child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type) {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true)) {
                if (!components.Exists(c => r.type.IsInstanceOfType(c))) AddComponent(r.type);
            }
            Component added = (Component)Activator.CreateInstance(type);
            added.gameObject = this;
            components.Add(added);
            return added;
        }

        // Among live scene objects only.
        public static GameObject Find(string name) => Engine.Objects.Find(o => o.name == name);
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
    }

    public class MonoBehaviour : Component {
        internal bool started;

        // Runs to the first yield at once; Engine.Step resumes it.
        public void StartCoroutine(IEnumerator routine) {
            Engine.Resume(routine);
        }
    }

    public class WaitForSeconds {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent {
            get => parentTransform;
            // localPosition and localRotation are kept, so the world pose moves with the new
            // parent, unlike Unity's parent setter, which keeps the world pose.
            set {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }
        public Vector3 position {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : parent.rotation.Inverse() * (value - parent.position);
        }
        public Quaternion rotation {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : parent.rotation.Inverse() * value;
        }
        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        /// <summary>
        /// Only direct children with this exact name are found; Unity's Find also takes a
        /// slash-separated path.
        /// </summary>
        public Transform Find(string name) => children.Find(c => c.gameObject.name == name);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute {
        internal Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }

    public class HideInInspector : Attribute { }
}
