using UnityEngine;

public enum MapObjectType
{
    OBSTACLE_MAIN,
    OBSTACLE_WEAPON,
    OBSTACLE_BOTH
}

/// <summary>
/// An entity that MapManager keeps in its grid.
/// </summary>
public interface IMappedObject
{
    GameObject GetGameObject();
    Vector3 GetPosition();
    MapObjectType GetEntityType();
}
