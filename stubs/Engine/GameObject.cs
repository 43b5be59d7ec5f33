// Stand-in for the engine's game objects: a plain replacement so the game's scripts run outside the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool isActiveSelf = true;
        private Transform ownTransform;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Engine.Objects.Add(this);
            ownTransform = AddComponent<Transform>();
        }

        internal GameObject(string name, bool bare)
        {
            this.name = name;
            Engine.Objects.Add(this);
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return isActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !isActiveSelf)
                {
                    return false;
                }
                Transform parent = ownTransform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (isActiveSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            isActiveSelf = value;
            if (wasActive != activeInHierarchy)
            {
                Engine.ChangeActivation(this, !wasActive);
            }
        }

        internal void SetActiveSilently(bool value)
        {
            isActiveSelf = value;
        }

        // A RectTransform takes the place of the plain Transform, with its pose, parent and children.
        private void ReplaceTransform(Transform replacement)
        {
            Transform old = ownTransform;
            ownTransform = replacement;
            if (old == null)
            {
                return;
            }
            replacement.localPosition = old.localPosition;
            replacement.localRotation = old.localRotation;
            replacement.localScale = old.localScale;
            Transform parent = old.parent;
            if (parent != null)
            {
                parent.children[parent.children.IndexOf(old)] = replacement;
                replacement.SetParentSilently(parent);
            }
            foreach (Transform child in old.children)
            {
                child.SetParentSilently(replacement);
                replacement.children.Add(child);
            }
            components.Remove(old);
            old.destroyed = true;
        }

        // A component added with no defaults and no messages, for a copy being made.
        internal Component AddBareComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            if (component is Transform)
            {
                ownTransform = (Transform)component;
            }
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { require.m_Type0, require.m_Type1 })
                {
                    if (needed != null && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            if (component is Transform)
            {
                ReplaceTransform((Transform)component);
            }
            Serializer.ApplyDefaults(component);
            components.Add(component);
            Engine.ComponentAdded(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return (T)(object)GetComponentInChildren(typeof(T));
        }

        public Component GetComponentInChildren(Type type)
        {
            return Collect(type, false).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Collect(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return Collect(type, false).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = ownTransform; t != null; t = t.parent)
            {
                Component c = t.gameObject.GetComponent(typeof(T));
                if (c != null && t.gameObject.activeInHierarchy)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        // Self and children, depth first; inactive objects only when asked for.
        private IEnumerable<Component> Collect(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                yield break;
            }
            foreach (Component c in components.ToArray())
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    yield return c;
                }
            }
            foreach (Transform child in ownTransform.children.ToArray())
            {
                foreach (Component c in child.gameObject.Collect(type, includeInactive))
                {
                    yield return c;
                }
            }
        }

        public static GameObject Find(string name)
        {
            return Engine.Objects.FirstOrDefault(go => go.activeInHierarchy && (go.name == name || go.PathMatches(name)));
        }

        private bool PathMatches(string path)
        {
            if (!path.Contains("/"))
            {
                return false;
            }
            string[] parts = path.Trim('/').Split('/');
            Transform t = ownTransform;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.name != parts[i])
                {
                    return false;
                }
                t = t.parent;
            }
            return !path.StartsWith("/") || t == null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that was never defined gives an empty array here, while Unity throws for an
            // undefined tag.
            return Engine.Objects.Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Messages.Send(new[] { this }, methodName, value, options);
        }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            List<GameObject> targets = new List<GameObject>();
            for (Transform t = ownTransform; t != null; t = t.parent)
            {
                targets.Add(t.gameObject);
            }
            Messages.Send(targets, methodName, value, options);
        }

        public void SendMessageUpwards(string methodName, SendMessageOptions options)
        {
            SendMessageUpwards(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            Messages.Send(Collect(typeof(Transform), false).Select(c => c.gameObject).ToList(), methodName, value, options);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public AudioSource audio
        {
            get { return GetComponent<AudioSource>(); }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public Rigidbody rigidbody
        {
            get { return GetComponent<Rigidbody>(); }
        }

        public Camera camera
        {
            get { return GetComponent<Camera>(); }
        }

        public ParticleSystem particleSystem
        {
            get { return GetComponent<ParticleSystem>(); }
        }
    }
}
