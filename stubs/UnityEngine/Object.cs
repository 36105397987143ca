// Stand-in for Unity's Object (UnityEngine): name, Instantiate, Destroy and Unity's null
// (a destroyed object compares equal to null and converts to false).
using System;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed, destroyQueued;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static Object Instantiate(Object original) => Cloner.Clone(original);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var clone = Cloner.Clone(original);
            var t = clone is GameObject go ? go.transform : ((Component)clone).transform;
            t.position = position;
            t.rotation = rotation;
            return clone;
        }

        // At the end of the frame, or at once outside a frame; from another thread it is posted to the main loop.
        public static void Destroy(Object obj)
        {
            if (IsNull(obj) || obj.destroyQueued)
                return;
            if (UnityHost.OffMainThread)
            {
                UnityHost.Post(() => Destroy(obj));
                return;
            }
            obj.destroyQueued = true;
            UnityHost.QueueDestroy(obj);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}

namespace UnityEngine.UI
{
}
