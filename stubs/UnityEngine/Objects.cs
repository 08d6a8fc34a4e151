// Stand-in for the Unity engine (it cannot run here): objects, components, coroutines and the
// player loop that the start and the tests run once per frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public sealed class SpaceAttribute : Attribute
    {
    }

    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Takes the object out of the scene at once and runs OnDestroy of its components
        /// </summary>
        public static void Destroy(Object _Obj)
        {
            GameObject _gameObject = (GameObject)_Obj;
            GameObject.s_All.Remove(_gameObject);
            foreach (Component _component in _gameObject.m_Components.ToArray())
            {
                PlayerLoop.Call(_component, "OnDestroy");
            }
        }

        /// <summary>
        /// There is one scene here and it is never unloaded, so every object already persists
        /// </summary>
        public static void DontDestroyOnLoad(Object _Obj)
        {
        }

        /// <summary>
        /// A new object with copies of the original's components, awoken by the next frame
        /// </summary>
        public static GameObject Instantiate(GameObject _Original)
        {
            GameObject _copy = new GameObject(_Original.name + "(Clone)") { tag = _Original.tag };
            _copy.SetActive(_Original.activeSelf);
            _copy.transform.position = _Original.transform.position;
            foreach (Component _component in _Original.m_Components.Skip(1))
            {
                _copy.m_Components.Add(_component.CloneTo(_copy));
            }
            return _copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_All = new List<GameObject>();
        internal readonly List<Component> m_Components = new List<Component>();

        public GameObject(string _Name)
        {
            name = _Name;
            s_All.Add(this);
            AddComponent<Transform>();
        }

        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform => (Transform)m_Components[0];

        public void SetActive(bool _Value)
        {
            activeSelf = _Value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T _component = new T { m_GameObject = this };
            m_Components.Add(_component);
            return _component;
        }

        public T GetComponent<T>() where T : Component => m_Components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;
        internal bool m_Started;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public bool CompareTag(string _Tag) => m_GameObject.tag == _Tag;

        public T GetComponent<T>() where T : Component => m_GameObject.GetComponent<T>();

        internal Component CloneTo(GameObject _Owner)
        {
            Component _copy = (Component)MemberwiseClone();
            _copy.m_GameObject = _Owner;
            _copy.m_Awoken = _copy.m_Started = false;
            return _copy;
        }
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; }
    }

    public class Behaviour : Component
    {
    }

    public class ScriptableObject : Object
    {
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator _Routine) => PlayerLoop.Start(this, _Routine, null);

        public Coroutine StartCoroutine(string _MethodName) => PlayerLoop.Start(this, (IEnumerator)PlayerLoop.Call(this, _MethodName), _MethodName);

        /// <summary>
        /// Stops the coroutines of this behaviour that were started under that name
        /// </summary>
        public void StopCoroutine(string _MethodName)
        {
            foreach (Coroutine _coroutine in PlayerLoop.s_Coroutines.Where(c => c.m_Owner == this && c.m_Name == _MethodName))
            {
                _coroutine.m_Done = true;
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_Name;
        internal bool m_Done;
        internal float m_ResumeTime;
        internal Coroutine m_WaitFor;
    }

    public sealed class WaitForSeconds
    {
        internal float m_Seconds;

        public WaitForSeconds(float _Seconds)
        {
            m_Seconds = _Seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime => 1f / Application.targetFrameRate;
    }

    /// <summary>
    /// The engine's frame: the start and the tests call RunFrame once per frame
    /// </summary>
    public static class PlayerLoop
    {
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();

        /// <summary>
        /// An empty scene at time 0, with no input
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject _gameObject in GameObject.s_All.ToArray())
            {
                Object.Destroy(_gameObject);
            }
            s_Coroutines.Clear();
            Time.time = 0f;
            Application.isQuitRequested = false;
            Input.mousePosition = new Vector3();
            Input.SetMouseButton(false);
            Input.EndFrame();
        }

        /// <summary>
        /// Awake of each new component whose object is active, then Start, Update and the
        /// coroutines, in Unity's order
        /// </summary>
        public static void RunFrame()
        {
            Time.time += Time.deltaTime;
            foreach (Component _component in Live().Where(c => !c.m_Awoken))
            {
                _component.m_Awoken = true;
                Call(_component, "Awake");
            }
            foreach (Component _component in Live().Where(c => c.m_Awoken && !c.m_Started))
            {
                _component.m_Started = true;
                Call(_component, "Start");
            }
            foreach (Component _component in Live().Where(c => c.m_Started))
            {
                Call(_component, "Update");
            }
            foreach (Coroutine _coroutine in s_Coroutines.ToArray())
            {
                if (!GameObject.s_All.Contains(_coroutine.m_Owner.gameObject))
                {
                    _coroutine.m_Done = true;
                }
                else if (!_coroutine.m_Done && Time.time >= _coroutine.m_ResumeTime && (_coroutine.m_WaitFor == null || _coroutine.m_WaitFor.m_Done))
                {
                    Step(_coroutine);
                }
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
            Input.EndFrame();
        }

        /// <summary>
        /// The components of the active objects still in the scene, checked as they are reached
        /// </summary>
        internal static IEnumerable<Component> Live()
        {
            return GameObject.s_All.ToArray().Where(g => g.activeSelf && GameObject.s_All.Contains(g)).SelectMany(g => g.m_Components.ToArray());
        }

        internal static object Call(object _Target, string _MethodName)
        {
            MethodInfo _method = _Target.GetType().GetMethod(_MethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return _method?.Invoke(_Target, null);
        }

        /// <summary>
        /// Runs the coroutine at once up to its first yield
        /// </summary>
        internal static Coroutine Start(MonoBehaviour _Owner, IEnumerator _Routine, string _Name)
        {
            Coroutine _coroutine = new Coroutine { m_Owner = _Owner, m_Routine = _Routine, m_Name = _Name };
            s_Coroutines.Add(_coroutine);
            Step(_coroutine);
            return _coroutine;
        }

        static void Step(Coroutine _Coroutine)
        {
            if (!_Coroutine.m_Routine.MoveNext())
            {
                _Coroutine.m_Done = true;
                return;
            }
            object _yielded = _Coroutine.m_Routine.Current;
            _Coroutine.m_WaitFor = _yielded as Coroutine;
            _Coroutine.m_ResumeTime = Time.time + ((_yielded as WaitForSeconds)?.m_Seconds ?? 0f);
        }
    }
}
