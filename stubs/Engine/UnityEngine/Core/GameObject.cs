// Stand-in for UnityEngine.GameObject (engine object model): components, activation, tags, layers, lookup by name and tag.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool dontDestroyOnLoad;
        [NonSerialized] internal bool isAsset;
        private bool active = true;

        /// <summary>
        /// Any string is accepted here, while Unity throws a UnityException when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept here, while Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool asset, Transform transformOverride = null)
        {
            this.name = name;
            isAsset = asset || EngineHost.buildingPrefab;
            Transform t = transformOverride ?? new Transform();
            t.gameObject = this;
            components.Add(t);
            if (!isAsset) EngineHost.sceneObjects.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !isAsset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (active == value) return;
            active = value;
            EngineHost.RefreshHierarchy(this);
        }

        public bool CompareTag(string value) => tag == value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
            {
                foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
                }
            }
            if (type == typeof(RectTransform))
            {
                Transform plain = transform;
                RectTransform rect = new RectTransform();
                rect.CopyFrom(plain);
                rect.gameObject = this;
                components[0] = rect;
                foreach (Transform child in rect.children) child.parentTransform = rect;
                if (rect.parentTransform != null) rect.parentTransform.children[rect.parentTransform.children.IndexOf(plain)] = rect;
                return rect;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            Serializer.ApplyDefaults(c);
            components.Add(c);
            EngineHost.Refresh(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault(c => !((Component)(object)c).destroyed);
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => transform.GetComponentInParent<T>(includeInactive);

        public void SendMessage(string methodName, object value = null) => EngineHost.Send(this, methodName, value);

        public static GameObject Find(string name)
        {
            // Matches the exact name only, while Unity's Find also reads a name that contains '/'
            // as a path through the hierarchy.
            return EngineHost.sceneObjects.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && g.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array in this stub, unlike Unity, which
            // throws.
            return EngineHost.sceneObjects.Where(g => !g.destroyed && g.activeInHierarchy && g.tag == tag).ToArray();
        }
    }

    /// <summary>Thrown when a destroyed engine object is used, as the engine throws it.</summary>
    public class MissingReferenceException : SystemException
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }
}
