/*
 * Reads one gamepad through GamepadInput. Each frame the chosen stick's axis goes straight to
 * OnMove, and the action button's press and release go to OnAction. A trigger pressed past 0.2
 * sends OnAction2, with true for the left trigger and false for the right.
 */
using UnityEngine;

public class XboxController : Controller
{
    public KeyCode m_Action;

    /// <summary>
    /// Cast to GamePad.Index to choose which pad is read.
    /// </summary>
    public int m_Controller = 1;

    public GamepadInput.GamePad.Axis m_Stick;
    public GamepadInput.GamePad.Button m_ActionButton;

    private Vector2 m_MoveBuffer;
    protected override void Awake() {
        base.Awake();
        m_MoveBuffer = Vector2.zero;
    }

    void Update()
    {
        m_MoveBuffer = GamepadInput.GamePad.GetAxis(m_Stick, (GamepadInput.GamePad.Index)m_Controller);
        m_Control.OnMove(m_MoveBuffer);

        if (GamepadInput.GamePad.GetButtonDown(m_ActionButton, (GamepadInput.GamePad.Index)m_Controller)) {
            m_Control.OnAction(true);
        }

        if (GamepadInput.GamePad.GetButtonUp(m_ActionButton, (GamepadInput.GamePad.Index)m_Controller)) {
            m_Control.OnAction(false);
        }

        float leftTrigger = GamepadInput.GamePad.GetTrigger(GamepadInput.GamePad.Trigger.LeftTrigger, (GamepadInput.GamePad.Index)m_Controller);
        // The trigger is tested every frame, so OnAction2 is called on each frame the trigger is
        // held past 0.2, not only when it first crosses that value.
        if (leftTrigger > 0.2) {
            m_Control.OnAction2(true);
        }

        float rightTrigger = GamepadInput.GamePad.GetTrigger(GamepadInput.GamePad.Trigger.RightTrigger, (GamepadInput.GamePad.Index)m_Controller);
        if (rightTrigger > 0.2) {
            m_Control.OnAction2(false);
        }
    }
}
