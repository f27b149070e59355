/*
 * Detects up to four connected gamepads each frame and picks one of three control schemes for
 * Player_Main and Player_Weapon. CheckGamePads polls the joystick name list and fills a first and
 * a second gamepad slot, moving the second into the first when the first disconnects. Update then
 * switches between keyboard, one-gamepad and two-gamepad modes based on those two slots.
 * ChangeInputMode swaps the Controller components on both characters to match.
 */
using UnityEngine;

public class InputManager : MonoBehaviour {
	#region ENUM

	public enum InputMode
    {
        KEYBOARD,
        ONE_GAMEPAD,
        TWO_GAMEPADS
    }

    #endregion

    private const int c_ControllerCount = 4;
    public InputMode m_InputMode = InputMode.KEYBOARD;
    /// <summary>
    /// Joystick indices, or -1 when unassigned; the first drives the main character and the second
    /// the weapon. The second is only set while the first is set.
    /// </summary>
    public int m_FirstGamepadId = -1; // Travaillera sur le main
    public int m_SecondGamepadId = -1; // Travaillera sur le weapon
    /// <summary>
    /// Connection state from the previous poll, one entry per index, so connects and disconnects
    /// are handled only when the state changes.
    /// </summary>
    public bool[] m_GamepadStates;

    GameObject m_PlayerMainGo;
    GameObject m_PlayerWeaponGo;

    private void Awake()
    {
        m_PlayerMainGo = Player_Main.Instance.gameObject;
        m_PlayerWeaponGo = Player_Weapon.Instance.gameObject;
        m_GamepadStates = new bool[c_ControllerCount];
        for (int i = 0; i < c_ControllerCount; ++i)
        {
            m_GamepadStates[i] = false;
        }
        // Keyboard controls are installed at start so both characters can be driven before any
        // gamepad is seen.
        ChangeInputMode(InputMode.KEYBOARD);
    }

    private void Update()
    {
        CheckGamePads();
        // Example: with pads on indices 0 and 1, the mode goes from KEYBOARD straight to
        // TWO_GAMEPADS. Unplugging pad 0 moves pad 1 into the first slot, and because
        // CheckGamePads has just run, this same Update switches to ONE_GAMEPAD.
        switch (m_InputMode)
        {
            case InputMode.KEYBOARD:
                if (m_FirstGamepadId != -1)
                {
                    if (m_SecondGamepadId != -1)
                    {
                        ChangeInputMode(InputMode.TWO_GAMEPADS);
                    }
                    else
                    {
                        ChangeInputMode(InputMode.ONE_GAMEPAD);
                    }
                }
                break;
            case InputMode.ONE_GAMEPAD:
                if (m_FirstGamepadId == -1)
                {
                    ChangeInputMode(InputMode.KEYBOARD);
                }
                else if (m_SecondGamepadId != -1)
                {
                    ChangeInputMode(InputMode.TWO_GAMEPADS);
                }
                break;
            case InputMode.TWO_GAMEPADS:
                if (m_SecondGamepadId == -1)
                {
                    if (m_FirstGamepadId == -1)
                    {
                        ChangeInputMode(InputMode.KEYBOARD);
                    }
                    else
                    {
                        ChangeInputMode(InputMode.ONE_GAMEPAD);
                    }
                }
                break;
        }
    }

    private void CheckGamePads()
    {
        // pour toute input id les noms de gamepads
        string[] l_InputNames = Input.GetJoystickNames();
        for (int i = 0; i < c_ControllerCount; ++i)
        {
            // An index past the end of the name list, or one with an empty name, counts as
            // disconnected.
            if (i >= l_InputNames.Length || l_InputNames[i].Equals(""))
            {
                //la manette est disable
                if (m_GamepadStates[i])
                {
                    // Losing the first pad hands its role to the second pad if there is one, so
                    // the main character keeps a controller.
                    if (m_FirstGamepadId == i)
                    {
                        if (m_SecondGamepadId != -1)
                        {
                            m_FirstGamepadId = m_SecondGamepadId;
                            m_SecondGamepadId = -1;
                        }
                        else
                        {
                            m_FirstGamepadId = -1;
                        }
                    }
                    else if (m_SecondGamepadId == i)
                    {
                        m_SecondGamepadId = -1;
                    }
                    m_GamepadStates[i] = false;
                }
            }
            else
            {
                if (!m_GamepadStates[i])
                {
                    // on active la manette
                    m_GamepadStates[i] = true;
                    // si la premiere n'est pas encore defini on la prend
                    if (m_FirstGamepadId == -1)
                    {
                        m_FirstGamepadId = i;
                    }
                    // si c'est la deuxieme on la prend
                    else if (m_SecondGamepadId == -1)
                    {
                        m_SecondGamepadId = i;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Existing Controller components on both characters are removed with Destroy before the new
    /// ones are added; Destroy takes effect at the end of the frame.
    /// </summary>
    private void ChangeInputMode(InputMode _InputMode)
    {
        Controller l_Controller = m_PlayerMainGo.GetComponent<Controller>();
        if (l_Controller != null)
        {
            Destroy(l_Controller);
        }

        Controller l_WeaponOldController = m_PlayerWeaponGo.GetComponent<Controller>();
        if (l_WeaponOldController != null)
        {
            Destroy(l_WeaponOldController);
        }

        switch (_InputMode)
        {
            case InputMode.KEYBOARD:

                KeyboardController l_MainController = m_PlayerMainGo.AddComponent<KeyboardController>();
                l_MainController.m_Up = KeyCode.UpArrow;
                l_MainController.m_Left = KeyCode.LeftArrow;
                l_MainController.m_Down = KeyCode.DownArrow;
                l_MainController.m_Right = KeyCode.RightArrow;
                l_MainController.m_Space = KeyCode.Space;
                // Keyboard mode binds the arrows to the main character and Z, Q, S, D to the
                // weapon; both characters get the same Space and Tab keys.
                l_MainController.m_Action2 = KeyCode.Tab;

                KeyboardController l_WeaponController = m_PlayerWeaponGo.AddComponent<KeyboardController>();
                l_WeaponController.m_Up = KeyCode.Z;
                l_WeaponController.m_Left = KeyCode.Q;
                l_WeaponController.m_Down = KeyCode.S;
                l_WeaponController.m_Right = KeyCode.D;
                l_WeaponController.m_Space = KeyCode.Space;
                l_WeaponController.m_Action2 = KeyCode.Tab;


                break;
            case InputMode.ONE_GAMEPAD:

                XboxController l_MainGamePadController = m_PlayerMainGo.AddComponent<XboxController>();
                // Controller numbers are the slot index plus one, so index 0 becomes controller 1.
                // With one pad, both characters share it: the left stick and its click go to the
                // main character, the right stick and its click to the weapon.
                l_MainGamePadController.m_Controller = m_FirstGamepadId + 1;
                l_MainGamePadController.m_Stick = GamepadInput.GamePad.Axis.LeftStick;
                l_MainGamePadController.m_ActionButton = GamepadInput.GamePad.Button.LeftStick;
                l_MainGamePadController.m_Action = KeyCode.None;

                XboxController l_WeaponGamePadController = m_PlayerWeaponGo.AddComponent<XboxController>();
                l_WeaponGamePadController.m_Controller = m_FirstGamepadId + 1;
                l_WeaponGamePadController.m_Stick = GamepadInput.GamePad.Axis.RightStick;
                l_WeaponGamePadController.m_ActionButton = GamepadInput.GamePad.Button.RightStick;
                l_WeaponGamePadController.m_Action = KeyCode.None;

                break;
            case InputMode.TWO_GAMEPADS:

                XboxController l_MainTwoGamePadController = m_PlayerMainGo.AddComponent<XboxController>();
                l_MainTwoGamePadController.m_Controller = m_FirstGamepadId + 1;
                l_MainTwoGamePadController.m_Stick = GamepadInput.GamePad.Axis.LeftStick;
                l_MainTwoGamePadController.m_ActionButton = GamepadInput.GamePad.Button.LeftStick;
                l_MainTwoGamePadController.m_Action = KeyCode.None;

                XboxController l_WeaponTwoGamePadController = m_PlayerWeaponGo.AddComponent<XboxController>();
                // With two pads, each character uses the left stick of its own pad.
                l_WeaponTwoGamePadController.m_Controller = m_SecondGamepadId + 1;
                l_WeaponTwoGamePadController.m_Stick = GamepadInput.GamePad.Axis.LeftStick;
                l_WeaponTwoGamePadController.m_ActionButton = GamepadInput.GamePad.Button.LeftStick;
                l_WeaponTwoGamePadController.m_Action = KeyCode.None;

                break;
        }
        m_InputMode = _InputMode;
    }
}
