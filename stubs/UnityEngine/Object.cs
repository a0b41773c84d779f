// Stand-in for the engine's object model (UnityEngine): Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and RectTransform. A destroyed object equals null; lookups see only the
// active objects of the scene; scripts wake (Awake, OnEnable) when they first become active.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Copy casts the original to GameObject, so passing a component throws
        /// InvalidCastException in this stub. Unity copies the component's whole object and returns
        /// the copy of that component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => Copy(original, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Copy(original, copy =>
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            });

        /// <summary>Copies a GameObject with its children and components, points references into the copy at their counterparts, places it, then wakes it.</summary>
        static T Copy<T>(T original, Action<GameObject> place) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = ((GameObject)(Object)original).CopyInto(map, null);
            foreach (Component component in map.Values.OfType<Component>().ToList())
            {
                component.PointInto(map);
            }
            place?.Invoke(copy);
            copy.Wake();
            return (T)map[original];
        }

        /// <summary>
        /// In this stub the object is destroyed at once, and passing a component throws
        /// InvalidCastException. Unity accepts components too and delays destruction until after
        /// the current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            ((GameObject)obj).DestroyNow();
        }

        /// <summary>
        /// This stub marks the root of the object's hierarchy. Unity only applies this to root
        /// objects and warns about others.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj)
        {
            ((GameObject)obj).transform.Root.gameObject.keptOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.SceneComponents(typeof(T)).Cast<T>().ToArray();

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Component> found = Engine.SceneComponents(type);
            var array = (Object[])Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++)
            {
                array[i] = found[i];
            }
            return array;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool isPrefab;
        internal bool keptOnLoad;

        /// <summary>
        /// In this stub a tag is a plain field that accepts any string. In Unity, setting a tag
        /// that is not defined throws.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public Transform transform { get; private set; }

        public GameObject gameObject => this;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => activeFlag;

        public bool activeInHierarchy => activeFlag && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>In the scene: not destroyed and not part of a prefab kept out of the scene.</summary>
        internal bool inScene => !destroyed && !transform.Root.gameObject.isPrefab;

        internal bool live => inScene && activeInHierarchy;

        void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            Attach(component);
            if (live && component is MonoBehaviour script)
            {
                Engine.WakeScript(script);
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();

        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (value == activeFlag)
            {
                return;
            }
            List<GameObject> wereActive = transform.Subtree().Where(t => t.gameObject.activeInHierarchy).Select(t => t.gameObject).ToList();
            activeFlag = value;
            if (value)
            {
                Wake();
            }
            else
            {
                foreach (GameObject go in wereActive)
                {
                    go.WentInactive();
                }
            }
        }

        /// <summary>Wakes every script of the subtree that is now active: Awake once, then OnEnable.</summary>
        internal void Wake()
        {
            if (!inScene)
            {
                return;
            }
            foreach (Transform t in transform.Subtree().ToList())
            {
                GameObject go = t.gameObject;
                foreach (Component component in go.components.ToList())
                {
                    if (!go.activeInHierarchy)
                    {
                        break;
                    }
                    if (component is Animator animator)
                    {
                        animator.Enabled();
                    }
                    else if (component is MonoBehaviour script)
                    {
                        Engine.WakeScript(script);
                    }
                }
            }
        }

        void WentInactive()
        {
            foreach (Component component in components)
            {
                if (component is Collider2D collider)
                {
                    Physics2D.EndContacts(collider);
                }
                else if (component is Animator animator)
                {
                    animator.Disabled();
                }
                else if (component is MonoBehaviour script)
                {
                    script.enableCalled = false;
                }
            }
        }

        internal void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            foreach (Transform t in transform.Subtree().ToList())
            {
                t.gameObject.WentInactive();
                t.gameObject.destroyed = true;
                foreach (Component component in t.gameObject.components)
                {
                    component.destroyed = true;
                }
                Engine.objects.Remove(t.gameObject);
            }
            transform.parent?.children.Remove(transform);
        }

        internal GameObject CopyInto(Dictionary<Object, Object> map, Transform parent)
        {
            var copy = new GameObject(name) { tag = tag, layer = layer, activeFlag = activeFlag };
            map[this] = copy;
            copy.components.Clear();
            foreach (Component component in components)
            {
                Component clone = component.Clone();
                copy.Attach(clone);
                map[component] = clone;
                if (clone is Transform t)
                {
                    copy.transform = t;
                }
            }
            copy.transform.parentTransform = null;
            parent?.AddChild(copy.transform);
            foreach (Transform child in transform.children)
            {
                child.gameObject.CopyInto(map, copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// This stub matches only the object's exact name. Unity also accepts a path with '/'
        /// separators.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(go => go.live && go.name == name);

        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(go => go.live && go.tag == tag);

        /// <summary>Calls the named method, public or private, on every script of this object that has it.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Call(script, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public bool CompareTag(string tag) => gameObject.tag == tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() =>
            transform.Subtree().Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();

        internal Component Clone()
        {
            var clone = (Component)MemberwiseClone();
            clone.Cloned();
            return clone;
        }

        /// <summary>Resets what a copy must not share with its original.</summary>
        internal virtual void Cloned() { }

        /// <summary>Points every reference into the copied hierarchy at the copy's counterpart.</summary>
        internal void PointInto(Dictionary<Object, Object> map)
        {
            for (Type type = GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.Name.Contains("<gameObject>") || field.Name == "parentTransform" || field.Name == "children")
                    {
                        continue;
                    }
                    if (field.GetValue(this) is Object value && map.TryGetValue(value, out Object counterpart))
                    {
                        field.SetValue(this, counterpart);
                    }
                }
            }
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set { if (isEnabled != value) { isEnabled = value; EnabledChanged(); } }
        }

        internal virtual void EnabledChanged() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool enableCalled;

        internal override void Cloned()
        {
            awoken = false;
            started = false;
            enableCalled = false;
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((this, methodName, Engine.time + time));
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        internal override void Cloned()
        {
            children = new List<Transform>();
        }

        internal Transform Root => parentTransform == null ? this : parentTransform.Root;

        internal IEnumerable<Transform> Subtree()
        {
            yield return this;
            foreach (Transform child in children.ToList())
            {
                foreach (Transform t in child.Subtree())
                {
                    yield return t;
                }
            }
        }

        /// <summary>
        /// Unlike Unity, this stub ignores parent rotation, multiplies only x and y, and fixes z at
        /// 1.
        /// </summary>
        internal Vector3 lossyScale => parentTransform == null ? localScale
            : new Vector3(parentTransform.lossyScale.x * localScale.x, parentTransform.lossyScale.y * localScale.y, 1);

        public Vector3 position
        {
            get
            {
                if (parentTransform == null)
                {
                    return localPosition;
                }
                Vector3 origin = parentTransform.position, scale = parentTransform.lossyScale;
                // This stub ignores the parent's rotation and scales only x and y, while Unity
                // applies the parent's full transform, rotation included.
                return new Vector3(origin.x + localPosition.x * scale.x, origin.y + localPosition.y * scale.y, origin.z + localPosition.z);
            }
            set
            {
                if (parentTransform == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 origin = parentTransform.position, scale = parentTransform.lossyScale;
                localPosition = new Vector3(Unscale(value.x - origin.x, scale.x), Unscale(value.y - origin.y, scale.y), value.z - origin.z);
            }
        }

        static float Unscale(float offset, float scale) => scale == 0 ? offset : offset / scale;

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        /// <summary>Moves this under a new parent and keeps its world position.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = null;
            newParent?.AddChild(this);
            position = world;
        }

        internal void AddChild(Transform child)
        {
            child.parentTransform = this;
            children.Add(child);
        }

        /// <summary>
        /// This stub looks only at direct children by exact name, while Unity also accepts a
        /// '/'-separated path.
        /// </summary>
        public Transform Find(string childName) => children.FirstOrDefault(c => c.gameObject.name == childName);

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// This stub moves the object in world space. Unity's Translate defaults to Space.Self,
        /// which moves the object along its own rotated axes.
        /// </summary>
        public void Translate(float x, float y, float z)
        {
            position += new Vector3(x, y, z);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
