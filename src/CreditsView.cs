using UnityEngine;
using GamepadInput;

public class CreditsView : MonoBehaviour
{
    public int m_Controller = 1;
    public GamePad.Axis m_Stick;

    private Vector2 m_MoveBuffer;

    // Start is called before the first frame update
    void Awake()
    {
        m_MoveBuffer = Vector2.zero;
    }

    // Update is called once per frame
    void Update()
    {
         m_MoveBuffer = GamePad.GetAxis(m_Stick, (GamePad.Index) m_Controller, false);
         
        // Button 1 or any stick value other than exactly zero closes the credits.
        if(Input.GetKey(KeyCode.JoystickButton1) || m_MoveBuffer.x != 0 || m_MoveBuffer.y != 0)
        {
             gameObject.SetActive(false);
        }
    }
}
