// Stand-in for the Unity engine (not Unity itself): objects, components and the transform
// hierarchy, as far as the game's scripts call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>Clones the object with its children; references into the original point at the clone.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>();
            var copy = Clone(original, null, map);
            foreach (var pair in map.Where(p => p.Key is Component && p.Key is not Transform))
                foreach (var field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    var value = field.GetValue(pair.Key);
                    field.SetValue(pair.Value, value != null && map.TryGetValue(value, out var mapped) ? mapped : value);
                }
            // The rotation argument is ignored, unlike Unity, which gives the clone that rotation.
            copy.transform.position = position;
            return copy;
        }

        static GameObject Clone(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            // The clone keeps the original's name, while Unity appends "(Clone)".
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            copy.SetActive(original.activeSelf);
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            foreach (var component in original.components.Where(c => c is not Transform))
                map[component] = copy.AddComponent(component.GetType());
            foreach (var child in original.transform.children.ToList())
                Clone(child.gameObject, copy.transform, map);
            return copy;
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(GameObject obj)
        {
            foreach (var g in obj.Tree()) g.doomed = true;
        }

        public static void DontDestroyOnLoad(GameObject target)
        {
            foreach (var g in target.Tree()) g.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool doomed, kept;
        bool active = true;
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws for a tag not defined
        /// in the project.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject FindGameObjectWithTag(string tag) => all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public bool CompareTag(string tag) => gameObject.tag == tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>Runs the named method after time seconds, then every repeatRate seconds of scaled time.</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            StartCoroutine(Repeat(methodName, time, repeatRate));

        IEnumerator Repeat(string methodName, float time, float repeatRate)
        {
            yield return new WaitForSeconds(time);
            while (true)
            {
                Engine.Send(this, methodName);
                yield return new WaitForSeconds(repeatRate);
            }
        }

        /// <summary>Runs to the first yield now; the frame loop resumes it when its wait is over.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // Unity stops an object's coroutines when the object is deactivated. Here they keep
            // running until the object is destroyed or the routine ends.
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            coroutine.Resume();
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                // Setting the parent keeps localPosition, so the world position moves. Unity keeps
                // the world position instead.
                parentTransform = value;
                parentTransform?.children.Add(this);
            }
        }

        /// <summary>A child's x offset is mirrored while its parent's localScale.x is negative.</summary>
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + Mirror(localPosition);
            set => localPosition = parent == null ? value : Mirror(value - parent.position);
        }

        /// <summary>
        /// Only the sign of the parent's x scale counts; its size and any rotation are ignored,
        /// unlike in Unity.
        /// </summary>
        Vector3 Mirror(Vector3 offset) => parent.localScale.x < 0 ? new Vector3(-offset.x, offset.y, offset.z) : offset;
    }
}
