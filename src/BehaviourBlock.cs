/*
 * Marks a GameObject as a solid map obstacle. On Awake it makes its 2D collider a non-trigger,
 * forces its layer to "Obstacle" and registers itself with MapManager, then it reports its
 * position to MapManager every frame. The key returned by each UpdateEntity call is kept in
 * m_LastMapKey and passed back on the next call and on unregistration, so all these calls chain
 * through it.
 */
using UnityEngine;

public class BehaviourBlock : MonoBehaviour, IMappedObject
{
    public MapObjectType m_ToBlock = MapObjectType.OBSTACLE_BOTH;

    private bool m_PlayerBlack;
    public bool playerBlack
    {
        get { return m_PlayerBlack; }
    }

    private bool m_PlayerWhite;
    public bool playerWhite
    {
        get { return m_PlayerWhite; }
    }

    int m_MappedObjectId;
    int m_LastMapKey;

    void Awake()
    {
        if (this.GetComponent<Collider2D>() != null) {
            this.GetComponent<Collider2D>().isTrigger = false;
        }
        if (this.GetComponent<Collider2D>() == null) {
            Debug.LogError("[BehaviourBlock] BehaviourBlock can't find any Collider2D on " + gameObject.name);
        }
        
        if (this.gameObject.layer != LayerMask.NameToLayer("Obstacle")) {
            Debug.LogWarning("[BehaviourBlock] GameObject layer must be Obstacle [" + LayerMask.NameToLayer("Obstacle") + "] ; previous layer [" + this.gameObject.layer + "] replaced.");
            this.gameObject.layer = LayerMask.NameToLayer("Obstacle");
        }
        
        m_MappedObjectId = MapManager.RegisterEntity(this);
        // On this first call m_LastMapKey still holds its default of 0.
        m_LastMapKey = MapManager.UpdateEntity(m_LastMapKey, GetPosition(), m_MappedObjectId);
        
        // With OBSTACLE_WEAPON only playerWhite is true, with OBSTACLE_MAIN only playerBlack is
        // true, and any other value, such as the default OBSTACLE_BOTH, sets both.
        m_PlayerBlack = m_ToBlock != MapObjectType.OBSTACLE_WEAPON;
        m_PlayerWhite = m_ToBlock != MapObjectType.OBSTACLE_MAIN;
    }

    void Update() {
        m_LastMapKey = MapManager.UpdateEntity(m_LastMapKey, GetPosition(), m_MappedObjectId);
    }

    public GameObject GetGameObject() {
        return this.gameObject;
    }

    public Vector3 GetPosition() {
        return this.transform.position;
    }

    public MapObjectType GetEntityType() {
        return m_ToBlock;
    }

    void OnDestroy() {
        // Unregistering is skipped when the MapManager singleton instance is null.
        if (SingletonMB<MapManager>.Instance != null) {
            MapManager.UnregisterEntity(m_LastMapKey, m_MappedObjectId);
        }
    }
}
