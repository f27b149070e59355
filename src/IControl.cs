using UnityEngine;

/// <summary>
/// What a Controller drives: a move direction and two action buttons.
/// </summary>
public interface IControl
{
    void OnMove(Vector2 _Dir);
    void OnAction(bool _OnAction);
    void OnAction2(bool _OnAction);
}
