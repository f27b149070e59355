/*
 * Asset describing one obstacle type: the prefab to spawn, the seconds between spawns, and a
 * hidden runtime timestamp of the last spawn.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Objects/Obstacle")]
public class ObstacleData : ScriptableObject
{
    public GameObject m_Prefab;

    public float m_TimingGeneration = 2; // Duration between 2 generation in seconds
    [HideInInspector]
    public float m_LastGeneration;
}
