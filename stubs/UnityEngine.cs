// Stand-in for the Unity engine (UnityEngine): the object hierarchy, components, MonoBehaviour
// lifecycle, coroutines and the frame loop, with only the members this project calls.
// Unity itself does not run here; the host drives frames through Engine.Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static implicit operator bool(Object o) { return o is not null && !o.destroyed; }
        public static bool operator ==(Object a, Object b) { return a ? (b ? ReferenceEquals(a, b) : false) : !b; }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original, Transform parent = null) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Clone(source, map);
            // In this stub every field of each copied behaviour is copied, private unserialized
            // ones too, with references into the source tree remapped to the copies and
            // UnityEvents replaced by empty ones; Unity copies only serialized fields and keeps
            // persistent listeners.
            foreach (var pair in map.Where(p => p.Key is not Transform && p.Key is Component))
            {
                for (Type t = pair.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(pair.Key);
                        if (v is Object o && o is not null && map.TryGetValue(o, out Object mapped))
                            v = mapped;
                        else if (v is Events.UnityEventBase)
                            v = Activator.CreateInstance(v.GetType());
                        f.SetValue(pair.Value, v);
                    }
                }
            }
            copy.transform.SetParent(parent);
            copy.Awaken();
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { activeSelfValue = source.activeSelf };
            map[source] = copy;
            RectTransform from = (RectTransform)source.transform, to = (RectTransform)copy.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.rotation = from.rotation;
            to.sizeDelta = from.sizeDelta;
            to.anchorMin = from.anchorMin;
            to.anchorMax = from.anchorMax;
            foreach (Component c in source.components.Where(c => c is not Transform))
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            foreach (Transform child in source.transform.children)
                Clone(child.gameObject, map).transform.SetParent(to);
            return copy;
        }

        public static void Destroy(Object obj)
        {
            // Destruction happens at once in this stub, children first; Unity defers it to the end
            // of the frame.
            if (!obj)
                return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                    Destroy(child.gameObject);
                foreach (Component c in go.components.ToArray())
                    Destroy(c);
                go.transform.SetParent(null);
                Engine.objects.Remove(go);
            }
            else if (obj is MonoBehaviour b)
            {
                if (b.awoken)
                    b.Call("OnDestroy");
                Engine.behaviours.Remove(b);
            }
            obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            while (go.transform.parent)
                go = go.transform.parent.gameObject;
            go.keep = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool keep;

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform in this stub; in Unity a new GameObject gets a
            // plain Transform.
            Attach(new RectTransform());
            Engine.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy { get { return activeSelfValue && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            activeSelfValue = value;
            // Only Awake runs on activation here; this stub never calls OnEnable or OnDisable,
            // which Unity does.
            Awaken();
        }

        internal void Awaken()
        {
            if (!activeInHierarchy)
                return;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().Where(b => !b.awoken && b).ToArray())
            {
                b.awoken = true;
                b.Call("Awake");
            }
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.Awaken();
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b)
                Engine.behaviours.Add(b);
            return c;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = (T)Attach(new T());
            Awaken();
            return c;
        }

        public T GetComponent<T>()
        {
            return components.Where(c => c).OfType<T>().FirstOrDefault();
        }

        public void SendMessage(string methodName)
        {
            // A method that no behaviour has is silently skipped in this stub; Unity by default
            // logs an error.
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
                b.Call(methodName);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent { get { return parentValue; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }
        /// <summary>
        /// Ignores the parents' rotation and scale in this stub; Unity applies them.
        /// </summary>
        public Vector3 position { get { return parentValue is null ? localPosition : parentValue.position + localPosition; } }
        public Vector3 eulerAngles { set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }

        public void SetParent(Transform newParent)
        {
            parentValue?.children.Remove(this);
            // localPosition stays as it is in this stub; Unity's SetParent by default changes it
            // so that the world position stays.
            parentValue = newParent;
            newParent?.children.Add(this);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t is null)
                    return null;
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 sizeDelta;
        public Vector2 anchorMin;
        public Vector2 anchorMax;

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            // Writes sizeDelta directly in this stub, which matches Unity only when the anchors on
            // that axis meet.
            if (axis == Axis.Horizontal)
                sizeDelta.x = size;
            else
                sizeDelta.y = size;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        internal void Call(string methodName)
        {
            for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            c.Resume();
            return c;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float resumeAt;

        internal void Resume()
        {
            if (!routine.MoveNext())
            {
                Engine.coroutines.Remove(this);
                return;
            }
            frame = Engine.frameCount;
            // In this stub any yielded value other than WaitForSeconds only waits one frame, a
            // nested coroutine included; Unity waits for a nested coroutine to finish.
            resumeAt = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // The host's entry to the engine: scene builders, the frame loop and key presses.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pendingScene;
        internal static int frameCount;
        public static bool quitRequested;

        public static IEnumerable<GameObject> Roots { get { return objects.Where(o => o.transform.parent is null).ToArray(); } }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        public static void Step(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                foreach (GameObject root in Roots.Where(r => !r.keep))
                    Object.Destroy(root);
                scenes[scene]();
            }
            foreach (MonoBehaviour b in behaviours.ToArray().Where(b => b && !b.started && b.awoken && b.gameObject.activeInHierarchy))
            {
                b.started = true;
                b.Call("Start");
            }
            foreach (MonoBehaviour b in behaviours.ToArray().Where(b => b && b.started && b.gameObject.activeInHierarchy))
                b.Call("Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy)
                    coroutines.Remove(c);
                else if (c.frame < frameCount && Time.time >= c.resumeAt && coroutines.Contains(c))
                    c.Resume();
            }
            keysDown.Clear();
        }

        // Destroys every object, kept ones too, so that a test starts from nothing.
        public static void Reset()
        {
            foreach (GameObject root in Roots)
                Object.Destroy(root);
            coroutines.Clear();
            keysDown.Clear();
            pendingScene = null;
            quitRequested = false;
            Time.timeScale = 1;
        }
    }
}
