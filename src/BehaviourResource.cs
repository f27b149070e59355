/*
 * Holds how many resources this object is worth, 1 by default.
 */
using UnityEngine;

public class BehaviourResource : MonoBehaviour
{
    public int m_ResourceCount = 1;
}
