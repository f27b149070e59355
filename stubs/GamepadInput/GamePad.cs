// Stand-in of the GamepadInput asset, not the asset: pads read from the engine stand-in's Input. Buttons are the
// joystick keys JoystickNButton7 (Start), 8 (LeftStick), 9 (RightStick); sticks and triggers are the axes
// L_XAxis_N, L_YAxis_N, R_XAxis_N, R_YAxis_N, TriggersL_N, TriggersR_N, for pad N from 1 to 4.
using System;
using UnityEngine;

namespace GamepadInput
{
    public static class GamePad
    {
        public enum Button { Start, LeftStick, RightStick }
        public enum Axis { LeftStick, RightStick }
        public enum Trigger { LeftTrigger, RightTrigger }
        public enum Index { Any, One, Two, Three, Four }

        public static bool GetButtonDown(Button _Button, Index _Index)
        {
            return Array.Exists(Pads(_Index), pad => Input.GetKeyDown(Key(_Button, pad)));
        }

        public static bool GetButtonUp(Button _Button, Index _Index)
        {
            return Array.Exists(Pads(_Index), pad => Input.GetKeyUp(Key(_Button, pad)));
        }

        public static Vector2 GetAxis(Axis _Axis, Index _Index, bool _Raw = false)
        {
            string side = _Axis == Axis.LeftStick ? "L" : "R";
            foreach (int pad in Pads(_Index))
            {
                Vector2 stick = new Vector2(Input.GetAxis(side + "_XAxis_" + pad), Input.GetAxis(side + "_YAxis_" + pad));
                if (stick != Vector2.zero)
                    return stick;
            }
            return Vector2.zero;
        }

        public static float GetTrigger(Trigger _Trigger, Index _Index, bool _Raw = false)
        {
            float value = 0f;
            foreach (int pad in Pads(_Index))
                value = Math.Max(value, Input.GetAxis((_Trigger == Trigger.LeftTrigger ? "TriggersL_" : "TriggersR_") + pad));
            return value;
        }

        static int[] Pads(Index _Index) { return _Index == Index.Any ? new[] { 1, 2, 3, 4 } : new[] { (int)_Index }; }

        static KeyCode Key(Button _Button, int _Pad)
        {
            return Enum.Parse<KeyCode>("Joystick" + _Pad + "Button" + (7 + (int)_Button));
        }
    }
}
