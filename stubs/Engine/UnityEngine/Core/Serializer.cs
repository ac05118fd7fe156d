// Stand-in for the engine's serializer: the defaults a new component or ScriptableObject gets, and the field copy
// that Instantiate makes of a whole hierarchy, with references inside the clone pointed at the clone's own objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        private static readonly Assembly engine = typeof(Object).Assembly;
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static bool IsScriptType(Type t) => t.Assembly != engine;

        /// <summary>Fields the engine's serializer keeps for a script type: public or [SerializeField], not static or readonly, of a serializable type.</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                    if (IsSerializable(f.FieldType)) yield return f;
                }
            }
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Nested containers such as jagged arrays or List<List<int>> count as serializable
            // here, though Unity's serializer skips them.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.Namespace?.StartsWith("System") == true) return false;
            return t.IsValueType && t.Assembly == engine || (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        internal static void ApplyDefaults(object target, int depth = 0)
        {
            // Stops at eight levels of nesting, while Unity's serializer allows ten before it
            // gives up with a depth-limit warning.
            if (depth > 7 || !IsScriptType(target.GetType())) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type t = f.FieldType;
                object value = f.GetValue(target);
                if (value != null || typeof(Object).IsAssignableFrom(t)) 
                {
                    if (value != null && !t.IsValueType && PlainClass(t)) ApplyDefaults(value, depth + 1);
                    continue;
                }
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
                else if (PlainClass(t))
                {
                    object created = Activator.CreateInstance(t, true);
                    ApplyDefaults(created, depth + 1);
                    f.SetValue(target, created);
                }
            }
        }

        private static bool PlainClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !t.IsArray && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
                && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace?.StartsWith("System") != true
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        /// <summary>Copies the serialized state of <paramref name="from"/> into <paramref name="to"/>.</summary>
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == engine;
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(GameObject)) continue;
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                    if (!engineType && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || !IsSerializable(f.FieldType))) continue;
                    f.SetValue(to, Copy(f.GetValue(from), map, engineType));
                }
            }
        }

        internal static object Copy(object value, Dictionary<Object, Object> map, bool engineOwned)
        {
            switch (value)
            {
                // A null field stays null in the clone, while Unity gives a null field of a
                // [Serializable] plain class a new instance.
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return value;
                case Delegate d:
                    return Delegate.Combine(d.GetInvocationList().Select(x => x.Target is Object target && map.TryGetValue(target, out Object m)
                        ? Delegate.CreateDelegate(x.GetType(), m, x.Method) : x).ToArray());
                case Array a:
                    Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map, engineOwned), i);
                    return copy;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum) return value;
            if (value is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(Copy(item, map, engineOwned));
                return copy;
            }
            if (t.Namespace?.StartsWith("System") == true)
            {
                ConstructorInfo copyCtor = t.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == 1
                    && c.GetParameters()[0].ParameterType.IsAssignableFrom(t) && c.GetParameters()[0].ParameterType != typeof(object));
                return engineOwned && value is IEnumerable && copyCtor != null ? copyCtor.Invoke(new[] { value }) : value;
            }
            if (t.IsValueType && t.Assembly == engine) return value;
            object clone = t.IsValueType ? value : Activator.CreateInstance(t, true);
            if (t.IsValueType) clone = System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(value);
            // Nested plain objects get every instance field copied, including private ones without
            // [SerializeField], whereas Unity's Instantiate does not carry over fields its
            // serializer skips.
            foreach (FieldInfo f in AllFields(t))
            {
                if ((f.Attributes & FieldAttributes.NotSerialized) == 0) f.SetValue(clone, Copy(f.GetValue(value), map, engineOwned || t.Assembly == engine));
            }
            return clone;
        }

        private static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields)) yield return f;
            }
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                ScriptableObject copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                Serializer.CopyFields(so, copy, new Dictionary<Object, Object>());
                copy.name = so.name + "(Clone)";
                EngineHost.scriptableObjects.Add(copy);
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<GameObject> made = new List<GameObject>();
            GameObject clone = CloneTree(source, map, made);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
            {
                if (pair.Key is Component) Serializer.CopyFields(pair.Key, pair.Value, map);
            }
            Transform t = clone.transform;
            if (parent != null)
            {
                t.parentTransform = parent;
                parent.children.Add(t);
                if (!worldSpace && position == null)
                {
                    t.localPosition = source.transform.localPosition;
                    t.localRotation = source.transform.localRotation;
                }
                else if (position == null)
                {
                    t.position = source.transform.position;
                    t.rotation = source.transform.rotation;
                }
            }
            if (position != null)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            foreach (GameObject go in made)
            {
                go.isAsset = EngineHost.buildingPrefab;
                if (!go.isAsset) EngineHost.sceneObjects.Add(go);
            }
            EngineHost.RefreshHierarchy(clone);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<GameObject> made)
        {
            Transform transform = (Transform)Activator.CreateInstance(source.transform.GetType(), true);
            GameObject go = new GameObject(source.name, true, transform) { tag = source.tag, layer = source.layer };
            if (!source.activeSelf) go.SetActive(false);
            made.Add(go);
            map[source] = go;
            map[source.transform] = transform;
            foreach (Component c in source.components.Skip(1))
            {
                if (c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
                if (c is Behaviour b && !b.enabled) ((Behaviour)copy).enabled = false;
            }
            foreach (Transform child in source.transform.children)
            {
                if (child.destroyed) continue;
                GameObject childClone = CloneTree(child.gameObject, map, made);
                childClone.transform.parentTransform = transform;
                transform.children.Add(childClone.transform);
            }
            return go;
        }
    }
}
