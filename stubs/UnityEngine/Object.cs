// A plain stand-in for the Unity engine, which does not run here and is not rebuilt:
// objects, components and transforms, with only the members that the game and its host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public string name
        {
            get { return this is Component c ? c.gameObject.name : objectName; }
            set { if (this is Component c) c.gameObject.name = value; else objectName = value; }
        }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = Gone(a), bNull = Gone(b);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        static bool Gone(Object o) { return (object)o == null || o.destroyed || o is Component c && c.gameObject.destroyed; }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object o) { return this == o as Object; }

        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be copied here; Unity also accepts a component and then copies
            // its whole object.
            var source = (GameObject)(Object)original;
            var clone = source.Clone();
            clone.transform.position = source.transform.position;
            clone.transform.rotation = source.transform.rotation;
            return (T)(Object)clone;
        }

        public static void Destroy(Object obj)
        {
            // Takes effect at once and accepts only GameObjects; Unity waits until the frame ends
            // and also destroys single components.
            var go = (GameObject)obj;
            go.transform.SetParent(null);
            foreach (var t in go.transform.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.destroyed = true;
                Engine.objects.Remove(t.gameObject);
            }
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        bool active = true;

        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only flips the flag; Unity would also call OnDisable or OnEnable on the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake and OnEnable are not called here as Unity calls them on adding a behaviour;
            // the next Step calls only Start.
            var component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        // Calls the method of that name on every behaviour of an active object, public or not.
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                var method = Engine.Method(behaviour.GetType(), methodName);
                if (method != null)
                    method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }

        // Copies the object, its children and its components with their field values.
        internal GameObject Clone()
        {
            var clone = new GameObject(name);
            clone.active = active;
            foreach (var component in components.Where(c => !(c is Transform)))
            {
                // A shallow copy: fields that point at objects in the source hierarchy still point
                // there, where Unity redirects them to the matching objects of the copy.
                var copy = (Component)Engine.memberwiseClone.Invoke(component, null);
                copy.gameObject = clone;
                if (copy is MonoBehaviour behaviour) behaviour.started = false;
                clone.components.Add(copy);
            }
            foreach (var child in transform.children)
            {
                var childClone = child.gameObject.Clone();
                childClone.transform.SetParent(clone.transform);
                childClone.transform.localPosition = child.localPosition;
                childClone.transform.localRotation = child.localRotation;
            }
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            found.AddRange(t.gameObject.components.OfType<T>());
            foreach (var child in t.children) Collect(child, includeInactive, found);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) { Engine.Start(this, routine); }

        public void StartCoroutine(string methodName, object value)
        {
            StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, new[] { value }));
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
            set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        // Setting the parent keeps the world position and rotation, as the engine does.
        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public void SetParent(Transform value)
        {
            var worldPosition = position;
            var worldRotation = rotation;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = value;
            if (value != null) value.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
        }

        /// <summary>
        /// No scale is kept, so unlike Unity the point is only rotated and moved.
        /// </summary>
        public Vector3 TransformPoint(Vector3 point) { return position + rotation * point; }

        public Transform FindChild(string childName) { return children.FirstOrDefault(c => c.name == childName); }
    }
}
