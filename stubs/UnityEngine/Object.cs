// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): not Unity, only the members that src/ and the example call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public class ExecuteInEditMode : Attribute { }

    public enum FindObjectsInactive { Exclude }

    public enum FindObjectsSortMode { None }

    public class Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        private string objectName;
        internal bool destroyed;

        public string name
        {
            get => this is Component c ? c.gameObject.objectName : objectName;
            set { if (this is Component c) c.gameObject.objectName = value; else objectName = value; }
        }

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) =>
            a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var clone = Clone(original, null);
            var transform = (clone as GameObject)?.transform ?? ((Component)(Object)clone).transform;
            transform.position = position;
            transform.rotation = rotation;
            return clone;
        }

        /// <summary>Destroyed at the end of the frame, with OnDestroy.</summary>
        public static void Destroy(GameObject obj) => Engine.toDestroy.Add(obj);

        public static T FindObjectOfType<T>() where T : Object => Engine.Live<T>().FirstOrDefault();

        public static T[] FindObjectsByType<T>(FindObjectsInactive inactive, FindObjectsSortMode sort) where T : Object =>
            Engine.Live<T>().ToArray();

        // Copies the hierarchy: new components, public and [SerializeField] fields copied, references
        // into the copied hierarchy pointed at the copies, then Awake.
        private static T Clone<T>(T original, Transform parent) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copy = Copy(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (var type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Other field values are copied by reference, so a plain class instance is
                        // shared with the original, whereas Unity's serializer gives the clone its
                        // own copy.
                        if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                        {
                            field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
                        }
                    }
                }
            }
            // Awake goes to every MonoBehaviour of the copy here, inactive ones too, and no
            // OnEnable follows, while Unity delays Awake on an inactive object until it is
            // activated.
            foreach (var behaviour in map.Values.OfType<MonoBehaviour>())
            {
                Engine.Send(behaviour, "Awake");
            }
            return (T)map[original];
        }

        private static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.SetActive(source.activeSelf);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.rotation = source.transform.rotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components.Skip(1))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (var child in source.transform.children)
            {
                Copy(child.gameObject, map).transform.SetParent(copy.transform);
            }
            return copy;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out var copy) ? copy : o;
                case Array array:
                    var newArray = (Array)array.Clone();
                    for (var i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(Remap(array.GetValue(i), map), i);
                    }
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                    {
                        newList.Add(Remap(item, map));
                    }
                    return newList;
                default:
                    return value;
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public int layer;

        /// <summary>Stand-in: a prefab held as an asset, in no scene; it gets no messages.</summary>
        public bool asset;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            all.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        internal bool live => !destroyed && (transform.parent is null ? !asset : transform.parent.gameObject.live);

        /// <summary>
        /// Only the flag changes here, with no Awake, OnEnable or OnDisable sent as Unity would.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (live)
            {
                // Awake is sent even when the object is inactive, where Unity waits for
                // activation.
                Engine.Send(component, "Awake");
            }
            return component;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponentInParent(Type type) =>
            GetComponent(type) ?? transform.parent?.gameObject.GetComponentInParent(type);

        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));

        /// <summary>
        /// Inactive children are searched too, unlike Unity's GetComponentInChildren without
        /// arguments.
        /// </summary>
        public T GetComponentInChildren<T>() =>
            GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            all.Where(g => g.tag == tag && g.live && g.activeInHierarchy).ToArray();

        internal void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            foreach (var child in transform.children.ToList())
            {
                child.gameObject.DestroyNow();
            }
            foreach (var component in components)
            {
                Engine.Send(component, "OnDestroy");
                component.destroyed = true;
            }
            destroyed = true;
            all.Remove(this);
            transform.SetParent(null);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so changing it sends no OnEnable or OnDisable, unlike in Unity.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => new Coroutine(this, routine);
    }

    /// <summary>World position is the parent's position plus the local offset; rotation is the object's own.</summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get; private set; }

        /// <summary>Keeps the local offset.</summary>
        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public Vector3 position
        {
            // Neither the parent's rotation nor any localScale affects the position here, unlike
            // Unity's transform hierarchy.
            get => parent is null ? localPosition : parent.position + localPosition;
            set => localPosition = parent is null ? value : value - parent.position;
        }

        public Vector3 up => rotation * new Vector3(0, 1);

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public void Rotate(Vector3 eulers) => rotation = rotation * Quaternion.Euler(eulers);

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }
    }
}
