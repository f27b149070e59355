using UnityEngine;

/// <summary>
/// Component with no behaviour; despite the name it is a MonoBehaviour class, not an interface.
/// </summary>
public class IEnemy : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
