// Engine stand-in (not the engine): objects, components, transforms, messages, coroutines and
// scenes, written from what the game's scripts call. Drawing is not made; state is kept instead.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // A destroyed object compares equal to null, as the engine's objects do.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            // The copy keeps the source's name, whereas Unity adds "(Clone)" to the name of an
            // instantiated object.
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            Engine.CloneTree(source, null, map);
            Engine.FixReferences(map);
            // Awake is sent to every behaviour of the copy, including those on inactive objects,
            // whereas Unity holds back Awake until an object first becomes active.
            Engine.AwakeAll(map.Values.OfType<Component>().ToList());
            return (T)map[original];
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            Engine.pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component).gameObject;
            go.dontDestroy = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            // Components on inactive objects are returned too, unlike Unity's FindObjectOfType,
            // which skips inactive objects.
            foreach (GameObject go in Engine.SceneObjects())
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && c) return c;
            return null;
        }

        public override bool Equals(object other) { return base.Equals(other); }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isAsset;
        internal bool dontDestroy;
        private Transform transformValue;

        public string tag { get; set; } = "Untagged";
        public Transform transform { get { return transformValue; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get { return activeSelfValue && (transformValue.parent == null || transformValue.parent.gameObject.activeInHierarchy); }
        }

        internal GameObject(bool bare) { }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            SetTransform(componentTypes.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Engine.Register(this);
            foreach (Type type in componentTypes)
                if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
        }

        internal void SetTransform(Transform t)
        {
            if (transformValue != null)
            {
                t.position = transformValue.position;
                t.localScale = transformValue.localScale;
                t.eulerAngles = transformValue.eulerAngles;
                foreach (Transform child in transformValue.children.ToList()) child.SetParent(t);
                if (transformValue.parent != null) t.SetParent(transformValue.parent);
                transformValue.SetParent(null);
                components.Remove(transformValue);
            }
            transformValue = t;
            t.gameObject = this;
            components.Insert(0, t);
        }

        /// <summary>
        /// Only the flag changes here: no OnEnable or OnDisable is sent, and a first activation
        /// sends no Awake, unlike Unity.
        /// </summary>
        public void SetActive(bool value) { activeSelfValue = value; }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public T[] GetComponents<T>() where T : Component { return components.OfType<T>().Where(c => !c.destroyed).ToArray(); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                SetTransform(new RectTransform());
                return transformValue;
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            // Awake runs at once even when the object is inactive, whereas Unity waits until the
            // object is active.
            Engine.AwakeAll(new List<Component> { component });
            return component;
        }

        // Active objects of the scene and of DontDestroyOnLoad; prefab assets are not searched.
        public static GameObject Find(string name)
        {
            return Engine.SceneObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled sends no OnEnable or OnDisable in this stub, unlike Unity.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool atEndOfFrame;
        internal int readyFrame;
        internal double readyTime;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            if (Engine.Step(coroutine)) Engine.coroutines.Add(coroutine);
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = Engine.FindMethod(GetType(), methodName);
            return StartCoroutine((IEnumerator)method.Invoke(this, null));
        }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform parentValue;
        internal List<Transform> children = new List<Transform>();

        public Vector3 position { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 eulerAngles { get; set; }

        // A plain model: positions are world positions and do not follow the parent's movement.
        public Vector3 localPosition
        {
            // The parent's rotation and scale are ignored, since the local position is only the
            // difference of two world positions, whereas Unity applies the parent's full
            // transform.
            get { return parentValue == null ? position : position - parentValue.position; }
            set { position = parentValue == null ? value : parentValue.position + value; }
        }

        public Transform parent { get { return parentValue; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 local = localPosition;
            if (parentValue != null) parentValue.children.Remove(this);
            parentValue = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (!worldPositionStays) localPosition = local;
        }

        public Transform GetChild(int index) { return children[index]; }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        internal void ResetHierarchy() { parentValue = null; children = new List<Transform>(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            // Anchors and pivot are ignored, so this is just the local position, whereas Unity
            // measures it from the anchor reference point.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        // Centred on the object's position, in its own space.
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    /// <summary>
    /// The frame loop and the scene list that the host drives. Not an engine type: the host's door
    /// into the stand-in.
    /// </summary>
    public static class Engine
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly Dictionary<int, Action> sceneBuilders = new Dictionary<int, Action>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        private static List<Component> awakeQueue;
        private static int? pendingScene;

        public static int CurrentScene { get; private set; } = -1;
        public static bool QuitRequested { get; internal set; }

        public static void RegisterScene(int index, Action builder) { sceneBuilders[index] = builder; }

        /// <summary>Makes a prefab asset: not part of any scene, found by Resources.Load.</summary>
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            MarkAsset(prefab);
            Resources.prefabs[path] = prefab;
        }

        /// <summary>Makes an object a prefab asset that a scene field points at.</summary>
        public static void MarkAsset(GameObject go)
        {
            go.isAsset = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children) MarkAsset(child.gameObject);
        }

        /// <summary>Forgets every object, scene and registered asset (a fresh engine).</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToList()) DestroyNow(go);
            objects.Clear();
            sceneBuilders.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            Resources.prefabs.Clear();
            Resources.cache.Clear();
            LeanTween.tweens.Clear();
            Input.Clear();
            pendingScene = null;
            CurrentScene = -1;
            QuitRequested = false;
            Time.time = 0;
            Time.frameCount = 0;
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        /// <summary>Every object of the loaded scenes, DontDestroyOnLoad ones included.</summary>
        public static List<GameObject> SceneObjects() { return objects.Where(go => !go.destroyed).ToList(); }

        internal static void RequestScene(int index)
        {
            if (CurrentScene < 0) LoadNow(index);
            else pendingScene = index;
        }

        private static void LoadNow(int index)
        {
            // The Systems component comes first on its object, so its OnDestroy runs before the
            // other components', as the scripts rely on.
            foreach (GameObject go in objects.Where(o => !o.dontDestroy && o.transform.parent == null).ToList())
                DestroyNow(go);
            if (!sceneBuilders.TryGetValue(index, out Action builder))
                throw new ArgumentException("Scene " + index + " is not registered.");
            CurrentScene = index;
            awakeQueue = new List<Component>();
            builder();
            List<Component> created = awakeQueue;
            awakeQueue = null;
            AwakeAll(created);
        }

        internal static void AwakeAll(List<Component> components)
        {
            if (awakeQueue != null)
            {
                awakeQueue.AddRange(components);
                return;
            }
            foreach (Component c in components)
            {
                if (c is MonoBehaviour mb && !mb.awoken && !mb.gameObject.isAsset)
                {
                    mb.awoken = true;
                    Send(mb, "Awake");
                }
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue(type, out var byName)) methods[type] = byName = new Dictionary<string, MethodInfo>();
            if (byName.TryGetValue(name, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (found != null) break;
            }
            byName[name] = found;
            return found;
        }

        private static void Send(MonoBehaviour target, string message)
        {
            MethodInfo method = FindMethod(target.GetType(), message);
            if (method == null) return;
            try
            {
                object result = method.Invoke(target, null);
                if (result is IEnumerator routine) target.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                // The script's exception leaves Frame and reaches the host, whereas Unity logs it
                // and goes on with the other scripts.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        /// <summary>Runs one frame of Time.deltaTime seconds.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;

            List<MonoBehaviour> behaviours = SceneObjects().Where(go => go.activeInHierarchy && !go.isAsset)
                .SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            // Only Start and Update are sent here; Unity also calls FixedUpdate, LateUpdate and
            // OnEnable in its loop.
            foreach (MonoBehaviour b in behaviours)
                if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, "Update");

            RunCoroutines(false);
            LeanTween.Update();
            RunCoroutines(true);

            Input.EndFrame();
            foreach (var pending in pendingDestroys.ToList())
            {
                if (pending.Value <= Time.time + 1e-4f)
                {
                    pendingDestroys.Remove(pending);
                    DestroyNow(pending.Key);
                }
            }
            if (pendingScene.HasValue)
            {
                int scene = pendingScene.Value;
                pendingScene = null;
                LoadNow(scene);
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                // A coroutine stops only when its owner or the owner's object is destroyed,
                // whereas Unity also stops it when the object is deactivated.
                if (c.owner.destroyed || c.owner.gameObject.destroyed)
                {
                    coroutines.Remove(c);
                    continue;
                }
                if (c.atEndOfFrame != endOfFrame || Time.frameCount < c.readyFrame || Time.time + 1e-4 < c.readyTime) continue;
                if (!Step(c, endOfFrame)) coroutines.Remove(c);
            }
        }

        internal static bool Step(Coroutine c, bool inEndOfFrame = false)
        {
            if (!c.routine.MoveNext()) return false;
            object yielded = c.routine.Current;
            c.atEndOfFrame = yielded is WaitForEndOfFrame;
            c.readyFrame = c.atEndOfFrame && !inEndOfFrame ? Time.frameCount : Time.frameCount + 1;
            c.readyTime = yielded is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            return true;
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Component c in go.components.ToList()) DestroyComponent(c);
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                go.transform.SetParent(null);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            // No OnDisable is sent before OnDestroy, unlike Unity.
            if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
            c.destroyed = true;
        }

        internal static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(true) { name = source.name, tag = source.tag, activeSelfValue = source.activeSelfValue };
            var transform = (Transform)source.transform.ShallowCopy();
            transform.ResetHierarchy();
            copy.SetTransform(transform);
            map[source] = copy;
            map[source.transform] = transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var clone = (Component)c.ShallowCopy();
                clone.gameObject = copy;
                if (clone is MonoBehaviour mb) mb.awoken = mb.started = false;
                copy.components.Add(clone);
                map[c] = clone;
            }
            objects.Add(copy);
            if (parent != null) transform.SetParent(parent);
            foreach (Transform child in source.transform.children) CloneTree(child.gameObject, transform, map);
            return copy;
        }

        // The copy's components point at the copy where they pointed into the original.
        internal static void FixReferences(Dictionary<Object, Object> map)
        {
            foreach (Component c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
            {
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Only fields that hold a single object are redirected, whereas Unity also
                        // remaps references inside serialized arrays and lists.
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object replacement)) f.SetValue(c, replacement);
                    }
                }
            }
        }
    }
}
