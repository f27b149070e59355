/*
 * Turns six configurable keys into IControl calls. Each frame it builds a movement vector whose
 * components are -1, 0 or 1 and passes it to OnMove. It forwards presses and releases of the two
 * action keys as OnAction and OnAction2 with true and false.
 */
using UnityEngine;

public class KeyboardController : Controller
{
    public KeyCode m_Left;
    public KeyCode m_Right;
    public KeyCode m_Up;
    public KeyCode m_Down;
    public KeyCode m_Space;
    public KeyCode m_Action2;

    private Vector2 m_MoveBuffer;
    protected override void Awake() {
        base.Awake();
        m_MoveBuffer = Vector2.zero;
    }

    void Update()
    {
        // Reading input on X axis
        bool left = Input.GetKey(m_Left);
        bool right = Input.GetKey(m_Right);
        // Holding both opposite keys cancels that axis to 0.
        if (left && right) {
            m_MoveBuffer.x = 0;
        } else if (left) {
            m_MoveBuffer.x = -1;
        } else if (right) {
            m_MoveBuffer.x = 1;
        } else {
            m_MoveBuffer.x = 0;
        }

        // Reading input on Y axis
        bool up = Input.GetKey(m_Up);
        bool down = Input.GetKey(m_Down);
        if (up && down) {
            m_MoveBuffer.y = 0;
        } else if (down) {
            m_MoveBuffer.y = -1;
        } else if (up) {
            m_MoveBuffer.y = 1;
        } else {
            m_MoveBuffer.y = 0;
        }

        // The vector is not normalised, so a diagonal gives (1, 1), with a length of about 1.41.
        m_Control.OnMove(m_MoveBuffer);

        // GetKeyDown and GetKeyUp fire only on the frame the state changes, so OnAction gets one
        // true per press and one false per release.
        if (Input.GetKeyDown(m_Space)) {
            m_Control.OnAction(true);
        } else if (Input.GetKeyUp(m_Space)) {
            m_Control.OnAction(false);
        }

        if (Input.GetKeyDown(m_Action2)) {
            m_Control.OnAction2(true);
        } else if (Input.GetKeyUp(m_Action2)) {
            m_Control.OnAction2(false);
        }
    }
}
