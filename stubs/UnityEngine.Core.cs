// A plain stand-in for the Unity engine's objects and transforms, written for this project; not
// the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine;

public class Object
{
    internal bool destroyed;

    public virtual string name { get; set; }

    // A destroyed object counts as null.
    public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !IsNull(o);
    public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
    public override int GetHashCode() => base.GetHashCode();
    private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

    public static T Instantiate<T>(T original) where T : Object
    {
        Transform source = Source(original).transform;
        return Instantiate(original, source.position, source.rotation);
    }

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
    {
        return Clone(original, null, copy =>
        {
            copy.position = position;
            copy.rotation = rotation;
        });
    }

    public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, null);

    // Done at the end of the frame.
    public static void Destroy(Object obj)
    {
        if (obj != null)
            Host.doomed.Add(obj);
    }

    public static T FindObjectOfType<T>() where T : Object => FindObjectOfType<T>(false);

    /// <summary>
    /// Asked for a GameObject, this finds nothing, since it looks only through components; Unity
    /// returns a GameObject.
    /// </summary>
    public static T FindObjectOfType<T>(bool includeInactive) where T : Object
    {
        return Host.objects.Where(o => !o.destroyed && (includeInactive || o.activeInHierarchy))
            .Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    public static T[] FindObjectsOfType<T>() where T : Object => Host.Active<T>().ToArray();

    private static GameObject Source(Object original) => original is Component c ? c.gameObject : (GameObject)original;

    // The whole copy is built and placed before it wakes.
    private static T Clone<T>(T original, Transform parent, Action<Transform> place) where T : Object
    {
        GameObject source = Source(original);
        Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        GameObject copy = CloneTree(source, map);
        foreach (KeyValuePair<Object, Object> pair in map)
        {
            if (pair.Key is Component)
                CopyFields(pair.Key, pair.Value, map);
        }
        copy.name = source.name + "(Clone)";
        copy.transform.Attach(parent);
        place?.Invoke(copy.transform);
        copy.Sync();
        return (T)map[original];
    }

    private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
    {
        GameObject copy = new GameObject(source.name, false);
        copy.active = source.active;
        copy.tag = source.tag;
        copy.layer = source.layer;
        map[source] = copy;
        foreach (Component component in source.components)
            map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType(), true));
        foreach (Transform child in source.transform.children)
            CloneTree(child.gameObject, map).transform.Attach(copy.transform);
        return copy;
    }

    // Every field below the engine's base classes but events and [NonSerialized] ones; references
    // into the copied hierarchy point at the copy.
    private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
    {
        if (from is Behaviour behaviour)
            ((Behaviour)to).isEnabled = behaviour.isEnabled;
        // Unity's Instantiate copies only serialized fields, public or marked [SerializeField],
        // and keeps the persistent listeners of UnityEvent fields; here private fields are copied
        // too, and event fields keep what the new component's initialisers made.
        for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!field.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(UnityEventBase).IsAssignableFrom(field.FieldType))
                    field.SetValue(to, CopyValue(field.GetValue(from), map));
            }
        }
    }

    // Arrays and lists are copied too, so that no copy shares the original's.
    private static object CopyValue(object value, Dictionary<Object, Object> map)
    {
        if (value is Object o)
            return map.TryGetValue(o, out Object mapped) ? mapped : o;
        // Other class values, such as a serializable settings object, are shared with the original
        // here; Unity's Instantiate gives the copy its own.
        if (!(value is Array || value is IList && value.GetType().IsGenericType))
            return value;
        IList copy = value is Array array ? (IList)array.Clone() : (IList)Activator.CreateInstance(value.GetType(), value);
        for (int i = 0; i < copy.Count; i++)
            copy[i] = CopyValue(copy[i], map);
        return copy;
    }
}

public class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    internal bool active = true;
    public string tag = "Untagged";
    public int layer;

    public GameObject(string name = "New Game Object", params Type[] components) : this(name, false)
    {
        Attach(new Transform());
        foreach (Type type in components)
            AddComponent(type);
    }

    // Without even a transform, for Instantiate to fill.
    internal GameObject(string name, bool bare)
    {
        this.name = name;
        Host.objects.Add(this);
    }

    public Transform transform => (Transform)components[0];
    public bool activeSelf => active;
    public bool activeInHierarchy => active && !destroyed && (transform.parentTransform == null || transform.parentTransform.gameObject.activeInHierarchy);

    /// <summary>
    /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag) => Host.objects.Find(o => o.tag == tag && o.activeInHierarchy);

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type type)
    {
        if (typeof(Transform).IsAssignableFrom(type))
            return ReplaceTransform(type);
        foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
        {
            if (!components.Exists(required.type.IsInstanceOfType))
                AddComponent(required.type);
        }
        Component component = Attach((Component)Activator.CreateInstance(type, true));
        component.Sync();
        return component;
    }

    internal Component Attach(Component component)
    {
        component.go = this;
        components.Add(component);
        Host.shape++;
        if (component is MonoBehaviour behaviour)
            Host.behaviours.Add(behaviour);
        return component;
    }

    // AddComponent<RectTransform>() puts a RectTransform in the transform's place.
    private Transform ReplaceTransform(Type type)
    {
        Transform old = transform, made = (Transform)Activator.CreateInstance(type);
        if (type.IsInstanceOfType(old))
            return old;
        made.go = this;
        (made.localPosition, made.localRotation, made.localScale) = (old.localPosition, old.localRotation, old.localScale);
        made.Attach(old.parentTransform);
        old.Attach(null);
        foreach (Transform child in old.children.ToArray())
            child.Attach(made);
        components[0] = made;
        old.destroyed = true;
        return made;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// Components on inactive objects are found too; Unity's GetComponentInParent without arguments
    /// passes over inactive objects.
    /// </summary>
    public T GetComponentInParent<T>()
    {
        T found = GetComponent<T>();
        return found != null || transform.parentTransform == null ? found : transform.parentTransform.gameObject.GetComponentInParent<T>();
    }

    public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

    public T[] GetComponentsInChildren<T>(bool includeInactive = false)
    {
        return !includeInactive && !activeInHierarchy ? new T[0]
            : components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
    }

    public void SetActive(bool value)
    {
        if (active == value)
            return;
        active = value;
        Host.shape++;
        Sync();
    }

    public bool CompareTag(string tag) => this.tag == tag;

    // Calls the method on every MonoBehaviour of the object, even an inactive or disabled one.
    public void SendMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
    {
        // Unity delivers no message to an inactive object; this stub does.
        if (!Messages.Send(this, methodName, null) && options == SendMessageOptions.RequireReceiver)
            Debug.LogError("SendMessage " + methodName + " has no receiver!");
    }

    // Brings Awake, OnEnable and OnDisable in line with whether the object and its children are active.
    internal void Sync()
    {
        foreach (Component component in components.ToArray())
            component.Sync();
        foreach (Transform child in transform.children.ToArray())
            child.gameObject.Sync();
    }
}

public class Component : Object
{
    internal GameObject go;

    public GameObject gameObject => go;
    public Transform transform => go.transform;
    public string tag { get => go.tag; set => go.tag = value; }
    public override string name { get => go.name; set => go.name = value; }

    public T GetComponent<T>() => go.GetComponent<T>();
    public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    public bool CompareTag(string tag) => go.tag == tag;
    public void SendMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, options);

    internal virtual void Sync()
    {
    }
}

// World position = parent position + parent lossyScale * localPosition; rotation is only kept.
public class Transform : Component, IEnumerable
{
    [NonSerialized] internal Transform parentTransform;
    [NonSerialized] internal List<Transform> children = new List<Transform>();

    public Vector3 localPosition { get; set; }
    public Quaternion localRotation { get; set; } = Quaternion.identity;
    public Vector3 localScale { get; set; } = Vector3.one;

    public Transform parent { get => parentTransform; set => SetParent(value); }
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

    public Vector3 position
    {
        get => parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition);
        set => localPosition = parentTransform == null ? value : Divide(value - parentTransform.position, parentTransform.lossyScale);
    }

    public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
    /// <summary>
    /// The world rotation is the local one here; Unity combines it with the parents' rotations.
    /// </summary>
    public Quaternion rotation { get => localRotation; set => localRotation = value; }
    public Vector3 eulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

    public void SetParent(Transform parent) => SetParent(parent, true);

    public void SetParent(Transform parent, bool worldPositionStays)
    {
        Vector3 position = this.position, scale = lossyScale;
        Attach(parent);
        if (worldPositionStays)
        {
            this.position = position;
            localScale = parent == null ? scale : Divide(scale, parent.lossyScale);
        }
        go.Sync();
    }

    // Without callbacks.
    internal void Attach(Transform parent)
    {
        Host.shape++;
        parentTransform?.children.Remove(this);
        parentTransform = parent;
        parent?.children.Add(this);
    }

    private static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
}

/// <summary>
/// No anchors, pivot or rect here, so it places its object like a plain Transform, unlike Unity's
/// RectTransform.
/// </summary>
public class RectTransform : Transform
{
}
