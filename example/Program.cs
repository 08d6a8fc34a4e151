// The start: it plays the engine's part. It builds the scene from the game's classes, as Unity's
// scene loading would, runs the frames from typed commands and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using EvbeVan.GGJ2020_Repair;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's side around the game. Build wires the game's components into one scene by
/// reflection. Run turns each typed command into input and frames. Status prints what the screen
/// shows.
/// </summary>
public class Scene
{
    /// <summary>
    /// The same instances are handed to GameplayController's private fields in Build, so Status
    /// reads exactly what the game writes into them.
    /// </summary>
    public TextMeshProUGUI SceneText { get; private set; }
    public TextMeshProUGUI VhsDateText { get; private set; }
    public Image SatisfactionBar { get; private set; }
    public GameObject BlackScreen { get; private set; }
    public GameObject Credits { get; private set; }
    public GameObject Clouds { get; private set; }
    public Transform Body { get; private set; }
    public Transform Marker { get; private set; }
    public Transform DragBaby { get; private set; }

    public static void Main()
    {
        // With the current directory as dataPath, the PlayerPrefs stub keeps its PlayerPrefs.json
        // there, so progress survives between runs started from the same folder.
        Scene _scene = Build(Directory.GetCurrentDirectory());
        Console.WriteLine(_scene.Status());
        _scene.Run(Console.In);
    }

    /// <summary>
    /// An empty scene, saves kept in that folder, then the game's objects, opened on the menu
    /// </summary>
    public static Scene Build(string _Folder)
    {
        // Destroys every object left by an earlier Build and clears coroutines, time and input, so
        // each Build starts at time 0 from an empty scene.
        PlayerLoop.Reset();
        // Must precede the RunFrame below, because the progress is read from a file under
        // Application.dataPath during that frame.
        Application.dataPath = _Folder;

        GameController _gameController = Add<GameController>("GameController");
        // Serialized fields have to be filled before the first frame, because Awake and Start read
        // them.
        SetFields(_gameController, ("m_CameraComponent", Add<Camera>("Main Camera")));
        // Awake loads the progress; the levels are captured before the gameplay starts.
        PlayerLoop.RunFrame();
        _gameController.CaptureLevels();

        // A blank placeholder: there is no particle system here.
        GameObject _feathers = new GameObject("FeathersPar");
        // Instantiate copies activeSelf, so the pooled copies start inactive as well.
        _feathers.SetActive(false);
        // The name must match a PooledObjectsEnum member, because ObjectPooler's Awake converts it
        // with Enum.Parse, which throws on any other name. The 3 copies are made during the
        // RunFrame below.
        SetFields(Add<ObjectPooler>("ObjectPooler"), ("m_PoolableObjects", new List<PoolableObjectStruct> { new PoolableObjectStruct("FeathersPar", _feathers, 3) }));

        AudioController _audio = Add<AudioController>("AudioController");
        // Creates one clip per AudioEnum name, in enum order, so m_AudioClips[(int)value] gives
        // the clip named after that value.
        SetFields(_audio, ("m_MusicSource", _audio.gameObject.AddComponent<AudioSource>()), ("m_SoundSource", _audio.gameObject.AddComponent<AudioSource>()),
            ("m_AudioClips", Enum.GetNames(typeof(AudioEnum)).Select(n => new AudioClip { name = n }).ToArray()));

        EffectsController _effects = Add<EffectsController>("EffectsController");
        SetFields(_effects, ("m_DigitalGlitch", _effects.gameObject.AddComponent<DigitalGlitch>()));

        Scene _scene = new Scene();
        CreditsController _credits = Add<CreditsController>("Credits");
        // The credits' text is a blank placeholder line.
        SetFields(_credits, ("m_CreditsTransform", Add<TextMeshProUGUI>("CreditsText").transform));
        _scene.Credits = _credits.gameObject;
        _scene.SceneText = Add<TextMeshProUGUI>("SceneText");
        _scene.VhsDateText = Add<TextMeshProUGUI>("VhsDateText");
        _scene.SatisfactionBar = Add<Image>("SatisfactionBar");
        _scene.BlackScreen = new GameObject("BlackScreen");
        _scene.BlackScreen.SetActive(false);
        _scene.Body = new GameObject("Baby").transform;
        _scene.Marker = new GameObject("BabyPoint").transform;
        CircleCollider2D _dragBaby = Add<CircleCollider2D>("DragBaby");
        // This is the scene's only Collider2D, so it is the only hit Physics2D.Raycast can return.
        // The mouse at (960,540) maps to world (0,0), within the 0.5 radius of this object's
        // starting position.
        _dragBaby.gameObject.tag = "Baby";
        _scene.DragBaby = _dragBaby.transform;
        _scene.Clouds = new GameObject("Clouds");

        // Each name must match a private instance field declared on the component's own class.
        // GetField does not return a base class's private fields, and for an unknown name it
        // returns null, so SetValue then throws NullReferenceException.
        SetFields(Add<GameplayController>("GameplayController"), ("m_sceneText", _scene.SceneText), ("m_vhsDateTxt", _scene.VhsDateText),
            ("m_CreditsObj", _credits), ("m_toggleObjects", new[] { _scene.Clouds, new GameObject("Room") }),
            ("m_BabyPointTransform", _scene.Marker), ("m_SatisfactionBar", _scene.SatisfactionBar), ("m_BlackScreen", _scene.BlackScreen),
            ("m_vhsBackgroundObj", new GameObject("VhsBackground")), ("m_BabyTransform", _scene.Body), ("m_BabyDragTransform", _scene.DragBaby));
        // This second frame awakes and starts every component added after the first one.
        // GameController was already awoken and started in the first frame.
        PlayerLoop.RunFrame();
        return _scene;
    }

    static T Add<T>(string _Name) where T : Component, new() => new GameObject(_Name).AddComponent<T>();

    /// <summary>
    /// Sets private [SerializeField] fields, as Unity's scene loading does
    /// </summary>
    static void SetFields(object _Target, params (string, object)[] _Fields)
    {
        foreach ((string _name, object _value) in _Fields)
        {
            _Target.GetType().GetField(_name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(_Target, _value);
        }
    }

    /// <summary>
    /// One command a line, each followed by a status line, until the input ends or the game quits
    /// </summary>
    public void Run(TextReader _Input)
    {
        string _line;
        // Quit is checked before reading, so no further line is read once a command has led the
        // game to call Application.Quit.
        while (!Application.isQuitRequested && (_line = _Input.ReadLine()) != null)
        {
            // A blank line splits into no words, so FirstOrDefault gives null and the help text is
            // printed without running a frame.
            string[] _words = _line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Every accepted command advances at least one frame. The stub reports a click or key
            // press for only the frame that follows it.
            int _frames = 1;
            switch (_words.FirstOrDefault())
            {
                case "mouse":
                    // Coordinates are screen pixels. The stub camera turns (1068,648) into world
                    // (1,1).
                    Input.mousePosition = new Vector3(Number(_words[1]), Number(_words[2]), 0f);
                    break;
                case "down":
                case "up":
                    Input.SetMouseButton(_words[0] == "down");
                    break;
                case "key":
                    // A name that is not a KeyCode member makes Enum.Parse throw.
                    Input.PressKey(Enum.Parse<KeyCode>(_words[1]));
                    break;
                case "wait":
                    // At 60 frames a second, "wait 1.5" runs 90 frames. "wait 0" runs none and
                    // only prints the status again.
                    _frames = (int)Math.Round(Number(_words[1]) * Application.targetFrameRate);
                    break;
                default:
                    Console.WriteLine("commands: mouse X Y, down, up, key NAME, wait S");
                    continue;
            }

            for (int j = 0; j < _frames; j++)
            {
                PlayerLoop.RunFrame();
            }
            Console.WriteLine(Status());
        }
    }

    static float Number(string _Word) => float.Parse(_Word, CultureInfo.InvariantCulture);

    public string Status()
    {
        // Time.time grows by 1/60 each frame. Right after Build, two frames have run and t prints
        // as 0.03.
        string _status = string.Format(CultureInfo.InvariantCulture, "t={0:0.00} scene=\"{1}\" bar={2:0.00} black={3} body={4} marker={5} baby={6} credits={7}",
            Time.time, SceneText.text, SatisfactionBar.fillAmount, OnOff(BlackScreen), Where(Body, "on"), Where(Marker, "on"), Where(DragBaby, ""), OnOff(Credits));
        // The vhs text appears only while its object is active.
        return VhsDateText.gameObject.activeSelf ? _status + " vhs=\"" + VhsDateText.text + "\"" : _status;
    }

    static string OnOff(GameObject _GameObject) => _GameObject.activeSelf ? "on" : "off";

    /// <summary>
    /// An inactive object prints "off". An active one prints its position after the given prefix,
    /// so DragBaby shows just "(x,y)".
    /// </summary>
    static string Where(Transform _Transform, string _Shown)
    {
        return _Transform.gameObject.activeSelf ? string.Format(CultureInfo.InvariantCulture, "{0}({1:0.00},{2:0.00})", _Shown, _Transform.position.x, _Transform.position.y) : "off";
    }
}
