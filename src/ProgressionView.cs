using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD of the seeds collected toward the next level.
/// </summary>
public class ProgressionView : SingletonMB<ProgressionView>
{
    public Text m_ResourceCount;

    public void SetResourceCount(int _Count)
    {
        m_ResourceCount.text = _Count.ToString();
    }
}
