// Stand-in for UnityEngine.Component, Behaviour, MonoBehaviour and ScriptableObject (engine object model and script lifecycle).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool enableCalled;

        public GameObject gameObject
        {
            get => owner;
            internal set => owner = value;
        }

        public Transform transform => owner.transform;

        public override string name
        {
            get => owner.name;
            set => owner.name = value;
        }

        public string tag
        {
            get => owner.tag;
            set => owner.tag = value;
        }

        public bool CompareTag(string value) => owner.tag == value;

        internal virtual bool IsEnabledForLifecycle => true;
        internal virtual void EngineUpdate() { }
        internal virtual void EngineFixedUpdate() { }
        internal virtual void EngineOnEnable() { }
        internal virtual void EngineOnDisable() { }
        internal virtual void EngineOnDestroy() { }

        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(Type type) => owner.GetComponent(type);
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public bool TryGetComponent<T>(out T component) => owner.TryGetComponent(out component);

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy && !t.gameObject.isAsset) return;
            found.AddRange(t.gameObject.GetComponents<T>());
            foreach (Transform child in t.children.ToArray()) Collect(child, includeInactive, found);
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy && !t.gameObject.isAsset) continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        /// <summary>
        /// A method that no script has is skipped silently here, while Unity's SendMessage by
        /// default requires a receiver and logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value = null) => EngineHost.Send(owner, methodName, value);
    }

    public class Behaviour : Component
    {
        [NonSerialized] private bool enabledFlag = true;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                EngineHost.Refresh(this);
            }
        }

        internal override bool IsEnabledForLifecycle => enabledFlag;

        public bool isActiveAndEnabled => enabledFlag && owner != null && owner.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);

        public Coroutine StartCoroutine(string methodName)
        {
            return Coroutines.Start(this, (IEnumerator)Messages.Find(GetType(), methodName)?.Invoke(this, null));
        }

        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, c => c == routine);
        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, c => c.Root == routine);
        /// <summary>
        /// Matches every coroutine whose iterator came from that method, however it was started,
        /// while Unity's string overload stops only coroutines started by name.
        /// </summary>
        public void StopCoroutine(string methodName) => Coroutines.Stop(this, c => c.MethodName == methodName);
        public void StopAllCoroutines() => Coroutines.Stop(this, c => true);

        public void Invoke(string methodName, float time) => Invoker.Add(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Invoker.Add(this, methodName, time, repeatRate);
        public void CancelInvoke() => Invoker.Cancel(this, null);
        public void CancelInvoke(string methodName) => Invoker.Cancel(this, methodName);
        public bool IsInvoking(string methodName) => Invoker.IsInvoking(this, methodName);
        public bool IsInvoking() => Invoker.IsInvoking(this, null);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Serializer.ApplyDefaults(so);
            EngineHost.scriptableObjects.Add(so);
            Messages.Call(so, "Awake");
            Messages.Call(so, "OnEnable");
            return so;
        }
    }
}
