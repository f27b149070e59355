/*
 * Checks the rules that the job tests lean on, each fact on a freshly started scene: save defaults
 * and clearing, loop scaling of stats, level-up cost and loop wrap, wave and brick choice, the
 * invincibility window, the weapon's attack phases, input modes from connected pads, sprite errors
 * and fade interruption. Some facts switch off waves and the generator, or raise the wave speed,
 * so that only the rule under test acts.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests
{
    [Fact]
    public void SaveManagerRules()
    {
        Play.Start("Level=0 TutoDone=1");
        SaveManager save = SaveManager.Instance;
        // With the tutorial done, a saved level 0 reads as 1 in loop 0 but as 0 once Loop is 1.
        Assert.Equal(1, save.GetLevel());
        PlayerPrefs.SetInt("Loop", 1);
        Assert.Equal(0, save.GetLevel());
        Assert.Equal(5, save.GetLife());
        Assert.True(save.HasGame());
        save.SetHiScore(30);
        save.SetScore(20);
        // ClearGame drops the game's level and score but keeps the hi score.
        save.ClearGame();
        Assert.False(save.HasGame());
        Assert.Equal(0, save.GetLevel());
        Assert.Equal(0, save.GetScore());
        Assert.Equal(30, save.GetHiScore());
    }

    [Fact]
    public void StatsScaleWithEachLoopFromTheirBaseValues()
    {
        Play.Start();
        StatsManager stats = StatsManager.Instance;
        // Set to 1 beforehand yet 2 after two loops, which shows the stats are recomputed from
        // their base values rather than scaled from the current ones.
        stats.m_ResourceToLevelUp = 1;
        stats.GoToNextLoop();
        stats.GoToNextLoop();
        Assert.Equal(3f, stats.m_SpeedFactor);
        Assert.Equal(15f, stats.m_MainSpeed);
        Assert.Equal(60f, stats.m_ElasticityForce);
        Assert.Equal(2.8f, stats.m_GravityFactor, 4);
        Assert.Equal(2, stats.m_ResourceToLevelUp);
    }

    [Fact]
    public void LevelUpCostsSeedsAndWrapsIntoANewLoop()
    {
        Play.Start("Resource=4 Level=3 Life=3 TutoDone=1");
        // Waves, the generator and the current wave are removed so that nothing else changes
        // seeds, life or score.
        WaveManager.Instance.gameObject.SetActive(false);
        Generator.Instance.gameObject.SetActive(false);
        Object.Destroy(Object.FindObjectOfType<Wave>().gameObject);
        // Four seeds are one short of a level up.
        Assert.False(GameManager.Instance.TryToLevelUp());
        Assert.Equal(3, SaveManager.Instance.GetLevel());
        GameManager.Instance.AddResource(1);
        Play.Frames(60);
        // Levelling up from level 3 wraps to level 0 of loop 1, raises difficulty to 1 and grants
        // one life, from 3 to 4.
        Assert.True(GameManager.Instance.TryToLevelUp());
        Assert.Equal(0, SaveManager.Instance.GetLevel());
        Assert.Equal(1, SaveManager.Instance.GetLoop());
        Assert.Equal(1, StatsManager.Instance.m_Difficulty);
        Assert.Equal(4, PlayerPrefs.GetInt("Life"));
        Play.Frames(4 * 60);
        Assert.Equal(50 + 200, PlayerPrefs.GetInt("Score"));
    }

    [Fact]
    public void WavesFollowLoopLevelAndTutorialAndPickBricksByWeight()
    {
        Play.Start("Loop=1 Level=0 TutoDone=1");
        // A wave speed of 60 yields many waves in ten seconds, and each wave is checked once, when
        // the HashSet first sees it.
        StatsManager.Instance.m_WaveSpeed = 60f;
        HashSet<Wave> seen = new HashSet<Wave>();
        int seeds = 0;
        for (int i = 0; i < 10 * 60; i++)
        {
            Play.Frames(1);
            foreach (Wave wave in Object.FindObjectsOfType<Wave>())
            {
                if (!seen.Add(wave))
                    continue;
                List<string> bricks = Play.Bricks(wave);
                Assert.All(bricks, brick => Assert.Contains(brick.Split('@')[1], new[] { "1,-2", "1,-5", "1,-8", "4,-5" }));
                seeds += bricks.Contains("SeedBrick@4,-5") ? 1 : 0;
            }
        }
        // Expects 30 to 45 waves, with the seed brick at 4,-5 in at least two thirds of them but
        // not all; with 36 waves that allows 24 to 35.
        Assert.InRange(seen.Count, 30, 45);
        Assert.InRange(seeds, seen.Count * 2 / 3, seen.Count - 1);
    }

    [Fact]
    public void HitsWithinTheInvincibilityWindowAreIgnored()
    {
        Play.Start("Level=1");
        Play.Spawn("Hazard", Play.MainPosition(0.6f));
        // The first hit takes a life and starts the hit particles; ten frames later the sprite is
        // partly transparent.
        Play.Frames(1);
        Player_Main main = Player_Main.Instance;
        Assert.Equal("4", Program.Text("Life"));
        Assert.True(main.m_HitParticles.isPlaying);
        Play.Frames(10);
        Assert.True(main.m_PlayerSprite.m_Renderers[1].color.a < 1f);
        // The hazard still touches the main, but 55 frames after the hit it has cost nothing more,
        // and by 65 frames it has cost a second life.
        Play.Frames(45);
        Assert.Equal("4", Program.Text("Life"));
        Play.Frames(10);
        Assert.Equal("3", Program.Text("Life"));
    }

    [Fact]
    public void AWeaponBlockStopsTheAttackAndRecoveryPullsTheTwin()
    {
        Play.Start();
        Play.Frames(60, KeyCode.D);
        Transform weapon = Player_Weapon.Instance.transform;
        Play.Spawn("WeaponBlock", weapon.position + new Vector3(-1.5f, 0f, 0f));
        float mainX = Play.MainPosition().x;
        // Within three frames of the block appearing, the attack is RECOVERING.
        Play.Frames(3);
        Assert.Equal(Player_Weapon.AttackPhase.RECOVERING, Player_Weapon.Instance.m_AttackPhase);
        Play.Frames(20);
        // Recovery moves the weapon back past the main's earlier x and drags the main left by more
        // than 0.5; 20 frames later the phase is WAITING.
        Assert.True(weapon.position.x > mainX);
        Assert.True(Play.MainPosition().x < mainX - 0.5f);
        Play.Frames(20);
        Assert.Equal(Player_Weapon.AttackPhase.WAITING, Player_Weapon.Instance.m_AttackPhase);
    }

    [Fact]
    public void InputModeFollowsThePadsThatComeAndGo()
    {
        Play.Start();
        InputManager input = Object.FindObjectOfType<InputManager>();
        Input.SetJoystick(1, "Pad");
        Input.SetJoystick(2, "Pad");
        Play.Frames(1);
        // With two pads the weapon uses pad 2; with pad 1 gone the main takes pad 2; with no pads
        // left the keyboard controls.
        Assert.Equal(InputManager.InputMode.TWO_GAMEPADS, input.m_InputMode);
        Assert.Equal(2, Player_Weapon.Instance.GetComponent<XboxController>().m_Controller);
        Input.SetJoystick(1, "");
        Play.Frames(1);
        Assert.Equal(InputManager.InputMode.ONE_GAMEPAD, input.m_InputMode);
        Assert.Equal(2, Player_Main.Instance.GetComponent<XboxController>().m_Controller);
        Input.SetJoystick(2, "");
        Play.Frames(1);
        Assert.Equal(InputManager.InputMode.KEYBOARD, input.m_InputMode);
        Assert.NotNull(Player_Main.Instance.GetComponent<KeyboardController>());
    }

    [Fact]
    public void ALevelWithNoSpriteIsLoggedAndHidesThemAll()
    {
        Play.Start();
        Player_Sprite sprite = Player_Main.Instance.m_PlayerSprite;
        // Level 4 has no sprite, so the error is printed and every level renderer is hidden.
        string output = Play.Output(() => sprite.ChangeSprite(4));
        Assert.Contains("error: No sprite defined for level 4", output);
        Assert.All(sprite.m_Renderers, level => Assert.False(level.gameObject.activeSelf));
    }

    [Fact]
    public void ALevelUpDuringAFadeStopsTheFadeBefore()
    {
        Play.Start("Level=1 TutoDone=1");
        // The first level up starts the level-1 parallax fade; a second one during the fade must
        // freeze its alpha over the next 5 frames.
        GameManager.Instance.LevelUp();
        Play.Frames(10);
        SpriteRenderer fading = ParallaxManager.Instance.m_ParallaxLevels[1].GetComponentInChildren<SpriteRenderer>();
        GameManager.Instance.LevelUp();
        float alpha = fading.color.a;
        Play.Frames(5);
        Assert.Equal(alpha, fading.color.a);
    }
}
