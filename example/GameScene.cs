/*
 * Builds the "Game" scene in code. Register hands Build to SceneManager under that name, and Build
 * makes the camera, the managers, the canvas texts, both player objects and the failure and
 * credits screens, filling every field the scripts read. Only the first Build calls LoadAssets,
 * which makes the prefabs and ScriptableObjects and registers them with Resources under the paths
 * the game loads them from. The static s_AssetsLoaded flag keeps later builds from making and
 * registering them again. Small helpers such as Child, Add, Body, Enemy, Slot and Wave shorten the
 * repeated construction.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The scene "Game" and the assets it loads, made in code as the scene file and the project's assets would hold
/// them, every inspector field the scripts read filled. Art is left blank.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Sets the number of player levels. Each player sprite gets one renderer per level, and the
    /// parallax list, the ambiance snapshots and the level-up clips each get one entry per level,
    /// so all of them hold 4 entries.
    /// </summary>
    const int c_LevelCount = 4;

    /// <summary>
    /// Static, so it keeps its value when Build runs again for a new instance of the scene. It is
    /// set to true after the first LoadAssets.
    /// </summary>
    static bool s_AssetsLoaded;

    public static void Register()
    {
        // Must run before SceneManager.LoadScene("Game"), which is the order Program.Main uses.
        // Build is the callback that creates the scene's objects for that name.
        SceneManager.Register("Game", Build);
    }

    static GameObject Child(GameObject _Parent, string _Name, float _X = 0f, float _Y = 0f)
    {
        GameObject child = new GameObject(_Name);
        // With a null parent the object is a root of the scene, which is how Build creates the
        // camera and the managers. The position is local, so _X and _Y are offsets from the
        // parent.
        if (_Parent != null)
            child.transform.SetParent(_Parent.transform);
        child.transform.localPosition = new Vector3(_X, _Y, 0f);
        return child;
    }

    /// <summary>
    /// Gives each component its own child object named _Name under _Parent, rather than adding it
    /// to the parent itself.
    /// </summary>
    static T Add<T>(GameObject _Parent, string _Name) where T : Component, new()
    {
        return Child(_Parent, _Name).AddComponent<T>();
    }

    /// <summary>
    /// Makes a bare asset with only its name set. In these stubs that name is all that
    /// AudioSource.PlayOneShot and AudioMixerSnapshot.TransitionTo print.
    /// </summary>
    static T Named<T>(string _Name) where T : Object, new()
    {
        return new T { name = _Name };
    }

    static ParticleSystem Particles(GameObject _Parent, string _Name, float _Duration, bool _Loop)
    {
        ParticleSystem particles = Add<ParticleSystem>(_Parent, _Name);
        // MainModule is a struct whose setters write through to the system, so assigning through
        // this local copy still changes the particle system.
        ParticleSystem.MainModule main = particles.main;
        main.duration = _Duration;
        main.loop = _Loop;
        return particles;
    }

    static AnimationCurve Linear(float _End = 1f)
    {
        // Goes straight from (0, 0) to (1, _End). For example, Linear(8π) evaluates to 4π at time
        // 0.5.
        return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, _End));
    }

    // An object with a collider on its layer: a circle of _Radius, a trigger on the Resource layer, else a unit box.
    static GameObject Body(string _Name, string _Layer, float _Radius = 0f)
    {
        GameObject body = new GameObject(_Name) { layer = LayerMask.NameToLayer(_Layer) };
        if (_Radius > 0f)
        {
            CircleCollider2D circle = body.AddComponent<CircleCollider2D>();
            circle.radius = _Radius;
            // Only circles on the Resource layer are made triggers; every other body stays solid.
            // This is why Build sets the weapon's trigger by hand.
            circle.isTrigger = _Layer == "Resource";
        }
        else
        {
            body.AddComponent<BoxCollider2D>();
        }
        return body;
    }

    static GameObject Enemy(string _Name)
    {
        // An enemy is a solid 0.4 circle on the DoDamage layer. Its death effect is a child
        // particle system that plays once for 1 second.
        GameObject enemy = Body(_Name, "DoDamage", 0.4f);
        enemy.AddComponent<Enemy>();
        Add<SpriteRenderer>(enemy, "Sprite");
        BehaviourTakeDamage takeDamage = enemy.AddComponent<BehaviourTakeDamage>();
        takeDamage.m_DeathEffect = Particles(enemy, "DeathEffect", 1f, false);
        enemy.AddComponent<BehaviourDoDamage>();
        return enemy;
    }

    static WaveSlot Slot(int _X, int _Y, params (GameObject, int)[] _Bricks)
    {
        // Each brick is stored with its weight. A null brick is allowed and keeps its own weight,
        // as in Slot(0, 2, (hazard, 2), (null, 1)).
        WaveSlot slot = new WaveSlot { m_Position = new Coord { m_X = _X, m_Y = _Y }, m_Bricks = new List<WaveBrick>() };
        foreach ((GameObject brick, int probability) in _Bricks)
            slot.m_Bricks.Add(new WaveBrick { m_Brick = brick, m_Probability = probability });
        return slot;
    }

    static void Wave(int _TutoOrder, int _MinLevel, int _MaxLevel, int _MinLoop, params WaveSlot[] _Slots)
    {
        WaveData wave = ScriptableObject.CreateInstance<WaveData>();
        // Every wave gets an X size of 8.
        wave.m_XSize = 8;
        wave.m_TutoOrder = _TutoOrder;
        wave.m_MinLevel = _MinLevel;
        wave.m_MaxLevel = _MaxLevel;
        wave.m_MinLoop = _MinLoop;
        wave.m_Slots = new List<WaveSlot>(_Slots);
        // All waves share the "Waves" path, so LoadAll there returns the four waves made in
        // LoadAssets.
        Resources.Register("Waves", wave);
    }

    /// <summary>
    /// The prefabs and the ScriptableObjects that Resources.LoadAll reads, made once, as assets outlive scenes.
    /// </summary>
    static void LoadAssets()
    {
        // The seed is a 0.3 trigger circle on the Resource layer. The ResourceData below holds the
        // prefab made from it.
        GameObject seed = Body("Seed", "Resource", 0.3f);
        seed.AddComponent<BehaviourResource>();
        seed.AddComponent<BehaviourPassThroughScreen>().m_Speed = 1.5f;
        seed.AddComponent<BehaviourHasGravity>();
        ResourceData resource = ScriptableObject.CreateInstance<ResourceData>();
        resource.m_Prefab = Resources.MakePrefab(seed);
        Resources.Register("ScriptableObjects/Resource", resource);

        GameObject chaser = Enemy("Chaser");
        chaser.AddComponent<BehaviourFollow>().m_Speed = 0.8f;
        GameObject drifter = Enemy("Drifter");
        drifter.AddComponent<BehaviourStopInScreen>().m_Speed = 2f;
        drifter.AddComponent<BehaviourLookAtDest>();
        GameObject rock = Body("Rock", "Obstacle");
        rock.AddComponent<BehaviourBlock>();
        rock.AddComponent<BehaviourPassThroughScreen>().m_Speed = 1.5f;
        // Makes three obstacle assets, one each for the chaser, the drifter and the rock, with
        // generation timings of 8, 10 and 9.
        foreach ((GameObject prefab, float timing) in new[] { (chaser, 8f), (drifter, 10f), (rock, 9f) })
        {
            ObstacleData obstacle = ScriptableObject.CreateInstance<ObstacleData>();
            obstacle.m_Prefab = Resources.MakePrefab(prefab);
            obstacle.m_TimingGeneration = timing;
            Resources.Register("ScriptableObjects/Obstacle", obstacle);
        }

        // These four objects are made into prefabs but get no data asset; only the wave slots
        // below refer to them.
        GameObject hazard = Body("Hazard", "DoDamage");
        hazard.AddComponent<BehaviourDoDamage>();
        Resources.MakePrefab(hazard);
        GameObject wall = Resources.MakePrefab(Body("Wall", "Wall"));
        GameObject seedBrick = Body("SeedBrick", "Resource", 0.3f);
        seedBrick.AddComponent<BehaviourResource>();
        Resources.MakePrefab(seedBrick);
        GameObject weaponBlock = Body("WeaponBlock", "Obstacle");
        // This block is set to OBSTACLE_WEAPON, while the rock keeps the field's default value.
        weaponBlock.AddComponent<BehaviourBlock>().m_ToBlock = MapObjectType.OBSTACLE_WEAPON;
        Resources.MakePrefab(weaponBlock);

        // The first two waves have tutorial orders 0 and 1 and cover level 0 only. The last two
        // have tutorial order -1; the final one covers levels 1 to 3 with a minimum loop of 1.
        Wave(0, 0, 0, -1, Slot(0, 4, (seedBrick, 1)), Slot(0, 5, (seedBrick, 1)), Slot(0, 6, (seedBrick, 1)));
        Wave(1, 0, 0, -1, Slot(0, 5, (seedBrick, 1)), Slot(2, 1, (hazard, 1)), Slot(2, 9, (hazard, 1)));
        Wave(-1, 0, 3, -1, Slot(0, 2, (hazard, 2), (null, 1)), Slot(0, 5, (seedBrick, 1), (wall, 1), (weaponBlock, 1)),
             Slot(0, 8, (hazard, 1), (null, 1)), Slot(3, 5, (seedBrick, 3), (null, 1)));
        Wave(-1, 1, 3, 1, Slot(0, 3, (hazard, 1)), Slot(0, 7, (hazard, 1)), Slot(2, 5, (seedBrick, 2), (null, 1)));
    }

    static Player_Sprite PlayerSprite(GameObject _Player)
    {
        Player_Sprite sprite = Add<Player_Sprite>(_Player, "Sprite");
        // The blinking speed curve rises linearly to 8π at time 1.
        sprite.m_BlinkingSpeedCurve = Linear(8f * Mathf.PI);
        sprite.m_Renderers = new List<SpriteRenderer>();
        // Makes one renderer per level, each with a TailEnd child half a unit below it.
        for (int i = 0; i < c_LevelCount; i++)
        {
            SpriteRenderer level = Add<SpriteRenderer>(sprite.gameObject, "Level" + i);
            Child(level.gameObject, "TailEnd", 0f, -0.5f);
            sprite.m_Renderers.Add(level);
        }
        sprite.m_InkSplatter = Add<inkSplatter>(_Player, "InkSplatter");
        // The ink splatter gets a particle system on its own object.
        sprite.m_InkSplatter.gameObject.AddComponent<ParticleSystem>();
        return sprite;
    }

    static void Build()
    {
        if (!s_AssetsLoaded)
            LoadAssets();
        s_AssetsLoaded = true;

        GameObject camera = Child(null, "Main Camera");
        // The camera sits at z -10. The stub Camera's ViewportToWorldPoint centres on this
        // position.
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.AddComponent<Camera>();
        camera.AddComponent<MainCamera>();

        GameObject canvas = Child(null, "Canvas");
        GameManager gameManager = Child(null, "GameManager").AddComponent<GameManager>();
        // Program.Status finds this text by the name "HiScore", so renaming it breaks the status
        // line.
        gameManager.HiScore = Add<Text>(canvas, "HiScore");

        StatsManager stats = Child(null, "StatsManager").AddComponent<StatsManager>();
        stats.m_ElasticityCurve = Linear();
        stats.m_ElasticityInpulseCurve = Linear();
        stats.m_AttackAcceleration = Linear();
        stats.m_AttackDurationFactor = 0.05f;
        stats.m_ResourceToLevelUp = 5;

        Child(null, "SaveManager").AddComponent<SaveManager>();

        GameObject audio = Child(null, "AudioManager");
        audio.AddComponent<AudioSource>();
        AudioManager audioManager = audio.AddComponent<AudioManager>();
        audioManager.m_MainMenu = Named<AudioMixerSnapshot>("MainMenu");
        audioManager.m_GameRunning = Named<AudioMixerSnapshot>("GameRunning");
        audioManager.m_AmbianceSnapshots = new AudioMixerSnapshot[c_LevelCount];
        audioManager.m_LevelUpClips = new AudioClip[c_LevelCount];
        for (int i = 0; i < c_LevelCount; i++)
        {
            audioManager.m_AmbianceSnapshots[i] = Named<AudioMixerSnapshot>("Ambiance" + i);
            audioManager.m_LevelUpClips[i] = Named<AudioClip>("LevelUp" + i);
        }
        audioManager.m_LoopUpClip = Named<AudioClip>("LoopUp");
        audioManager.m_HurtClip = Named<AudioClip>("Hurt");
        audioManager.m_CollectibleClip = Named<AudioClip>("Collectible");
        audioManager.m_DieClip = Named<AudioClip>("Die");
        audioManager.m_ShotReadyClip = Named<AudioClip>("ShotReady");
        audioManager.m_ShotClip = Named<AudioClip>("Shot");
        audioManager.m_ImpactClip = Named<AudioClip>("Impact");

        // Program.Status reads this text by the name "LoopCount".
        Child(null, "WaveManager").AddComponent<WaveManager>().m_LoopCount = Add<Text>(canvas, "LoopCount");
        GameObject score = Child(canvas, "ScoreCounter");
        score.AddComponent<ScoreCounter>();
        Add<Text>(score, "Score");
        ProgressionView progression = Child(null, "ProgressionView").AddComponent<ProgressionView>();
        progression.m_ResourceCount = Add<Text>(canvas, "Seeds");
        // Starts at "0", so the status line shows a number before any seed is collected.
        progression.m_ResourceCount.text = "0";
        Child(null, "Generator").AddComponent<Generator>();
        Child(null, "MapManager").AddComponent<MapManager>();

        ParallaxManager parallax = Child(null, "ParallaxManager").AddComponent<ParallaxManager>();
        parallax.m_ParallaxLevels = new List<Parallax>();
        for (int i = 0; i < c_LevelCount; i++)
        {
            Parallax level = Add<Parallax>(parallax.gameObject, "Parallax" + i);
            Add<SpriteRenderer>(level.gameObject, "Far");
            Add<SpriteRenderer>(level.gameObject, "Near");
            parallax.m_ParallaxLevels.Add(level);
        }
        Child(null, "InputManager").AddComponent<InputManager>();

        // The main player is a solid 0.4 circle at x -3 on the MainPlayer layer, with a
        // Rigidbody2D.
        GameObject mainObject = Body("Player_Main", "MainPlayer", 0.4f);
        mainObject.transform.position = new Vector3(-3f, 0f, 0f);
        mainObject.AddComponent<Rigidbody2D>();
        Player_Main main = mainObject.AddComponent<Player_Main>();
        main.m_BurstColor = Color.red;
        main.m_PlayerSprite = PlayerSprite(mainObject);
        main.m_DeathParticles = Particles(mainObject, "Death", 2f, false);
        main.m_HitParticles = Particles(mainObject, "Hit", 0.5f, false);
        main.m_InvincibilityParticles = Particles(mainObject, "Invincibility", 1f, true);
        main.m_SeedReady = Particles(mainObject, "SeedReady", 1f, true);
        main.m_lifeUI = Add<Text>(canvas, "Life");

        GameObject weaponObject = Body("Player_Weapon", "WeaponPlayer", 0.3f);
        // Body only makes Resource circles triggers, so the weapon's collider is made a trigger
        // here.
        weaponObject.GetComponent<Collider2D>().isTrigger = true;
        weaponObject.transform.position = new Vector3(-2f, 0f, 0f);
        Player_Weapon weapon = weaponObject.AddComponent<Player_Weapon>();
        weapon.m_BurstColor = Color.blue;
        weapon.m_PlayerSprite = PlayerSprite(weaponObject);
        weapon.m_DeathParticles = Particles(weaponObject, "Death", 2f, false);
        weapon.m_CenterLine = Add<LineRenderer>(weaponObject, "CenterLine");
        weapon.m_AimSprite = Add<SpriteRenderer>(weaponObject, "Aim");
        weapon.m_AttackReadyParticles = Particles(weaponObject, "AttackReady", 1f, true);
        weapon.m_AttackBlastParticles = Particles(weaponObject, "AttackBlast", 0.5f, false);

        GameObject failed = Child(canvas, "FailedView");
        // Program.Click allows "Continue" only while this child is active in the hierarchy.
        failed.AddComponent<FailedView>().m_ContinueButton = Child(failed, "ContinueButton");
        // Program.Click finds this object by name to decide whether "SkipTuto" can be pressed.
        Child(canvas, "SkipTutoButton");
        Child(canvas, "Credits").AddComponent<CreditsView>().m_Stick = GamepadInput.GamePad.Axis.LeftStick;
    }
}
