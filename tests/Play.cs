using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scene "Game" as a player would: prefs, keys, pads and frames through the engine stand-in.
/// </summary>
static class Play
{
    // Loads the scene on fresh prefs given as "Key=Value ...", or on the saved ones for null, and plays its first
    // frame with no input held.
    public static void Start(string _Prefs = "")
    {
        if (_Prefs != null)
            PlayerPrefs.Open(null);
        foreach (string pref in (_Prefs ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries))
            PlayerPrefs.SetInt(pref.Split('=')[0], int.Parse(pref.Split('=')[1]));
        Time.timeScale = 1f;
        UnityEngine.Random.InitState(1);
        Input.SetKeys(new KeyCode[0]);
        for (int pad = 1; pad <= 4; pad++)
            Input.SetJoystick(pad, "");
        foreach (string axis in new[] { "L_XAxis_1", "L_YAxis_1", "R_XAxis_1", "R_YAxis_1", "TriggersL_1" })
            Input.SetAxis(axis, 0f);
        int main = LayerMask.NameToLayer("MainPlayer");
        Physics2D.IgnoreLayerCollision(main, LayerMask.NameToLayer("DoDamage"), false);
        Physics2D.IgnoreLayerCollision(main, LayerMask.NameToLayer("Wall"), false);
        GameScene.Register();
        SceneManager.LoadScene("Game");
        Frames(1);
    }

    public static void Frames(int _Count, params KeyCode[] _Keys)
    {
        Input.SetKeys(_Keys);
        for (int i = 0; i < _Count; i++)
            PlayerLoop.RunFrame();
    }

    // Runs frames until _Done holds, at most _Max; tells whether it came to hold.
    public static bool Until(Func<bool> _Done, int _Max = 600)
    {
        Input.SetKeys(new KeyCode[0]);
        for (int i = 0; i < _Max && !_Done(); i++)
            PlayerLoop.RunFrame();
        return _Done();
    }

    // What the game printed (audio, logs) while _Play ran.
    public static string Output(Action _Play)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            _Play();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    // A clone of one of the scene's prefab assets (seed, enemies, rock, wave bricks), placed at _Position.
    public static GameObject Spawn(string _Name, Vector3 _Position)
    {
        List<GameObject> prefabs = new List<GameObject>();
        foreach (ResourceData resource in Resources.LoadAll<ResourceData>("ScriptableObjects/Resource"))
            prefabs.Add(resource.m_Prefab);
        foreach (ObstacleData obstacle in Resources.LoadAll<ObstacleData>("ScriptableObjects/Obstacle"))
            prefabs.Add(obstacle.m_Prefab);
        foreach (WaveData wave in Resources.LoadAll<WaveData>("Waves"))
        {
            foreach (WaveSlot slot in wave.m_Slots)
                slot.m_Bricks.ForEach(brick => prefabs.Add(brick.m_Brick));
        }
        GameObject spawned = UnityEngine.Object.Instantiate(prefabs.Find(prefab => prefab != null && prefab.name == _Name));
        spawned.transform.position = _Position;
        return spawned;
    }

    public static Vector3 MainPosition(float _DX = 0f)
    {
        return Player_Main.Instance.transform.position + new Vector3(_DX, 0f, 0f);
    }

    // Names of the bricks of a wave with their slot, as "Name@x,y" in local units.
    public static List<string> Bricks(Wave _Wave)
    {
        List<string> bricks = new List<string>();
        foreach (Transform brick in _Wave.transform)
            bricks.Add(brick.name + "@" + brick.localPosition.x + "," + brick.localPosition.y);
        return bricks;
    }
}
