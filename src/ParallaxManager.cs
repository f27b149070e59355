/*
 * Cross-fades between background parallax layers, one layer per level. On wake it sets up every
 * layer while inactive, then fades to the saved level. Each level-up from the game manager starts
 * the same fade toward the new level. At most one fade coroutine is kept running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParallaxManager : SingletonMB<ParallaxManager> 
{
    public float m_TransitionDuration = 0.5f;
    public List<Parallax> m_ParallaxLevels;

    private GameManager m_GameManager;
    private StatsManager m_StatsManager;
    private SaveManager m_SaveManager;

    //LOCAL
    private Coroutine m_ParallaxCoroutine;

    private void Awake()
    {
        m_GameManager = SingletonMB<GameManager>.Instance;
        m_StatsManager = SingletonMB<StatsManager>.Instance;
        m_SaveManager = SingletonMB<SaveManager>.Instance;

        // On désactive tous les fonds pour les setup du maximum de fois possible
        for (int i = 0; i < m_ParallaxLevels.Count; ++i)
        {
            m_ParallaxLevels[i].gameObject.SetActive(false);
            m_ParallaxLevels[i].SetupElements();
        }

        SetParallaxLevel(m_SaveManager.GetLevel());

        m_GameManager.onLevelUp += SetParallaxLevel;
    }

    public void SetParallaxLevel(int _Level)
    {
        // A new level stops any fade in progress, so two coroutines never drive the alphas at
        // once.
        if (m_ParallaxCoroutine != null)
            StopCoroutine(m_ParallaxCoroutine);

        // The layer faded out is the previous index, and level 0 wraps to the last one. For
        // example, with m_LevelCount 4, level 0 fades out from index 3.
        int lOldID = _Level -1 ;
        if (lOldID < 0) lOldID = m_StatsManager.m_LevelCount-1;

        m_ParallaxCoroutine = StartCoroutine(ChangeParallax(lOldID,_Level));

    }

    private IEnumerator ChangeParallax(int _Old, int _New)
    {
        Parallax lOldParallax = m_ParallaxLevels[_Old];
        Parallax lNewParallax = m_ParallaxLevels[_New];

        lOldParallax.SetAlpha(1);
        lNewParallax.SetAlpha(0);

        // The starting alphas are applied one frame before both layers are activated.
        yield return null;

        lOldParallax.gameObject.SetActive(true);
        lNewParallax.gameObject.SetActive(true);
        
        float lTime = 0;
        while (lTime < 1)
        {
            // lTime rises from 0 to 1 over m_TransitionDuration seconds. At 0.5 s and 60 fps that
            // is about 30 steps, and the last step can pass 1.
            lTime += Time.deltaTime / m_TransitionDuration;
            lOldParallax.SetAlpha(1 - lTime);
            lNewParallax.SetAlpha(lTime);
            yield return null;
        }

        // Only the old layer is switched off; the new layer stays active.
        lOldParallax.gameObject.SetActive(false);
    }
}
