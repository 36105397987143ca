// Stand-in for Unity's GameObject (UnityEngine): components (Transform first), active state,
// GetComponent/AddComponent, SendMessage by reflection and Find by path.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool _activeSelf = true;

        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            UnityHost.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // From another thread the change is posted to the next frame, where Unity would throw.
            if (UnityHost.OffMainThread)
                UnityHost.Post(() => SetActive(value));
            else if (_activeSelf != value && !destroyed)
            {
                _activeSelf = value;
                UnityHost.Refresh(this);
            }
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);

        // As Unity: only components on objects active in the hierarchy, depth first.
        public T GetComponentInChildren<T>()
        {
            var found = activeInHierarchy ? GetComponent<T>() : default(T);
            foreach (var child in transform.children)
                if (found == null)
                    found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T), true);
            Attach(c);
            // Off the main thread the component is attached at once, with Awake and OnEnable
            // posted; Unity would throw.
            if (c is MonoBehaviour b && UnityHost.OffMainThread)
                UnityHost.Post(() => Begin(b));
            else if (c is MonoBehaviour b2)
                Begin(b2);
            return c;
        }

        // Registered for the frame loop; Awake and OnEnable at once when active (off the main thread: posted).
        private static void Begin(MonoBehaviour b)
        {
            UnityHost.behaviours.Add(b);
            UnityHost.Sync(b);
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null);

        // Calls the method of that name (any visibility) on every component; inactive objects get nothing, as in Unity.
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy)
                return;
            bool received = false;
            foreach (var c in components.ToArray())
            {
                var method = UnityHost.FindMethod(c.GetType(), methodName, value != null);
                if (method == null || c.destroyed)
                    continue;
                received = true;
                UnityHost.Invoke(c, method, method.GetParameters().Length == 1 ? new[] { value } : null);
            }
            if (!received)
                Debug.LogWarning("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }

        // "/Scene/MainCamera/GamePlay": names from a root object down (leading "/" optional).
        public static GameObject Find(string path)
        {
            var names = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            // Inactive objects are found too, unlike Unity's Find. A name without "/" matches only
            // a root here, where Unity searches the whole scene.
            var current = UnityHost.Roots.FirstOrDefault(r => names.Length > 0 && r.name == names[0]);
            for (int i = 1; i < names.Length && current != null; i++)
                current = current.transform.children.Select(c => c.gameObject).FirstOrDefault(g => g.name == names[i] && !g.destroyed);
            return current;
        }
    }
}
