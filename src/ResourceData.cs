/*
 * An asset that describes a spawnable resource: its prefab, its generation interval, and a
 * last-generation time hidden from the inspector.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Objects/Resource")]
public class ResourceData : ScriptableObject
{
    public GameObject                               m_Prefab;

    [HideInInspector]
    public float                                    m_LastGeneration;
    public float                                    m_TimingGeneration       = 2.0f;
}
