// Stand-in for Unity's Component, Behaviour and MonoBehaviour (UnityEngine): gameObject, transform, enabled,
// coroutines and print. The lifecycle (Awake, OnEnable, Start, Update, ...) is run by UnityHost.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        // Switching it on an active object calls OnEnable/OnDisable.
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                bool changed = _enabled != value;
                _enabled = value;
                if (changed && this is MonoBehaviour b)
                    UnityHost.Sync(b);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(this, routine);
            if (UnityHost.OffMainThread)
                UnityHost.Post(() => UnityHost.StartCoroutine(c));
            else
                UnityHost.StartCoroutine(c);
            return c;
        }

        // The coroutine of the method of that name, with its one argument if a value is given.
        public Coroutine StartCoroutine(string methodName, object value = null) =>
            StartCoroutine((IEnumerator)UnityHost.FindMethod(GetType(), methodName, value != null).Invoke(this, value != null ? new[] { value } : null));

        // Stops the coroutines whose iterator method has that name.
        public void StopCoroutine(string methodName) => UnityHost.StopCoroutines(this, methodName);
    }
}
