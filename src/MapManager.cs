using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Grid of the mapped entities: each id sits in the cell of its last position. The data lives on the scene's instance.
/// </summary>
public class MapManager : SingletonMB<MapManager>
{
    public float m_CellSize = 1.0f;

    private Dictionary<int, IMappedObject> m_Entities = new Dictionary<int, IMappedObject>();
    private Dictionary<int, List<int>> m_Cells = new Dictionary<int, List<int>>();
    private int m_LastId;

    public static int RegisterEntity(IMappedObject _Entity)
    {
        MapManager lMap = Instance;
        lMap.m_LastId++;
        lMap.m_Entities.Add(lMap.m_LastId, _Entity);
        return lMap.m_LastId;
    }

    /// <summary>
    /// Moves the id from the cell of _LastKey to the cell of _Position, and returns that cell's key.
    /// </summary>
    public static int UpdateEntity(int _LastKey, Vector3 _Position, int _Id)
    {
        MapManager lMap = Instance;
        int lKey = Mathf.FloorToInt(_Position.x / lMap.m_CellSize) * 10000 + Mathf.FloorToInt(_Position.y / lMap.m_CellSize);

        lMap.RemoveFromCell(_LastKey, _Id);
        List<int> lCell;
        if (!lMap.m_Cells.TryGetValue(lKey, out lCell))
        {
            lCell = new List<int>();
            lMap.m_Cells.Add(lKey, lCell);
        }
        lCell.Add(_Id);
        return lKey;
    }

    public static void UnregisterEntity(int _Key, int _Id)
    {
        MapManager lMap = Instance;
        lMap.RemoveFromCell(_Key, _Id);
        lMap.m_Entities.Remove(_Id);
    }

    private void RemoveFromCell(int _Key, int _Id)
    {
        List<int> lCell;
        if (m_Cells.TryGetValue(_Key, out lCell))
        {
            lCell.Remove(_Id);
        }
    }
}
