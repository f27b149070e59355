/*
 * Rotates this object about Z so its local up axis faces a given world point.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public void LookAt(Vector3 _Dest)
    {
        Vector2 diff                            = (_Dest - transform.position);
        if (diff != Vector2.zero)
        {
            // Atan2 gives 0 for a target on +X; adding 270 turns local up toward it.
            float rot_z                             = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg + 270.0f;
            transform.eulerAngles                   = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, rot_z);
        }
    }
}
