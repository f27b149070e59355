/*
 * Spawns waves of bricks at the camera's right and top edges while the game is in play. Wave
 * definitions loaded from Resources are filtered first by loop and then by level, giving the pool
 * PickWave draws from. Both filters rerun on entering play, on level-up and on tutorial skip.
 * Before the tutorial is done, the level pool is ordered by tutorial order and walked one step at
 * a time through NextTutorialWave, with the step saved. After that, waves are drawn at random.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WaveManager : SingletonMB<WaveManager> 
{
    public delegate void OnClearWaves();
    /// <summary>
    /// Raised by SkipTuto before the tutorial flag is set.
    /// </summary>
    public event OnClearWaves onClearWaves;

    private bool m_IsGenerating;

    private List<WaveData> m_Waves;
    private List<WaveData> m_LoopWaves;
    private List<WaveData> m_LevelWaves;

    private float m_GenX;
    /// <summary>
    /// The x size of the last spawned wave, used to decide when the next one fits.
    /// </summary>
    private float m_LastWaveLength;
    private int m_TutorialIndex;
    private List<int> m_IdBuffer;
    private Vector3 m_PosBuffer;

    private Transform m_LastWaveTr;

    private GameManager m_GameManager;
    private SaveManager m_SaveManager;
    private MainCamera m_MainCamera;

    public Text m_LoopCount;

    void Awake() 
    {
        m_GameManager = SingletonMB<GameManager>.Instance;
        m_SaveManager = SingletonMB<SaveManager>.Instance;
        m_MainCamera = SingletonMB<MainCamera>.Instance;

        m_Waves = new List<WaveData>();
        m_Waves.AddRange(Resources.LoadAll<WaveData>("Waves"));

        m_LoopWaves = new List<WaveData>();
        m_LevelWaves = new List<WaveData>();

        m_IdBuffer = new List<int>();
        m_PosBuffer = Vector3.zero;

        m_IsGenerating = false;

        m_GameManager.onGamePhaseChanged += OnGamePhaseChanged;
        m_GameManager.onLevelUp += OnLevelUp;
    }

    private void Start()
    {
        // The generation x is read from the camera once, here, and is not updated by this class.
        m_GenX = m_MainCamera.maxX;
    }

    void Update()
    {
        if(!m_IsGenerating) 
            return;

        // A new wave spawns when none exists yet, or when the last one sits more than its length
        // plus 5 units left of the generation x. For example, a length-8 wave needs a gap over 13.
        if (m_LastWaveTr == null || m_GenX - m_LastWaveTr.position.x > m_LastWaveLength + 5) 
        {
            WaveData lWaveData = PickWave();

            GameObject lWaveObj = new GameObject("Wave");
            lWaveObj.AddComponent<Wave>();
            m_LastWaveTr = lWaveObj.transform;

            m_LastWaveLength = lWaveData.m_XSize;

            //Position de la gen 
            m_PosBuffer.Set(m_GenX, m_MainCamera.maxY, 0);

            m_LastWaveTr.position = m_PosBuffer;

            for (int i = 0; i < lWaveData.m_Slots.Count; ++i) 
            {
                WaveSlot lWaveSlot = lWaveData.m_Slots[i];
                // Each slot places one brick variant, chosen by weight.
                GenerateWaveBrick(m_LastWaveTr, lWaveSlot.m_Position, lWaveSlot.m_Bricks[PickRandomBrick(lWaveSlot)]);
            }
        }

        m_LoopCount.text = m_SaveManager.GetLoop().ToString();
    }

    /// <summary>
    /// Each brick index is added to the list m_Probability times and one entry is picked uniformly.
    /// Weights 1 and 3 give the second brick a 3 in 4 chance.
    /// </summary>
    private int PickRandomBrick(WaveSlot _WaveSlot)
    {
        m_IdBuffer.Clear();
        for (int i = 0; i < _WaveSlot.m_Bricks.Count; ++i) 
        {
            WaveBrick lWaveBrick = _WaveSlot.m_Bricks[i];
            for (int j = 0; j < lWaveBrick.m_Probability; ++j)
                m_IdBuffer.Add(i);
        }

        return m_IdBuffer[Random.Range(0, m_IdBuffer.Count)];
    }

    private void GenerateWaveBrick(Transform _Parent, Coord _Position, WaveBrick _WaveBrick) 
    {
        //Si nulle, alors on fait juste rien, ca ajoute un espace
        if (_WaveBrick.m_Brick == null)
            return;

        // Slot coordinates become a local position with x shifted by 1 and y negated, so rows go
        // down from the wave's top-edge origin.
        m_PosBuffer.Set(_Position.m_X + 1, -_Position.m_Y, 0);

        GameObject lBrickObj = GameObject.Instantiate(_WaveBrick.m_Brick, _Parent);
        lBrickObj.transform.localPosition = m_PosBuffer;
    }

    private void OnGamePhaseChanged(GamePhase _GamePhase)
    {
        switch(_GamePhase)
        {
            case GamePhase.GAME:
                // Play resumes the tutorial from its saved step.
                m_TutorialIndex = m_SaveManager.GetTutoStep();
                // The loop pool must be rebuilt first, because the level filter reads from it.
                RefreshLoopWaves();
                RefreshLevelWaves();
                m_IsGenerating = true;
                break; 

            case GamePhase.PAUSE:
                m_IsGenerating = false;
                break;

            case GamePhase.FAILURE:
                m_IsGenerating = false;
                break;
        }
    }

    private void OnLevelUp(int _Level)
    {
        RefreshLoopWaves();
        RefreshLevelWaves();

        //On teste si on est pas dans le tuto pour désactiver le tuto
        if(GameObject.Find("SkipTutoButton") != null)
        {
             GameObject.Find("SkipTutoButton").SetActive(false);
        }
                
    }

    public void RefreshLoopWaves()
    {
        int lLoop       = m_SaveManager.GetLoop();
        bool lTutoDone  = m_SaveManager.IsTutoDone();

        m_LoopWaves.Clear();

        for (int i = 0; i < m_Waves.Count; ++i) 
        {
            WaveData lWaveData = m_Waves[i];
            // A bound of -1 means no limit. Once the tutorial is done, any wave with a tutorial
            // order other than -1 is excluded.
            if ((lWaveData.m_MinLoop  == -1 || lWaveData.m_MinLoop <= lLoop) &&
                (lWaveData.m_MaxLoop  == -1 || lWaveData.m_MaxLoop >= lLoop) &&
                (!lTutoDone || lWaveData.m_TutoOrder == -1))
            {
                m_LoopWaves.Add(lWaveData);
            }
        }
    }

    public void RefreshLevelWaves()
    {
        int lLevel = m_SaveManager.GetLevel();
        bool lTutoDone = m_SaveManager.IsTutoDone();

        m_LevelWaves.Clear();

        for (int i = 0; i < m_LoopWaves.Count; ++i) 
        {
            WaveData lWaveData = m_LoopWaves[i];
            if ((lWaveData.m_MinLevel == -1 || lWaveData.m_MinLevel <= lLevel) &&
                (lWaveData.m_MaxLevel == -1 || lWaveData.m_MaxLevel >= lLevel) &&
                (!lTutoDone || lWaveData.m_TutoOrder == -1))
            {
                m_LevelWaves.Add(lWaveData);
            }
        }

        // Sorting by tutorial order lets m_TutorialIndex address the current step's wave. Waves
        // with order -1 sort ahead of the others.
        if (!lTutoDone)
            m_LevelWaves.Sort((WaveData a, WaveData b) => { return a.m_TutoOrder.CompareTo(b.m_TutoOrder); });
    }

    public WaveData PickWave() 
    {
        // During the tutorial, the same wave is returned until NextTutorialWave advances the
        // index.
        if (!m_SaveManager.IsTutoDone())
            return m_LevelWaves[m_TutorialIndex];

        return m_LevelWaves[Random.Range(0, m_LevelWaves.Count)];
    }
    

    public void NextTutorialWave() 
    {
        // At the last wave, the tutorial is marked done and the index stays where it is.
        if (m_TutorialIndex < m_LevelWaves.Count - 1)
        {
            m_TutorialIndex++;
            m_SaveManager.SetTutoStep(m_TutorialIndex);
        }
        else
        {
            m_SaveManager.SetTutoDone();
        }
    }

    public void SkipTuto() 
    {
        onClearWaves.Invoke();
        // If the save is still at level 0 after the flag is set, the game manager is asked to
        // level up.
        m_SaveManager.SetTutoDone();

        //Si pas encore de level on passe aux level !
        if(m_SaveManager.GetLevel() == 0)
            m_GameManager.LevelUp();
        // The pools are rebuilt after the flag is set, so both filters now drop tutorial waves.
        RefreshLoopWaves();
        RefreshLevelWaves();
    }
}
