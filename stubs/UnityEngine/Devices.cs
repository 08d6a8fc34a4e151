// Stand-in for the Unity engine (it cannot run here): input, camera, 2D raycast, application,
// PlayerPrefs, Resources, Debug and audio. The devices are fed by the start and the tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape,
        F9
    }

    public static class Input
    {
        static bool s_MouseHeld;
        static bool s_MouseDown;
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        /// <summary>
        /// The device's side: presses or releases the left button; a press reports down for one frame
        /// </summary>
        public static void SetMouseButton(bool _Held)
        {
            s_MouseDown = _Held && !s_MouseHeld;
            s_MouseHeld = _Held;
        }

        /// <summary>
        /// The device's side: the key reports down for one frame
        /// </summary>
        public static void PressKey(KeyCode _Key)
        {
            s_KeysDown.Add(_Key);
        }

        public static bool GetKeyDown(KeyCode _Key) => s_KeysDown.Contains(_Key);
        public static bool GetMouseButtonDown(int _Button) => s_MouseDown;
        public static bool GetMouseButton(int _Button) => s_MouseHeld;

        internal static void EndFrame()
        {
            s_MouseDown = false;
            s_KeysDown.Clear();
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Orthographic camera of size 5 at the origin on a 1920x1080 screen: 108 pixels a unit
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 _Position)
        {
            return new Vector3((_Position.x - 960f) / 108f, (_Position.y - 540f) / 108f, 0f);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public abstract bool OverlapPoint(Vector2 _Point);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        public override bool OverlapPoint(Vector2 _Point) => Vector2.Distance(transform.position, _Point) <= radius;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>
        /// The game casts with a zero direction: the hit is an active collider under the point
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 _Origin, Vector2 _Direction)
        {
            return new RaycastHit2D { collider = PlayerLoop.Live().OfType<Collider2D>().FirstOrDefault(c => c.OverlapPoint(_Origin)) };
        }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = 60;

        /// <summary>
        /// The folder the game runs from
        /// </summary>
        public static string dataPath { get; set; } = Directory.GetCurrentDirectory();

        /// <summary>
        /// Set by Quit: the start's loop ends
        /// </summary>
        public static bool isQuitRequested { get; internal set; }

        public static void Quit()
        {
            isQuitRequested = true;
        }

        /// <summary>
        /// There is no renderer: writes a blank 1x1 PNG of that name, a relative one in the current folder
        /// </summary>
        public static void CaptureScreenshot(string _FileName)
        {
            File.WriteAllBytes(_FileName, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGNgAAAAAgABSK+kcQAAAABJRU5ErkJggg=="));
        }
    }

    /// <summary>
    /// Kept as JSON in a plain file in dataPath, so it survives a restart
    /// </summary>
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Application.dataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Read()
        {
            return File.Exists(FilePath) ? JsonMapper.ToObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        }

        static void Change(Action<Dictionary<string, string>> _Change)
        {
            Dictionary<string, string> _prefs = Read();
            _Change(_prefs);
            File.WriteAllText(FilePath, JsonMapper.ToJson(_prefs));
        }

        public static bool HasKey(string _Key) => Read().ContainsKey(_Key);
        public static string GetString(string _Key) => Read().GetValueOrDefault(_Key, "");
        public static void SetString(string _Key, string _Value) => Change(p => p[_Key] = _Value);
        public static void DeleteKey(string _Key) => Change(p => p.Remove(_Key));
    }

    public static class Resources
    {
        /// <summary>
        /// Reads Resources/path.json from the build output; null when there is no such file
        /// </summary>
        public static T Load<T>(string _Path) where T : Object
        {
            string _file = Path.Combine(AppContext.BaseDirectory, "Resources", _Path + ".json");
            return File.Exists(_file) ? JsonMapper.ToObject<T>(File.ReadAllText(_file)) : null;
        }
    }

    public static class Debug
    {
        public static void Log(object _Message) => Console.WriteLine(_Message);
        public static void LogWarning(object _Message) => Console.WriteLine(_Message);
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// A device stand-in: keeps what it plays and prints a line for each change
    /// </summary>
    public class AudioSource : Behaviour
    {
        float m_pitch = 1f;

        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }

        public float pitch
        {
            get { return m_pitch; }
            set
            {
                m_pitch = value;
                Console.WriteLine("audio: music pitch " + value);
            }
        }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("audio: music " + clip.name + " plays");
        }

        public void Stop()
        {
            isPlaying = false;
            Console.WriteLine("audio: music " + clip.name + " stops");
        }

        public void PlayOneShot(AudioClip _Clip, float _Volume)
        {
            Console.WriteLine("audio: sound " + _Clip.name + " at volume " + _Volume);
        }
    }
}
