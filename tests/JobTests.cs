/*
 * Plays the example scene end to end through the Play helpers, one xUnit fact per player-facing
 * behaviour: moving, stretching and swapping the twins, attacking, collecting seeds, levelling up
 * and bursting, losing, pausing, tutorial and generator waves, saved games, pads, credits, audio
 * and score. Most facts begin with Play.Start, which reloads the scene on the prefs it names, then
 * run frames with keys held or released and read state from singletons, PlayerPrefs and HUD text.
 * The facts share static scene state, so they rely on Play.Start resetting prefs, input, time
 * scale and the random seed, and on parallel test runs being disabled.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// One test a job of the game, played through the example's scene.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Read afresh on every access, so these follow the players of whichever scene Play.Start
    /// loaded last.
    /// </summary>
    static Transform Main { get { return Player_Main.Instance.transform; } }
    static Transform Weapon { get { return Player_Weapon.Instance.transform; } }

    /// <summary>
    /// Spawns a hazard 0.6 units right of the main, then runs up to 600 frames (Until's default)
    /// waiting for the failure phase; the assertion fails if one hit is not enough to reach it in
    /// that time.
    /// </summary>
    static void Fail()
    {
        Play.Spawn("Hazard", Play.MainPosition(0.6f));
        Assert.True(Play.Until(() => GameManager.Instance.currentPhase == GamePhase.FAILURE));
    }

    [Fact]
    public void SceneStartsPlayingWithWavesAndHud()
    {
        // No Life pref is given, so the HUD's 5 is the starting life, while the hi score and loop
        // count come straight from the prefs.
        Play.Start("HiScore=70 Loop=2");
        Assert.Equal(GamePhase.GAME, GameManager.Instance.currentPhase);
        Assert.NotNull(GameObject.Find("Wave"));
        Assert.Equal("0", Program.Text("Score"));
        Assert.Equal("70", Program.Text("HiScore"));
        Assert.Equal("5", Program.Text("Life"));
        Assert.Equal("2", Program.Text("LoopCount"));
    }

    [Fact]
    public void ArrowsMoveAndTurnTheMainInsideTheCamera()
    {
        Play.Start();
        // Thirty frames of Up move the main above y 1 and turn it to face about 180 degrees.
        Play.Frames(30, KeyCode.UpArrow);
        Assert.True(Main.position.y > 1f);
        Assert.InRange(Main.eulerAngles.z, 175f, 185f);
        // Ninety more frames of Up would carry it further, so ending exactly at the camera's maxY
        // (to 3 decimals) shows it is held inside the view.
        Play.Frames(90, KeyCode.UpArrow);
        Assert.Equal(MainCamera.Instance.maxY, Main.position.y, 3);
        inkSplatter ink = Player_Main.Instance.m_PlayerSprite.m_InkSplatter;
        // The ink's particle start rotation is the negated sum of the tail end's and the main's z
        // angles, in radians; for example 10° and 180° give −190·π/180 ≈ −3.32.
        float inkRotation = -Mathf.Deg2Rad * (ink.tailEnd.rotation.eulerAngles.z + Main.eulerAngles.z);
        Assert.Equal(inkRotation, ink.GetComponent<ParticleSystem>().main.startRotation.constant, 2);
    }

    [Fact]
    public void ZqsdStretchTheWeaponOnItsTetherWhichPullsItBack()
    {
        Play.Start();
        // Holding Z for a second pushes the weapon away; the distance must be at least 1 past the
        // minimum and at most the maximum plus a 0.01 tolerance.
        Play.Frames(60, KeyCode.Z);
        float stretched = Vector3.Distance(Weapon.position, Main.position);
        Assert.InRange(stretched, StatsManager.Instance.m_MinCenterDistance + 1f, StatsManager.Instance.m_MaxCenterDistance + 0.01f);
        Assert.True(Player_Weapon.Instance.m_CenterLine.enabled);
        // Frames replaces the held keys with its own list, so Z is released here and twenty frames
        // of tether pull must shorten the distance by more than 1.
        Play.Frames(20);
        Assert.True(Vector3.Distance(Weapon.position, Main.position) < stretched - 1f);
    }

    [Fact]
    public void ReleasedAttackKillsTheEnemyOnItsPath()
    {
        Play.Start();
        // Holding D for 60 frames charges the attack to READY; the Frames(2) that follows holds no
        // key, and that release turns the attack into ATTACKING.
        Play.Frames(60, KeyCode.D);
        Assert.Equal(Player_Weapon.AttackPhase.READY, Player_Weapon.Instance.m_AttackPhase);
        GameObject enemy = Play.Spawn("Chaser", Play.MainPosition(2f));
        Play.Frames(2);
        Assert.Equal(Player_Weapon.AttackPhase.ATTACKING, Player_Weapon.Instance.m_AttackPhase);
        // Checked with == rather than Assert.Null because Unity's overloaded equality reports a
        // destroyed object as null while the C# reference itself is not null.
        Assert.True(Play.Until(() => enemy == null, 30));
        GameObject effect = GameObject.Find("DeathEffect");
        Assert.True(effect.GetComponent<ParticleSystem>().isPlaying);
        Play.Frames(30);
        // Read 30 frames after the kill because the HUD counts up to a new score rather than
        // jumping to it.
        Assert.Equal("10", Program.Text("Score"));
        // Five seconds at 60 frames each; by then the death effect has been destroyed.
        Play.Frames(5 * 60);
        Assert.True(effect == null);
    }

    [Fact]
    public void SpaceOnBothSwapsTheTwins()
    {
        Play.Start();
        Vector3 main = Main.position, weapon = Weapon.position;
        // A single frame of Space exchanges the twins' x positions, checked to 2 decimals against
        // the positions read before it.
        Play.Frames(1, KeyCode.Space);
        Assert.Equal(weapon.x, Main.position.x, 2);
        Assert.Equal(main.x, Weapon.position.x, 2);
    }

    [Fact]
    public void TouchingASeedCountsItAndMovesTheTutorialOn()
    {
        // Resource=4 so that the one seed brings the count to 5; the seed is destroyed in the same
        // frame it is touched, and the TutoStep pref reads 1 afterwards.
        Play.Start("Resource=4");
        GameObject seed = Play.Spawn("Seed", Play.MainPosition());
        Play.Frames(1);
        Assert.True(seed == null);
        Assert.Equal("5", Program.Text("Seeds"));
        Assert.True(Player_Main.Instance.m_SeedReady.isPlaying);
        Assert.Equal(1, PlayerPrefs.GetInt("TutoStep"));
    }

    [Fact]
    public void TabOnBothLevelsUpAndBurstsFromTheSecondTime()
    {
        Play.Start("Resource=10");
        // The first Tab levels up at a cost of 5 seeds (10 down to 5) without a burst; the 60
        // frames that follow release Tab, so the later press counts as a new one.
        Play.Frames(1, KeyCode.Tab);
        Play.Frames(60);
        Assert.Equal(1, SaveManager.Instance.GetLevel());
        Assert.Equal("5", Program.Text("Seeds"));
        Assert.Equal(5, PlayerPrefs.GetInt("Resource"));
        Assert.False(GameManager.Instance.isBursting);
        // The level-1 sprite and parallax layer are shown, and the level-0 ones are hidden.
        List<SpriteRenderer> sprites = Player_Main.Instance.m_PlayerSprite.m_Renderers;
        Assert.True(sprites[1].gameObject.activeSelf && !sprites[0].gameObject.activeSelf);
        Assert.True(ParallaxManager.Instance.m_ParallaxLevels[1].gameObject.activeSelf);
        Assert.False(ParallaxManager.Instance.m_ParallaxLevels[0].gameObject.activeSelf);
        // The second level up, to level 2, is the one that starts a burst.
        Play.Frames(1, KeyCode.Tab);
        Assert.Equal(2, SaveManager.Instance.GetLevel());
        Assert.True(GameManager.Instance.isBursting);
    }

    [Fact]
    public void BurstProtectsTheMainSpeedsWavesAndLetsTheWeaponHurt()
    {
        Play.Start("Resource=10");
        // Tab, one released frame, then Tab again gives the second level up and with it the burst.
        Play.Frames(1, KeyCode.Tab);
        Play.Frames(1);
        Play.Frames(1, KeyCode.Tab);
        Player_Main main = Player_Main.Instance;
        Assert.True(main.m_InvincibilityParticles.isPlaying);
        Assert.Equal(main.m_BurstColor, main.m_PlayerSprite.m_Renderers[0].color);
        // A hazard on the main and a chaser on the weapon test both sides of the burst at once: no
        // life lost, and the enemy killed.
        Play.Spawn("Hazard", Play.MainPosition());
        GameObject enemy = Play.Spawn("Chaser", Weapon.position);
        Transform wave = Object.FindObjectOfType<Wave>().transform;
        float x = wave.position.x;
        Play.Frames(2);
        Assert.Equal("5", Program.Text("Life"));
        Assert.True(enemy == null);
        // The wave moves left two frames' worth of m_WaveSpeed times m_BurstWaveSpeedMult per
        // second at 60 frames a second; for example, speed 3 and multiplier 2 give −2·3·2/60 =
        // −0.2.
        Assert.Equal(-2f * StatsManager.Instance.m_WaveSpeed * StatsManager.Instance.m_BurstWaveSpeedMult / 60f, wave.position.x - x, 3);
        // After three more seconds the burst is over, the invincibility particles have stopped and
        // the sprite colour is back to white.
        Play.Frames(3 * 60);
        Assert.False(GameManager.Instance.isBursting);
        Assert.False(main.m_InvincibilityParticles.isPlaying);
        Assert.Equal(Color.white, main.m_PlayerSprite.m_Renderers[0].color);
    }

    [Fact]
    public void LastLifeLostEndsTheGameOnTheFailureScreen()
    {
        // With one life left the hazard hit ends the game at once in the prefs: Level is deleted,
        // HiScore stays 90 as no higher score was made, and GameOver is set to 1, while the phase
        // is still GAME in that frame.
        Play.Start("Life=1 Level=2 HiScore=90");
        Play.Spawn("Hazard", Play.MainPosition(0.6f));
        Play.Frames(1);
        Assert.False(PlayerPrefs.HasKey("Level"));
        Assert.Equal(90, PlayerPrefs.GetInt("HiScore"));
        Assert.Equal(1, PlayerPrefs.GetInt("GameOver"));
        Assert.Equal(GamePhase.GAME, GameManager.Instance.currentPhase);
        // The switch to FAILURE comes within two seconds; after it the wave is gone, Continue is
        // offered and both twins are destroyed within half a second.
        Assert.True(Play.Until(() => GameManager.Instance.currentPhase == GamePhase.FAILURE, 2 * 60));
        Assert.Null(GameObject.Find("Wave"));
        Assert.True(FailedView.Instance.m_ContinueButton.activeSelf);
        Assert.True(Play.Until(() => Player_Main.Instance == null && Player_Weapon.Instance == null, 30));
    }

    [Fact]
    public void FailureScreenContinueRestartAndReload()
    {
        Play.Start("Life=1");
        Fail();
        // Prefs are written after the failure to see what each button keeps: Continue returns to
        // play with the failure view hidden, and the reload after it shows loop 1 but level 0.
        PlayerPrefs.SetInt("Loop", 1);
        PlayerPrefs.SetInt("Level", 2);
        PlayerPrefs.SetInt("Life", 1);
        PlayerLoop.RunFrame(() => FailedView.Instance.OnContinueButton());
        Assert.Equal(GamePhase.GAME, GameManager.Instance.currentPhase);
        Assert.False(FailedView.Instance.gameObject.activeSelf);
        PlayerLoop.RunFrame(() => FailedView.Instance.ReloadScene());
        Play.Frames(1);
        Assert.Equal("1", Program.Text("LoopCount"));
        Assert.Equal(0, SaveManager.Instance.GetLevel());

        Fail();
        PlayerPrefs.SetInt("Loop", 1);
        // Restart ignores the saved loop 1 and starts at loop 0; holding D afterwards must show
        // the tether line again.
        PlayerLoop.RunFrame(() => FailedView.Instance.OnRestartButton());
        Play.Frames(1);
        Assert.Equal("0", Program.Text("LoopCount"));
        Play.Frames(40, KeyCode.D);
        Assert.True(Player_Weapon.Instance.m_CenterLine.enabled && Player_Weapon.Instance.m_CenterLine.gameObject.activeSelf);

        // Life is set back to 1 so that Fail's single hit ends this game too; a plain reload then
        // keeps the saved loop 3 and resumes in GAME.
        PlayerPrefs.SetInt("Life", 1);
        Fail();
        PlayerPrefs.SetInt("Loop", 3);
        PlayerLoop.RunFrame(() => FailedView.Instance.ReloadScene());
        Play.Frames(1);
        Assert.Equal(GamePhase.GAME, GameManager.Instance.currentPhase);
        Assert.Equal("3", Program.Text("LoopCount"));
    }

    [Fact]
    public void QuitButtonEndsTheProgram()
    {
        // A temporary prefs file with one life is handed to a separate run of the example through
        // dotnet with a fixed seed, with its stdin scripted.
        string prefs = Path.GetTempFileName();
        File.WriteAllText(prefs, "Life=1\n");
        ProcessStartInfo start = new ProcessStartInfo("dotnet", typeof(GameScene).Assembly.Location + " --seed 1 --prefs " + prefs)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        };
        using (Process example = Process.Start(start))
        {
            example.StandardInput.Write("900\nclick Quit\n1\n");
            // Closing stdin marks the end of the script; ReadToEnd then returns once the program
            // closes its output.
            example.StandardInput.Close();
            string[] output = example.StandardOutput.ReadToEnd().Split('\n');
            example.WaitForExit();
            // Exactly one output line may start with "frame", and it must report the failure
            // phase; the run must also end with a nonzero exit code.
            Assert.Contains("phase FAILURE", Assert.Single(output, line => line.StartsWith("frame")));
            Assert.NotEqual(0, example.ExitCode);
        }
        File.Delete(prefs);
    }

    [Fact]
    public void PadStartPausesAndResumes()
    {
        Play.Start();
        // Joystick button 7 pauses; the Resource pref exists right after, and no wave is added or
        // removed over six paused seconds.
        Play.Frames(1, KeyCode.Joystick1Button7);
        Assert.Equal(GamePhase.PAUSE, GameManager.Instance.currentPhase);
        Assert.True(PlayerPrefs.HasKey("Resource"));
        int waves = Object.FindObjectsOfType<Wave>().Length;
        Play.Frames(6 * 60);
        Assert.Equal(waves, Object.FindObjectsOfType<Wave>().Length);
        Play.Frames(1, KeyCode.Joystick1Button7);
        Assert.Equal(GamePhase.GAME, GameManager.Instance.currentPhase);
    }

    [Fact]
    public void WavesRunTheTutorialInOrderScrollAndLeave()
    {
        Play.Start();
        Wave first = Object.FindObjectOfType<Wave>();
        // Bricks lists each child of the wave in child order as Name@x,y in local units.
        Assert.Equal(new[] { "Hazard@1,-2", "SeedBrick@1,-5", "Hazard@1,-8" }, Play.Bricks(first));
        Assert.True(Play.Until(() => Object.FindObjectsOfType<Wave>().Length == 2));
        Assert.Equal(new[] { "SeedBrick@1,-4", "SeedBrick@1,-5", "SeedBrick@1,-6" }, Play.Bricks(Object.FindObjectsOfType<Wave>()[1]));
        Assert.True(Play.Until(() => Object.FindObjectsOfType<Wave>().Length == 3));
        Assert.Equal(new[] { "SeedBrick@1,-5", "Hazard@3,-1", "Hazard@3,-9" }, Play.Bricks(Object.FindObjectsOfType<Wave>()[2]));
        Assert.True(first.transform.position.x < MainCamera.Instance.maxX - 10f);
        // The first wave is moved far left of the camera's minX, and one frame later it has been
        // destroyed.
        first.transform.position = new Vector3(MainCamera.Instance.minX - 249.95f, 0f, 0f);
        Play.Frames(1);
        Assert.True(first == null);

        // Skipping the tutorial clears its waves, marks it done, sets level 1 and removes the skip
        // button at once; the next frame's wave uses only the four regular slots.
        PlayerLoop.RunFrame(() => WaveManager.Instance.SkipTuto());
        Assert.Empty(Object.FindObjectsOfType<Wave>());
        Assert.True(SaveManager.Instance.IsTutoDone());
        Assert.Equal(1, SaveManager.Instance.GetLevel());
        Assert.Null(GameObject.Find("SkipTutoButton"));
        Play.Frames(1);
        Assert.All(Play.Bricks(Object.FindObjectOfType<Wave>()), brick => Assert.Contains(brick.Split('@')[1], new[] { "1,-2", "1,-5", "1,-8", "4,-5" }));
    }

    [Fact]
    public void GeneratorSpawnsWhatFollowsStopsPassesAndIsDrawn()
    {
        Play.Start();
        // Waits up to 12 seconds for the generator to have spawned both a seed and a chaser.
        Assert.True(Play.Until(() => GameObject.Find("Seed") != null && GameObject.Find("Chaser") != null, 12 * 60));
        Transform chaser = GameObject.Find("Chaser").transform;
        float gap = Vector3.Distance(chaser.position, Main.position);
        Play.Frames(30);
        // Within 30 frames the chaser must close in on the main by more than 0.3.
        Assert.True(Vector3.Distance(chaser.position, Main.position) < gap - 0.3f);
        Assert.True(Play.Until(() => GameObject.Find("Rock") != null, 14 * 60));
        Transform rock = GameObject.Find("Rock").transform;
        float x = rock.position.x;
        Play.Frames(30);
        // The rock drifts left by more than 0.5 in 30 frames.
        Assert.True(rock.position.x < x - 0.5f);
        Assert.True(Play.Until(() => GameObject.Find("Drifter") != null, 15 * 60));
        Transform drifter = GameObject.Find("Drifter").transform;
        Vector3 from = drifter.position;
        Play.Frames(1);
        Vector3 step = drifter.position - from;
        // A drifter faces along its last step: the step's Atan2 in degrees, wrapped to 0–360,
        // matches its z angle to 1 decimal, so a step of (−1, 1) gives 135°.
        Assert.Equal(Mathf.Repeat(Mathf.Atan2(step.y, step.x) * Mathf.Rad2Deg, 360f), drifter.eulerAngles.z, 1);
        // After twelve more seconds it has stopped, stays put for 10 frames and rests within the
        // camera's x range.
        Play.Frames(12 * 60);
        Vector3 stop = drifter.position;
        Play.Frames(10);
        Assert.Equal(stop, drifter.position);
        Assert.InRange(stop.x, MainCamera.Instance.minX, MainCamera.Instance.maxX);

        // In a fresh scene with D held, a seed 2 below the main is drawn up to within 1.9 of it,
        // while one 1 below the weapon is pushed more than 1.2 below it.
        Play.Start();
        Play.Frames(40, KeyCode.D);
        Transform drawn = Play.Spawn("Seed", Play.MainPosition() + new Vector3(0f, -2f, 0f)).transform;
        Transform pushed = Play.Spawn("Seed", Weapon.position + new Vector3(0f, -1f, 0f)).transform;
        Play.Frames(10);
        Assert.True(drawn.position.y > Main.position.y - 1.9f);
        Assert.True(pushed.position.y < Weapon.position.y - 1.2f);
    }

    [Fact]
    public void SecondRunResumesTheSavedGame()
    {
        // A first run collects a seed (score 50, seeds 1) and takes a hit (life 4);
        // Play.Start(null) then reloads on those saved prefs instead of fresh ones.
        Play.Start("Level=2 Loop=1 TutoDone=1");
        Play.Spawn("Seed", Play.MainPosition());
        Play.Spawn("Hazard", Play.MainPosition(0.6f));
        Play.Frames(55);
        Play.Start(null);
        Assert.Equal(2, SaveManager.Instance.GetLevel());
        Assert.Equal("1", Program.Text("LoopCount"));
        Assert.Equal("50", Program.Text("Score"));
        Assert.Equal("50", Program.Text("HiScore"));
        Assert.Equal("4", Program.Text("Life"));
        Assert.Equal("1", Program.Text("Seeds"));

        // Fresh prefs with the tutorial done still start with a wave, and TutoStep=2 resumes the
        // tutorial at the wave holding Hazard@3,-1.
        Play.Start("TutoDone=1");
        Assert.NotNull(Object.FindObjectOfType<Wave>());
        Play.Start("TutoStep=2");
        Assert.Contains("Hazard@3,-1", Play.Bricks(Object.FindObjectOfType<Wave>()));
    }

    [Fact]
    public void PadsSwitchControlAndDriveTheTwins()
    {
        Play.Start("Resource=5");
        // Plugging in pad 1 puts the main on an XboxController; the left stick's X drives the main
        // and the right stick's Y drives the weapon.
        Input.SetJoystick(1, "Pad");
        Play.Frames(1);
        Assert.NotNull(Player_Main.Instance.GetComponent<XboxController>());
        Input.SetAxis("L_XAxis_1", 1f);
        Input.SetAxis("R_YAxis_1", 1f);
        Play.Frames(30);
        Assert.True(Main.position.x > -2f);
        Assert.True(Weapon.position.y > 1f);
        Input.SetAxis("L_XAxis_1", 0f);
        Input.SetAxis("R_YAxis_1", 0f);
        Play.Frames(30);
        Vector3 main = Main.position, weapon = Weapon.position;
        // Buttons 8 and 9 together swap the twins like Space, and the left trigger levels up,
        // since the 5 seeds cover the cost.
        Play.Frames(1, KeyCode.Joystick1Button8, KeyCode.Joystick1Button9);
        Assert.Equal(weapon.x, Main.position.x, 1);
        Input.SetAxis("TriggersL_1", 1f);
        Play.Frames(1);
        Assert.Equal(1, SaveManager.Instance.GetLevel());
    }

    [Fact]
    public void CreditsCloseOnButtonOneOrAStick()
    {
        Play.Start();
        // Two frames in the credits are showing, and joystick button 1 closes them.
        Play.Frames(2);
        Assert.NotNull(GameObject.Find("Credits"));
        Play.Frames(1, KeyCode.JoystickButton1);
        Assert.Null(GameObject.Find("Credits"));
        Play.Start();
        // After a fresh start, even a −0.01 tilt of the left stick closes them.
        Input.SetAxis("L_YAxis_1", -0.01f);
        Play.Frames(1);
        Assert.Null(GameObject.Find("Credits"));
    }

    [Fact]
    public void AudioPlaysASnapshotPerPhaseAndLevelAndASoundPerEvent()
    {
        // Play.Output captures the console; the expected text holds one audio line per event in
        // order, and carriage returns are removed so the check holds whatever the line ending.
        string output = Play.Output(() =>
        {
            Play.Start("Resource=4");
            Play.Spawn("Seed", Play.MainPosition());
            Play.Frames(1, KeyCode.Tab);
        });
        Assert.Equal("audio: GameRunning\naudio: Collectible\naudio: LevelUp1\naudio: Ambiance1\n", output.Replace("\r", ""));
    }

    [Fact]
    public void ScoreCountsUpInTheHudAndIsSaved()
    {
        // The seed adds 50: after 10 frames the HUD sits part way between 20 and 70, and after 60
        // more it shows 70, which is saved and, being above 40, also becomes the hi score.
        Play.Start("Score=20 HiScore=40");
        Play.Spawn("Seed", Play.MainPosition());
        Play.Frames(10);
        Assert.InRange(int.Parse(Program.Text("Score")), 21, 69);
        Play.Frames(60);
        Assert.Equal("70", Program.Text("Score"));
        Assert.Equal(70, PlayerPrefs.GetInt("Score"));
        Assert.Equal("70", Program.Text("HiScore"));
    }
}
