// Stand-in for the Unity engine: Object, with Unity's null, Instantiate, Destroy and DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string m_Name = "";
        internal bool m_Destroyed;
        internal bool m_PendingDestroy;

        public string name
        {
            get { return this is Component c && c.gameObject is GameObject g ? g.name : m_Name; }
            set { if (this is Component c && c.gameObject is GameObject g) g.name = value; else m_Name = value; }
        }

        internal virtual bool IsAlive => !m_Destroyed;

        public static implicit operator bool(Object o) => !IsNull(o);

        static bool IsNull(Object o) => o is null || !o.IsAlive;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj)) return;
            Engine.Destroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Unity only warns and keeps nothing when the target is not on a root object, but this
            // stub keeps that object's whole root hierarchy instead.
            if (go != null) Engine.kept.Add(go.transform.root.gameObject);
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent);

        public static Object Instantiate(Object original) => Clone(original, null);

        static Object Clone(Object original, Transform parent)
        {
            // A null original ends here in a NullReferenceException, where Unity throws an
            // ArgumentException. An Object that is neither a GameObject nor a Component throws an
            // InvalidCastException, where Unity would clone it.
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyHierarchy(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component)
                    Remap((Component)pair.Value, map);
            copy.transform.SetParent(parent, false);
            if (copy.activeInHierarchy) Engine.Activate(copy);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, false, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            map[source] = copy;
            copy.tag = source.tag;
            copy.m_ActiveSelf = source.activeSelf;
            foreach (Component c in source.components)
            {
                Component cc;
                if (c is Transform t)
                {
                    cc = copy.transform;
                    ((Transform)cc).CopyLocal(t);
                    if (t is RectTransform r) ((RectTransform)cc).sizeDelta = r.sizeDelta;
                }
                else
                {
                    cc = c.CloneComponent();
                    cc.m_GameObject = copy;
                    copy.components.Add(cc);
                }
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cg = CopyHierarchy(child.gameObject, map);
                cg.transform.m_Parent = copy.transform;
                copy.transform.children.Add(cg.transform);
            }
            return copy;
        }

        // References that point inside the copied hierarchy are pointed at the copies.
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            // Every instance field, public or private, is remapped, but only when it holds a
            // single Object or an Object[]. Unity also remaps references held in lists and in
            // nested serialized classes.
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.Name == nameof(Component.m_GameObject)) continue;
                    object v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out Object m)) f.SetValue(c, m);
                    else if (v is Object[] arr)
                    {
                        var na = (Object[])arr.Clone();
                        for (int i = 0; i < na.Length; i++)
                            if (na[i] is Object e && map.TryGetValue(e, out Object me)) na[i] = me;
                        f.SetValue(c, na);
                    }
                }
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The text is dropped, while Unity's HeaderAttribute keeps it in its header field.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type type;
        /// <summary>
        /// Only the one-type constructor is here; Unity's RequireComponent also takes two or three
        /// types, which it stores in m_Type0 to m_Type2.
        /// </summary>
        public RequireComponent(Type type) { this.type = type; }
    }
}
