/*
 * Runs the game with no window. It reads the options, opens the prefs file, then registers and
 * loads "Game", and reads commands from standard input until input ends. A line that starts with a
 * number sets the held keys from the rest of the line, runs that many frames and prints a status
 * line. The "axis", "pad", "click" and "list" commands set an axis, connect a pad, press a screen
 * button during one frame, or print the root objects. Status finds the HUD texts by the names
 * GameScene gives them.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: plays Unity's part for the scene "Game" (loads it, runs frames, feeds input) from commands read on
/// standard input, one a line. Options: --seed N, --prefs FILE (default playerprefs.txt).
/// </summary>
public static class Program
{
    public static void Main(string[] _Args)
    {
        string prefs = "playerprefs.txt";
        // Options are read in pairs. Unknown options are skipped, and a last option with no value
        // is ignored.
        for (int i = 0; i + 1 < _Args.Length; i += 2)
        {
            if (_Args[i] == "--seed")
                UnityEngine.Random.InitState(int.Parse(_Args[i + 1]));
            else if (_Args[i] == "--prefs")
                prefs = _Args[i + 1];
        }
        // Opened before the scene loads, so anything that reads PlayerPrefs while loading sees the
        // file's values.
        PlayerPrefs.Open(prefs);
        GameScene.Register();
        SceneManager.LoadScene("Game");

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            // For example, "10 Space D" holds Space and D for ten frames, and "0" only changes the
            // keys and prints the status. The keys stay held until the next numeric line.
            if (int.TryParse(words[0], out int frames))
            {
                Input.SetKeys(words.Skip(1).Select(Enum.Parse<KeyCode>));
                for (int i = 0; i < frames; i++)
                    PlayerLoop.RunFrame();
                Console.WriteLine(Status());
            }
            else if (words[0] == "axis" && words.Length == 3)
                Input.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
            else if (words[0] == "pad" && words.Length >= 2)
                Input.SetJoystick(int.Parse(words[1]), string.Join(" ", words.Skip(2)));
            else if (words[0] == "click" && words.Length == 2)
                PlayerLoop.RunFrame(() => Click(words[1]));
            else if (words[0] == "list")
                List();
            else
                Console.WriteLine("unknown command: " + line);
        }
    }

    // A button of the failure screen can be pressed only while the screen shows.
    static void Click(string _Button)
    {
        FailedView view = FailedView.Instance;
        bool shown = view != null && view.gameObject.activeInHierarchy;
        if (_Button == "SkipTuto" && GameObject.Find("SkipTutoButton") != null)
            WaveManager.Instance.SkipTuto();
        else if (_Button == "Restart" && shown)
            view.OnRestartButton();
        else if (_Button == "Continue" && shown && view.m_ContinueButton.activeInHierarchy)
        {
            // Continue is followed by a scene reload.
            view.OnContinueButton();
            view.ReloadScene();
        }
        else if (_Button == "Reload" && shown)
            view.ReloadScene();
        else if (_Button == "Quit" && shown)
            view.OnQuitButton();
        else
            Console.WriteLine("no button " + _Button + " on screen");
    }

    static void List()
    {
        foreach (Transform transform in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            // Only root objects are listed, each with its position and component types.
            if (transform.parent == null)
            {
                Console.WriteLine(transform.name + " " + Position(transform) + " "
                    + string.Join(",", transform.gameObject.GetComponents<Component>().Select(component => component.GetType().Name)));
            }
        }
    }

    static string Position(Component _Component)
    {
        // A missing object, such as a player that is not in the scene, prints "-".
        if (_Component == null)
            return "-";
        Vector3 position = _Component.transform.position;
        return position.x.ToString("0.00", CultureInfo.InvariantCulture) + "," + position.y.ToString("0.00", CultureInfo.InvariantCulture);
    }

    public static string Text(string _Name)
    {
        GameObject text = GameObject.Find(_Name);
        // A text object that is not found prints "-".
        return text == null ? "-" : text.GetComponent<Text>().text;
    }

    public static string Status()
    {
        Player_Weapon weapon = Player_Weapon.Instance;
        return "frame " + Time.frameCount + " phase " + GameManager.Instance.currentPhase + " score " + Text("Score")
            + " hiscore " + Text("HiScore") + " life " + Text("Life") + " seeds " + Text("Seeds") + " loop " + Text("LoopCount")
            + " level " + SaveManager.Instance.GetLevel() + " main " + Position(Player_Main.Instance) + " weapon " + Position(weapon)
            + " attack " + (weapon == null ? "-" : weapon.m_AttackPhase.ToString());
    }
}
