using System;
using System.Collections.Generic;
using System.IO;
using EvbeVan.GGJ2020_Repair;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs of ../shared/JOBS.md, each through the scene the start builds and the stand-in's frames
/// </summary>
public class GameTests
{
    static string NewFolder() => Directory.CreateTempSubdirectory().FullName;

    static void Run(Scene _Scene, string _Commands) => _Scene.Run(new StringReader(_Commands));

    static StringWriter CaptureConsole()
    {
        StringWriter _console = new StringWriter();
        Console.SetOut(_console);
        return _console;
    }

    /// <summary>
    /// Holds the drag baby on the menu's body until the next scene opens
    /// </summary>
    static void WinMenu(Scene _Scene) => Run(_Scene, "mouse 960 324\ndown\nmouse 960 756\nwait 8");

    /// <summary>
    /// Runs frames, the held mouse following the hidden body while the screen is black, until the condition holds
    /// </summary>
    static void PlayUntil(Scene _Scene, Func<bool> _Done)
    {
        for (int j = 0; j < 60 * 120 && !_Done(); j++)
        {
            if (_Scene.BlackScreen.activeSelf)
            {
                Input.mousePosition = new Vector3(960f + _Scene.Body.position.x * 108f, 540f + _Scene.Body.position.y * 108f, 0f);
            }
            PlayerLoop.RunFrame();
        }
        Assert.True(_Done());
    }

    [Fact]
    public void CaptureLevelsReadsTheShippedLevelsInOrderUpToTheFirstMissingNumber()
    {
        Scene.Build(NewFolder());

        List<SingleLevel> _levels = GameController.instance.Levels;
        Assert.Equal(Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "Levels")).Length, _levels.Count);
        Assert.Equal(new Vector2(-6f, 2f), _levels[0].Points[0].PointPos);
        Assert.True(_levels[0].Points[1].IsCut);
        Assert.Equal(new Vector2(-7f, -3f), _levels[2].Points[0].PointPos);
    }

    [Fact]
    public void MenuBarFollowsTheHeldBabyAndAFullBarLeadsToScene1()
    {
        StringWriter _console = CaptureConsole();
        Scene _scene = Scene.Build(NewFolder());
        Assert.Equal("t=0.03 scene=\"Drag the baby to its real body.\" bar=0.00 black=off body=on(0.00,2.00) marker=off baby=(0.00,-2.00) credits=off", _scene.Status());
        Assert.Contains("Levels captured!", _console.ToString());

        // A press beside the baby grabs nothing.
        Run(_scene, "mouse 1200 324\ndown\nmouse 960 756\nwait 1\nup");
        Assert.Equal(new Vector2(0f, -2f), (Vector2)_scene.DragBaby.position);

        // Fills 0.5 a second on the body and drains 0.65 a second away from it.
        Run(_scene, "mouse 960 324\ndown\nmouse 960 756\nwait 1");
        Assert.InRange(_scene.SatisfactionBar.fillAmount, 0.49f, 0.52f);
        Run(_scene, "mouse 960 540\nwait 0.5");
        Assert.InRange(_scene.SatisfactionBar.fillAmount, 0.16f, 0.19f);

        // The clouds show once the bar is full, and the room again in the next scene.
        Run(_scene, "mouse 960 756\nwait 3");
        Assert.True(_scene.Clouds.activeSelf);
        Run(_scene, "wait 5");
        Assert.Equal("Scene 1", _scene.SceneText.text);
        Assert.False(_scene.Clouds.activeSelf);
        Assert.Contains("audio: sound sceneSuccess", _console.ToString());
    }

    [Fact]
    public void HoldingTheBabyOnTheHiddenBodyCompletesLevel1AndSavesItEncrypted()
    {
        Scene _scene = Scene.Build(NewFolder());
        WinMenu(_scene);
        StringWriter _console = CaptureConsole();

        // On the body while it shows, the bar does not move.
        Run(_scene, "mouse 312 756\nwait 1");
        Assert.Equal(0f, _scene.SatisfactionBar.fillAmount);

        // During a cut the marker stays at the last point the body reached while it walks on hidden.
        PlayUntil(_scene, () => _scene.BlackScreen.activeSelf);
        Vector2 _vanished = _scene.Marker.position;
        Run(_scene, "wait 0.2");
        Assert.Equal(_vanished, (Vector2)_scene.Marker.position);
        Assert.NotEqual(_vanished, (Vector2)_scene.Body.position);

        PlayUntil(_scene, () => _scene.SceneText.text == "Scene 2");
        Assert.Equal(1, GameController.instance.PlayerData.CurrentLevel);
        Assert.Contains("audio: sound sceneSuccess", _console.ToString());
        string _saved = PlayerPrefs.GetString("PlayerData");
        Assert.DoesNotContain("CurrentLevel", _saved);
        Assert.Equal("{\"CurrentLevel\":1}", GameController.instance.AESEncryption(_saved, false));
    }

    [Fact]
    public void CompletingTheLastLevelDeletesTheSaveAndTheLastSceneLeadsThroughTheCreditsToTheMenu()
    {
        Scene _scene = Scene.Build(NewFolder());
        GameController.instance.PlayerData.CurrentLevel = GameController.instance.Levels.Count - 1;
        GameController.instance.PlayerDataManipulation(PlayerDataState.Save);
        WinMenu(_scene);
        StringWriter _console = CaptureConsole();

        // Let go once won, so the baby is not carried into the last scene.
        PlayUntil(_scene, () => _scene.SatisfactionBar.fillAmount == 1f);
        Run(_scene, "up");
        PlayUntil(_scene, () => _scene.SceneText.text == "Last Scene");
        Assert.False(PlayerPrefs.HasKey("PlayerData"));
        Assert.Equal(0, GameController.instance.PlayerData.CurrentLevel);
        Assert.Contains(" vhs=\"", _scene.Status());
        Assert.EndsWith("audio: music pitch 0.5", _console.ToString().Trim());
        Assert.Equal(new Vector2(0f, 2f), (Vector2)_scene.DragBaby.position);

        Run(_scene, "mouse 960 756\ndown\nmouse 960 324");
        PlayUntil(_scene, () => _scene.Credits.activeSelf);
        PlayUntil(_scene, () => !_scene.Credits.activeSelf);
        Assert.Equal("Drag the baby to its real body.", _scene.SceneText.text);
        Assert.Equal(0f, _scene.SatisfactionBar.fillAmount);
    }

    [Fact]
    public void ProgressSavedByOneRunIsReadBackByTheNext()
    {
        string _folder = NewFolder();
        Scene.Build(_folder);
        GameController.instance.PlayerData.CurrentLevel = 1;
        GameController.instance.PlayerDataManipulation(PlayerDataState.Save);

        Scene _scene = Scene.Build(_folder);
        Assert.Equal("Drag the baby to its real body.", _scene.SceneText.text);
        WinMenu(_scene);
        Assert.Equal("Scene 2", _scene.SceneText.text);
    }

    [Fact]
    public void F9WritesNumberedScreenshotsInTheCurrentFolderAndEscapeQuits()
    {
        // The saves go to the scene's folder, the screenshots to the folder the game runs from.
        Scene _scene = Scene.Build(NewFolder());
        string _folder = NewFolder();
        Directory.SetCurrentDirectory(_folder);

        Run(_scene, "key F9\nkey F9\nkey Escape\nkey F9");
        Assert.True(File.Exists(Path.Combine(_folder, "Screenshot100.png")));
        Assert.True(File.Exists(Path.Combine(_folder, "Screenshot101.png")));
        Assert.False(File.Exists(Path.Combine(_folder, "Screenshot102.png")));
    }

    [Fact]
    public void ObjectPoolerHandsOutTakesBackAndMakesCopiesWhenEmpty()
    {
        Scene.Build(NewFolder());
        Func<GameObject> _create = () => ObjectPooler.instance.instance_create(PooledObjectsEnum.FeathersPar, new Vector3(1f, 2f, 0f), Quaternion.identity);

        GameObject _first = _create();
        Assert.True(_first.activeSelf);
        Assert.Equal(new Vector2(1f, 2f), (Vector2)_first.transform.position);
        _first.GetComponent<PooledObject>().instance_destroy();
        Assert.False(_first.activeSelf);
        Assert.Same(_first, _create());

        // The start's pool holds three: the fourth handed out is a new copy.
        Assert.Equal(4, new HashSet<GameObject> { _first, _create(), _create(), _create() }.Count);
    }

    [Fact]
    public void GenericSingletonKeepsTheFirstPersistentObjectAndTheNewestOfOtherKinds()
    {
        string _folder = NewFolder();
        Scene _scene = Scene.Build(_folder);
        Directory.SetCurrentDirectory(_folder);
        GameController _first = GameController.instance;
        AudioController _newestAudio = new GameObject("AudioController").AddComponent<AudioController>();
        new GameObject("GameController").AddComponent<GameController>();

        // The duplicate is destroyed in Awake, so only the first takes the screenshot.
        Run(_scene, "key F9");
        Assert.Same(_first, GameController.instance);
        Assert.Same(_newestAudio, AudioController.instance);
        Assert.False(File.Exists(Path.Combine(_folder, "Screenshot101.png")));

        GameObject.Destroy(_first.gameObject);
        Assert.Null(GameController.instance);
    }
}
