// Stand-in for the Unity engine (UnityEngine): a plain replacement, not the engine. It holds only the
// members that the project's scripts and the example call, plus what a host needs to drive it.
// There is no renderer and no physics. Objects, components and transforms do their plain work here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal static List<Object> lstPendingDestroy = new List<Object>();
        internal bool bDestroyed;

        public string name { get; set; }

        /// <summary>
        /// As in the engine, an object that has been destroyed compares equal to null.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool bANull = a is null || a.bDestroyed;
            bool bBNull = b is null || b.bDestroyed;
            if (bANull || bBNull)
                return bANull && bBNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is null || obj.bDestroyed || lstPendingDestroy.Contains(obj))
                return;
            lstPendingDestroy.Add(obj);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be copied here: any other Object, a component included, fails
            // the cast and throws, unlike Unity, which also instantiates components and assets.
            return (T)(Object)GameObject.Clone((GameObject)(Object)original, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject gmeCopy = GameObject.Clone((GameObject)(Object)original, null);
            gmeCopy.transform.position = position;
            gmeCopy.transform.localRotation = rotation;
            return (T)(Object)gmeCopy;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
                return GameObject.lstLive.Where(x => type.IsInstanceOfType(x)).ToArray();
            return GameObject.lstLive.SelectMany(x => x.lstComponents).Where(x => type.IsInstanceOfType(x)).ToArray();
        }

        internal static void DestroyPending()
        {
            List<Object> lstNow = lstPendingDestroy.ToList();
            lstPendingDestroy.Clear();
            foreach (Object obj in lstNow)
            {
                if (obj.bDestroyed)
                    continue;
                if (obj is GameObject gmeObj)
                {
                    if (gmeObj.transform.parent != null)
                        gmeObj.transform.parent.lstChildren.Remove(gmeObj.transform);
                    gmeObj.DestroyTree();
                }
                else if (obj is Component cmp)
                {
                    cmp.gameObject.lstComponents.Remove(cmp);
                    cmp.DestroyComponent();
                }
                else
                {
                    obj.bDestroyed = true;
                }
            }
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> lstLive = new List<GameObject>();
        internal List<Component> lstComponents = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            lstLive.Add(this);
            AddComponent<Transform>();
        }

        public Transform transform { get { return (Transform)lstComponents[0]; } }

        public static GameObject Find(string name)
        {
            // Only the exact name of a live object matches, unlike Unity, which also reads a name
            // with slashes as a path through the hierarchy.
            return lstLive.Where(x => x.name == name).FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component cmp = (Component)Activator.CreateInstance(componentType, true);
            cmp.gameObject = this;
            lstComponents.Add(cmp);
            if (cmp is MonoBehaviour mb)
                MonoBehaviour.lstBehaviours.Add(mb);
            return cmp;
        }

        public T GetComponent<T>()
        {
            return lstComponents.OfType<T>().FirstOrDefault();
        }

        public Component GetComponentInChildren(Type type)
        {
            Component cmp = lstComponents.Where(x => type.IsInstanceOfType(x)).FirstOrDefault();
            if (cmp != null)
                return cmp;
            foreach (Transform child in transform)
            {
                cmp = child.gameObject.GetComponentInChildren(type);
                if (cmp != null)
                    return cmp;
            }
            return null;
        }

        /// <summary>
        /// Calls the named method, with no arguments, on each behaviour of this object that has it.
        /// </summary>
        public void SendMessage(string methodName)
        {
            // A method that no behaviour has is passed over silently, while Unity by default logs
            // an error when no receiver is found.
            foreach (MonoBehaviour mb in lstComponents.OfType<MonoBehaviour>().ToList())
                mb.Call(methodName);
        }

        /// <summary>
        /// Copies the object with its children. Each component gets the original's value, string and
        /// engine-object fields; other reference fields keep the values that a new component starts with.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            GameObject gmeCopy = new GameObject(parent == null ? original.name + "(Clone)" : original.name);
            Transform tm = gmeCopy.transform;
            if (parent != null)
            {
                tm.tmParent = parent;
                parent.lstChildren.Add(tm);
            }
            tm.localPosition = original.transform.localPosition;
            tm.localRotation = original.transform.localRotation;
            tm.localScale = original.transform.localScale;
            foreach (Component cmp in original.lstComponents.Skip(1))
            {
                Component cmpCopy = gmeCopy.AddComponent(cmp.GetType());
                for (Type t = cmp.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Arrays, lists and plain class fields are not copied, unlike Unity, which
                        // also copies serialized fields of those kinds.
                        if (fi.FieldType.IsValueType || fi.FieldType == typeof(string) || typeof(Object).IsAssignableFrom(fi.FieldType))
                            fi.SetValue(cmpCopy, fi.GetValue(cmp));
                    }
                }
            }
            foreach (Transform child in original.transform)
                Clone(child.gameObject, tm);
            return gmeCopy;
        }

        internal void DestroyTree()
        {
            foreach (Transform child in transform)
                child.gameObject.DestroyTree();
            bDestroyed = true;
            lstLive.Remove(this);
            foreach (Component cmp in lstComponents.ToList())
                cmp.DestroyComponent();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual void DestroyComponent()
        {
            bDestroyed = true;
        }
    }

    public class MonoBehaviour : Component
    {
        internal static List<MonoBehaviour> lstBehaviours = new List<MonoBehaviour>();
        internal bool bStarted;

        internal void Call(string sMethod)
        {
            MethodInfo mi = GetType().GetMethod(sMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (mi == null)
                return;
            try
            {
                mi.Invoke(this, null);
            }
            catch (TargetInvocationException ex)
            {
                // As in the engine, an exception in a script is logged and the frame goes on.
                Debug.LogException(ex.InnerException);
            }
        }

        internal override void DestroyComponent()
        {
            bDestroyed = true;
            lstBehaviours.Remove(this);
            Call("OnDestroy");
        }
    }

    /// <summary>
    /// The host's side of the engine: it runs one frame at a time.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// Start once on each live behaviour that has not started, then Update on each, then the
        /// destroys asked for during the frame.
        /// </summary>
        public static void RunFrame(float fDeltaTime)
        {
            Time.deltaTime = fDeltaTime;
            List<MonoBehaviour> lstNow = MonoBehaviour.lstBehaviours.ToList();
            foreach (MonoBehaviour mb in lstNow.Where(x => !x.bStarted))
            {
                if (mb.bDestroyed)
                    continue;
                mb.bStarted = true;
                mb.Call("Start");
            }
            foreach (MonoBehaviour mb in lstNow)
            {
                if (!mb.bDestroyed)
                    mb.Call("Update");
            }
            Object.DestroyPending();
            Input.EndFrame();
        }
    }

    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform tmParent;
        internal List<Transform> lstChildren = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return tmParent; }
            set { SetParent(value); }
        }

        /// <summary>
        /// Keeps the world position, as the engine does.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            // Only the world position is kept, not the world rotation or scale, whereas Unity
            // keeps all three.
            Vector3 vWorld = position;
            if (tmParent != null)
                tmParent.lstChildren.Remove(this);
            tmParent = newParent;
            if (newParent != null)
                newParent.lstChildren.Add(this);
            position = vWorld;
        }

        /// <summary>
        /// The parent's position plus the local position.
        /// </summary>
        public Vector3 position
        {
            // Unlike Unity, the parent's rotation and scale do not act on the local position here,
            // so a child of a turned or scaled parent sits somewhere other than it would in the
            // engine.
            get { return tmParent == null ? localPosition : tmParent.position + localPosition; }
            set { localPosition = tmParent == null ? value : value - tmParent.position; }
        }

        Quaternion WorldRotation
        {
            get { return tmParent == null ? localRotation : tmParent.WorldRotation * localRotation; }
            set { localRotation = tmParent == null ? value : Quaternion.Inverse(tmParent.WorldRotation) * value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 right { get { return WorldRotation * Vector3.right; } }

        public Vector3 forward { get { return WorldRotation * Vector3.forward; } }

        public Transform Find(string n)
        {
            return lstChildren.Where(x => x.gameObject.name == n).FirstOrDefault();
        }

        public IEnumerator GetEnumerator()
        {
            return lstChildren.ToList().GetEnumerator();
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            WorldRotation = q * WorldRotation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : WorldRotation * translation;
        }
    }
}
