// Stand-in for UnityEngine.Object (engine object model): identity, destroyed-means-null, Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int nextId;
        [NonSerialized] private readonly int instanceId = --nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string objectName = "";

        public virtual string name
        {
            // The name stays readable after the object is destroyed, while Unity throws a
            // MissingReferenceException for it.
            get => objectName;
            set => objectName = value;
        }

        public int GetInstanceID() => instanceId;

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        public override int GetHashCode() => instanceId;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, true, position, rotation);
        }

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineHost.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            EngineHost.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        internal static IEnumerable<Object> LiveObjects(bool includeInactive)
        {
            foreach (GameObject go in EngineHost.sceneObjects.ToArray())
            {
                if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
                yield return go;
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed) yield return c;
                }
            }
            foreach (ScriptableObject so in EngineHost.scriptableObjects.ToArray())
            {
                if (!so.destroyed) yield return so;
            }
        }

        public static T FindObjectOfType<T>() where T : Object => LiveObjects(false).OfType<T>().FirstOrDefault();

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => LiveObjects(includeInactive).OfType<T>().FirstOrDefault();

        public static T FindAnyObjectByType<T>() where T : Object => FindObjectOfType<T>();

        public static T[] FindObjectsOfType<T>() where T : Object => LiveObjects(false).OfType<T>().ToArray();

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => LiveObjects(includeInactive).OfType<T>().ToArray();

        public static Object FindObjectOfType(Type type) => LiveObjects(false).FirstOrDefault(type.IsInstanceOfType);
    }
}
