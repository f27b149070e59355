/*
 * Spawns resources and obstacles on timers. Awake loads every asset in the Resource and Obstacle
 * folders under "ScriptableObjects/" inside Resources and stamps each with the current time. Each
 * Update instantiates any asset whose time since its last spawn exceeds its m_TimingGeneration
 * plus a random jitter. GenerateResource and GenerateObstacle reset that asset's timestamp, so
 * each asset runs its own timer.
 */
using UnityEngine;

public class Generator : SingletonMB<Generator>
{
    private string m_Path = "ScriptableObjects/";

    private ResourceData[] m_Resource;
    private ObstacleData[] m_Obstacle;

    [Range(0, 1)]
    public float m_RandomPercentTime = .5f;

    private void Awake() {
        Object[] resources = Resources.LoadAll(m_Path + "Resource");
        Object[] obstacles = Resources.LoadAll(m_Path + "Obstacle");

        m_Resource = new ResourceData[resources.Length];
        m_Obstacle = new ObstacleData[obstacles.Length];

        for (int i = 0; i < resources.Length; ++i) {
            // The cast throws if any asset in that folder is not a ResourceData. The same holds
            // for ObstacleData below.
            m_Resource[i] = (ResourceData) resources[i];
            // m_LastGeneration lives on the ScriptableObject asset itself, so anything referencing
            // that asset sees the same timestamp.
            m_Resource[i].m_LastGeneration = Time.time;
        }

        for (int i = 0; i < obstacles.Length; ++i) {
            m_Obstacle[i] = (ObstacleData) obstacles[i];
            m_Obstacle[i].m_LastGeneration = Time.time;
        }
    }

    void Update()
    {
        Generate();
    }

    private void Generate() {
        for (int i = 0; i < m_Resource.Length; ++i) {
            // The jitter is drawn fresh each frame within ±m_RandomPercentTime of the timing, so
            // with a timing of 2 and 0.5 the threshold falls between 1 and 3 seconds.
            if (Time.time - m_Resource[i].m_LastGeneration > m_Resource[i].m_TimingGeneration + Random.Range(-(m_Resource[i].m_TimingGeneration * m_RandomPercentTime), (m_Resource[i].m_TimingGeneration * m_RandomPercentTime))) {
                GenerateResource(m_Resource[i]);
            } 
        }

        for (int i = 0; i < m_Obstacle.Length; ++i) {
            if (Time.time - m_Obstacle[i].m_LastGeneration > m_Obstacle[i].m_TimingGeneration + Random.Range(-(m_Obstacle[i].m_TimingGeneration * m_RandomPercentTime), (m_Obstacle[i].m_TimingGeneration * m_RandomPercentTime))) {
                GenerateObstacle(m_Obstacle[i]);
            }
        }
    }

    //////// GENERATION ///////
    public void GenerateResource(ResourceData _Resource) {
        Instantiate(_Resource.m_Prefab);
        _Resource.m_LastGeneration = Time.time;
    }

    public void GenerateObstacle(ObstacleData _Obstacle) {
        Instantiate(_Obstacle.m_Prefab);
        _Obstacle.m_LastGeneration = Time.time;
    }
}
