// Stand-in for the Unity engine: GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal readonly bool isAsset;
        Transform m_Transform;

        public string tag = "Untagged";
        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => !isAsset && m_ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] types) : this(name, false, types)
        {
            foreach (Type t in types)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
            if (activeInHierarchy) Engine.Activate(this);
        }

        internal GameObject(string name, bool unused, params Type[] types)
        {
            this.name = name;
            isAsset = Engine.buildingAsset;
            m_Transform = Array.Exists(types, t => t == typeof(RectTransform)) ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            components.Add(m_Transform);
            if (!isAsset) Engine.objects.Add(this);
        }

        internal override bool IsAlive => !m_Destroyed;

        internal void ReplaceTransform(Transform t)
        {
            t.CopyLocal(m_Transform);
            t.m_GameObject = this;
            t.m_Parent = m_Transform.m_Parent;
            t.children.AddRange(m_Transform.children);
            foreach (Transform c in t.children) c.m_Parent = t;
            if (t.m_Parent != null) t.m_Parent.children[t.m_Parent.children.IndexOf(m_Transform)] = t;
            components[components.IndexOf(m_Transform)] = t;
            m_Transform = t;
        }

        public void SetActive(bool value)
        {
            if (value == m_ActiveSelf) return;
            bool before = activeInHierarchy;
            m_ActiveSelf = value;
            if (!before && activeInHierarchy) Engine.Activate(this);
            else if (before && !activeInHierarchy) Engine.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            if (c is Transform t)
            {
                ReplaceTransform(t);
                return t;
            }
            components.Add(c);
            if (activeInHierarchy && !Engine.deferring) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T GetComponentInChildren<T>()
        {
            // Unlike Unity, which by default skips inactive objects, this search also returns
            // components found on inactive ones, this object included.
            T c = GetComponent<T>();
            if (c != null) return c;
            foreach (Transform t in transform.children)
            {
                c = t.gameObject.GetComponentInChildren<T>();
                if (c != null) return c;
            }
            return default;
        }

        public void SendMessage(string methodName, object value = null)
        {
            // A method name that no component has is ignored silently, whereas Unity's default
            // SendMessage logs an error when nothing receives it.
            foreach (Component c in components.ToArray())
                Engine.Call(c, methodName, value);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            foreach (GameObject g in Engine.AllObjects())
                if (g.tag == tag && g.activeInHierarchy && !g.m_PendingDestroy) return g;
            return null;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject g in Engine.AllObjects())
                if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal Engine.LifeState life = new Engine.LifeState();

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        internal override bool IsAlive => !m_Destroyed && m_GameObject is GameObject g && !g.m_Destroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);

        // Engine components are copied field by field; the scripts' own components are made anew
        // (their field initialisers run) and get the fields Unity would serialise.
        internal virtual Component CloneComponent()
        {
            Type type = GetType();
            Component copy;
            if (type.Assembly == typeof(Component).Assembly)
            {
                copy = (Component)MemberwiseClone();
            }
            else
            {
                copy = (Component)Activator.CreateInstance(type, true);
                for (Type t = type; t.Assembly != typeof(Component).Assembly; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly;
                        if (!serialized) continue;
                        object v = f.GetValue(this);
                        f.SetValue(copy, v is Array a && !(v is Object[]) ? a.Clone() : v);
                    }
                }
            }
            copy.life = new Engine.LifeState();
            copy.m_Destroyed = false;
            copy.m_PendingDestroy = false;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (gameObject != null && gameObject.activeInHierarchy)
                {
                    if (value) Engine.Wake(this);
                    else Engine.Sleep(this);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, 0);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in life.coroutines)
                if (c.routine == routine) c.done = true;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in life.coroutines) c.done = true;
            life.coroutines.Clear();
        }
    }
}
