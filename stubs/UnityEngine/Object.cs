// Stand-in for the Unity engine, which cannot run here: objects, components and their lifecycle,
// with only the members that src/ calls. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        /// <summary>Removes the object at the end of the frame (Engine.RunFrame).</summary>
        public static void Destroy(Object obj) { Engine.pendingDestroy.Add(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? ((Component)target).gameObject).scene = new Scene("DontDestroyOnLoad");
        }

        /// <summary>The first live object of type T, including one whose constructor is still running.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.objects.SelectMany(o => o.components).OfType<T>().FirstOrDefault(c => !c.destroyed);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public Scene scene { get; internal set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            // UI objects carry a RectTransform in Unity; here every object does.
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            scene = SceneManager.GetActiveScene();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// The component is registered before its constructor runs, so a singleton read from its own
        /// field initialisers finds it. Awake and OnEnable run at once on an active object, and wait
        /// for activation on an inactive one.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            var component = (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
            component.gameObject = this;
            components.Add(component);
            typeof(T).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                     .Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
            if (activeInHierarchy) {
                Engine.Activate(component);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) {
                return;
            }
            var wasActive = Subtree().Where(o => o.activeInHierarchy).ToList();
            activeSelf = value;
            foreach (var obj in Subtree().ToList()) {
                if (value && obj.activeInHierarchy && !wasActive.Contains(obj)) {
                    obj.components.ToList().ForEach(Engine.Activate);
                } else if (!value && wasActive.Contains(obj)) {
                    obj.components.OfType<MonoBehaviour>().ToList().ForEach(Engine.Deactivate);
                }
            }
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (var child in transform.children.ToList()) {
                foreach (var obj in child.gameObject.Subtree()) {
                    yield return obj;
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        /// <summary>Calls OnEnable or OnDisable when the change takes effect on an active object.</summary>
        public bool enabled
        {
            get { return _enabled; }
            set {
                if (_enabled == value) {
                    return;
                }
                _enabled = value;
                if (this is MonoBehaviour script && script.awoken && gameObject.activeInHierarchy) {
                    Engine.Call(script, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        /// <summary>Runs the routine to its first yield at once; Engine.RunFrame resumes it.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine, owner = this };
            Engine.coroutines.Add(coroutine);
            Engine.Step(coroutine);
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (var coroutine in Engine.coroutines.Where(c => c.owner == this).ToList()) {
                Engine.Stop(coroutine);
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Transform parent { get { return _parent; } set { SetParent(value); } }

        public void SetParent(Transform newParent)
        {
            _parent?.children.Remove(this);
            _parent = newParent;
            newParent?.children.Add(this);
        }

        /// <summary>Finds a descendant by a "a/b/c" path of names; null when a name is missing.</summary>
        public Transform Find(string path)
        {
            var found = this;
            foreach (var part in path.Split('/')) {
                found = found.children.FirstOrDefault(c => c.name == part);
                if (found == null) {
                    return null;
                }
            }
            return found;
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class RectTransform : Transform { }
}
