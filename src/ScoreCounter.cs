/*
 * Keeps the running score, restored from the save manager on wake, and writes it to a child Text
 * every frame. Awarded points are multiplied by the current multiplier. A coroutine then counts
 * them up one at a time and saves after each increment.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScoreCounter : SingletonMB<ScoreCounter>
{

    public int m_CounterSpeed = 100;
    public int m_BasePointsForEnemy = 10;
    public int m_BasePointsForSeed = 50;
    public int m_BasePointsForLevel = 100;
    public int m_BaseMultiplierIncrease = 1;

    private int m_Score;
    private int m_ScoreMultiplier = 1;
    private Text m_ScoreUI;

    private SaveManager m_SaveManager;

    // Start is called before the first frame update
    void Awake()
    {
        m_ScoreUI = GetComponentInChildren<Text>();
        m_SaveManager = SingletonMB<SaveManager>.Instance;

            // Resumes from the saved score, which is 0 when none is stored.
            m_Score = m_SaveManager.GetScore();
    }

    void Update()
    {
      m_ScoreUI.text = m_Score.ToString();
    }




    public void ChangeMultiplier(int _Increase)
    {
      m_ScoreMultiplier += _Increase;
    }

    public void GivePoints(int _Points)
    {
      // The multiplier is read at call time. For example, 50 points at multiplier 2 start a
      // 100-step count.
      StartCoroutine(GetPoints(_Points * m_ScoreMultiplier));
    }

    IEnumerator GetPoints(int _Points)
    {
      for(int i= 0; i < _Points; i++)
      {
          m_Score++;
          m_SaveManager.SetScore(m_Score);

          // Each point waits 1/m_CounterSpeed seconds, so 100 points at speed 100 take about one
          // second. Several awards count up in parallel.
          yield return new WaitForSeconds(1f/m_CounterSpeed);
      }

    }

}
