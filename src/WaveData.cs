/*
 * Serialisable data for waves laid out on a grid. A WaveData asset holds a grid size, loop and
 * level bounds, a tutorial order and a list of slots. Each slot is a grid coordinate with a list
 * of brick prefabs, each carrying an integer probability. SlotData lists plain coordinates, and
 * RepositionLogic groups a sorting order with paired ranges for Y percent, angle and scale.
 */
using System.Collections.Generic;
using UnityEngine;

public enum PositionMode
{
}

[System.Serializable]
public class Coord
{
    public int m_X;
    public int m_Y;
}

[System.Serializable]
public class WaveBrick
{
    public GameObject m_Brick;
    public int m_Probability;
}

[System.Serializable]
public class WaveSlot
{
    public Coord m_Position;
    public List<WaveBrick> m_Bricks;
}

[System.Serializable]
public class RepositionLogic
{
    public PositionMode m_PositionMode;
    public int m_SortingOrder;
    public Vector2 m_YPercent;
    public Vector2 m_Angle;
    public Vector2 m_Scale;
}

[CreateAssetMenu(fileName = "Data", menuName = "Data/Wave", order = 1)]
public class WaveData : ScriptableObject
{
    public int m_XSize = 20;
    public int m_YSize = 10;

    public int m_MinLoop = -1; // Means unlimited (infinity)
    public int m_MaxLoop = -1;

    public int m_MaxLevel = 3;
    public int m_MinLevel;

    public int m_TutoOrder = -1;

    public List<WaveSlot> m_Slots;
}

[CreateAssetMenu(fileName = "Data", menuName = "Data/Slot", order = 1)]
public class SlotData : ScriptableObject
{
    public List<Coord> m_Points;
}
