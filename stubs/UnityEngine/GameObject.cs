// Engine stand-in: UnityEngine.GameObject (active state, tag, layer, components, find, messages, cloning).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        /// <summary>An asset (a prefab or a Resources placeholder): not in the scene, gets no messages.</summary>
        internal bool isAsset;
        /// <summary>A blank placeholder for missing art: asked for a missing engine component, it adds a blank one.</summary>
        internal bool placeholder;
        bool active = true;
        readonly Transform ownTransform;

        /// <summary>
        /// Any string is stored here, unlike Unity, where setting a tag that is not defined in the
        /// project throws.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            ownTransform = new Transform();
            ownTransform.Attach(this);
            components.Add(ownTransform);
            if (!asset) Engine.Register(this);
        }

        public Transform transform { get { return ownTransform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!active || destroyed) return false;
                Transform parent = ownTransform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool before = activeInHierarchy;
            active = value;
            if (!isAsset && before != activeInHierarchy) Engine.ActivationChanged(this, !before);
        }

        // ---- components ----

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return ownTransform;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            if (!isAsset && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && Alive(c)) return c;
            // On a placeholder object, asking for a missing concrete UnityEngine component that is
            // not a MonoBehaviour adds a blank one and returns it; Unity's GetComponent never adds
            // a component and gives null instead.
            if (placeholder && typeof(Component).IsAssignableFrom(type) && !typeof(MonoBehaviour).IsAssignableFrom(type)
                && type.Namespace == "UnityEngine" && !type.IsAbstract)
                return AddComponent(type);
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component[] GetComponents(Type type)
        {
            return components.Where(c => type.IsInstanceOfType(c) && Alive(c)).ToArray();
        }

        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in ownTransform.children.ToArray())
                foreach (GameObject go in child.gameObject.SelfAndDescendants())
                    yield return go;
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var found = new List<Component>();
            foreach (GameObject go in SelfAndDescendants())
                if (includeInactive || go.activeInHierarchy || go.isAsset)
                    found.AddRange(go.GetComponents(type));
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            foreach (GameObject go in SelfAndDescendants())
                if (includeInactive || go.activeInHierarchy || go.isAsset)
                {
                    Component c = go.GetComponent(type);
                    if (c != null) return c;
                }
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

        public Component GetComponentInParent(Type type)
        {
            // Parents are searched whether they are active or not, while Unity's
            // GetComponentInParent without includeInactive skips components on inactive objects.
            for (Transform t = ownTransform; t != null; t = t.parent)
            {
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }


        // ---- find ----

        /// <summary>An active scene object by name, or by a path of names separated by '/'.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in Engine.SceneObjects().Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy))
                {
                    Transform t = root.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that was never defined just gives an empty array here, unlike Unity, which
            // throws for a tag not defined in the project.
            return Engine.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }

        // ---- messages ----

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Send(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// Only this three-argument form exists here; Unity also accepts just a name, or a name and
        /// a value, with RequireReceiver as the default.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            for (Transform t = ownTransform; t != null; t = t.parent)
                received |= t.gameObject.Send(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>Calls the method on every MonoBehaviour of this object that has it, private ones included.</summary>
        internal bool Send(string methodName, object value)
        {
            if (!activeInHierarchy && !destroyed) return false;
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || !Alive(mb)) continue;
                received |= Engine.CallMessage(mb, methodName, value, true);
            }
            return received;
        }

        // ---- cloning ----

        internal static GameObject CloneHierarchy(GameObject original, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(original.name, false);
            clone.tag = original.tag;
            clone.layer = original.layer;
            clone.active = original.active;
            clone.placeholder = original.placeholder;
            map[original] = clone;
            map[original.ownTransform] = clone.ownTransform;
            clone.ownTransform.CopyLocal(original.ownTransform);
            foreach (Component c in original.components)
            {
                if (c is Transform || !Alive(c)) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(clone);
                clone.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in original.ownTransform.children)
            {
                GameObject childClone = CloneHierarchy(child.gameObject, map);
                childClone.ownTransform.SetParentRaw(clone.ownTransform);
            }
            return clone;
        }

        /// <summary>Copies the serialized fields with references inside the original pointed at the copies, then wakes the clone.</summary>
        internal static void FinishClone(GameObject clone, Dictionary<Object, Object> map)
        {
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                if (pair.Key is Component src && !(src is Transform))
                    Serialization.CopyFields(src, (Component)pair.Value, map);
            if (clone.activeInHierarchy)
                foreach (GameObject go in clone.SelfAndDescendants().ToArray())
                    if (go.activeInHierarchy)
                        foreach (Component c in go.components.ToArray()) Engine.Wake(c);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
        {
            m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3;
        }
    }
}
