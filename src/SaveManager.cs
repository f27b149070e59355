/*
 * Stores run progress in PlayerPrefs under fixed keys: loop, level, tutorial step and completion,
 * score, high score, resources, life and a game-over flag. Getters return 0 when a key is missing,
 * except life, which falls back to 5. Deleting a key therefore resets that value. HasGame treats
 * any positive loop, level or tutorial step as a saved game in progress.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SaveManager : SingletonMB<SaveManager> 
{
    public bool HasGame()
    {
        return GetLoop() > 0 || GetLevel() > 0 || GetTutoStep() > 0;
    }

    public void ClearLevel()
    {
        // With the key gone, GetLevel returns 0, because its level-1 rule only applies when the
        // key exists.
        PlayerPrefs.DeleteKey("Level");
    }

    /// <summary>
    /// HiScore and GameOver are not removed here; GameOver is set back to 0 when a game starts.
    /// </summary>
    public void ClearGame()
    {
        PlayerPrefs.DeleteKey("Loop");
        PlayerPrefs.DeleteKey("Level");
        PlayerPrefs.DeleteKey("TutoDone");
        PlayerPrefs.DeleteKey("TutoStep");
        PlayerPrefs.DeleteKey("Score");
        PlayerPrefs.DeleteKey("Resource");
        PlayerPrefs.DeleteKey("Life");

    }

    public void SetLevel(int _Level)
    {
        // Setting any level also marks the tutorial done, unless it is already marked.
        PlayerPrefs.SetInt("Level", _Level);

        // On set une variable de fin de tutorial au second level
        if(!IsTutoDone())
            SetTutoDone();
            
    }

    public void SetLife(int _Life)
    {
        PlayerPrefs.SetInt("Life", _Life);
    }
    public int GetLife()
    {
        int lLife = 0;

        // A missing life key means a fresh run, which starts with 5 lives.
        if(PlayerPrefs.HasKey("Life"))
            lLife = PlayerPrefs.GetInt("Life");
        else
            lLife = 5;


        return lLife;
    }
    public int GetLevel()
    {
        int lLevel = 0;

        if(PlayerPrefs.HasKey("Level"))
        {
            // A stored level 0 on loop 0 after the tutorial is read as level 1. A missing loop key
            // counts as loop 0 here.
            lLevel = PlayerPrefs.GetInt("Level");

            // On check si on doit pas passer d'un niveau au niveau 1
            if(lLevel == 0 && PlayerPrefs.GetInt("Loop") == 0 && IsTutoDone())
                lLevel = 1;
        }

        return lLevel;
    }

    public void SetGameOver(int _GameOver)
    {
        PlayerPrefs.SetInt("GameOver", _GameOver);
    }

    public int GetLoop()
    {
        int lLoop = 0;

        if(PlayerPrefs.HasKey("Loop"))
        {
            lLoop = PlayerPrefs.GetInt("Loop");
        }

        return lLoop;
    }

    public void GoToNextLoop()
    {
        int lLoop = GetLoop();

        // A missing loop key counts as 0, so the first call stores 1.
        PlayerPrefs.SetInt("Loop", lLoop+1);
    }

    public int GetTutoStep()
    {
        int lTutoStep = 0;

        if(PlayerPrefs.HasKey("TutoStep"))
        {
            lTutoStep = PlayerPrefs.GetInt("TutoStep");
        }
            
        return lTutoStep;
    }
    public void SetTutoStep(int _TutoStep)
    {
        PlayerPrefs.SetInt("TutoStep", _TutoStep);
    }

    public bool IsTutoDone()
    {
        // Completion is tested by whether the key exists, not by its value, and only ClearGame
        // removes it.
        return PlayerPrefs.HasKey("TutoDone");
    }

    public void SetTutoDone()
    {
        PlayerPrefs.SetInt("TutoDone", 1);
    }

    public void SetScore(int _Score)
    {
        PlayerPrefs.SetInt("Score", _Score);
    }

    public int GetScore()
    {
        int lScore = 0;

        if(PlayerPrefs.HasKey("Score"))
        {
            lScore = PlayerPrefs.GetInt("Score");
        }

        return lScore;
    }

    public void SetHiScore(int _HiScore)
    {
        PlayerPrefs.SetInt("HiScore", _HiScore);
    }

    public int GetHiScore()
    {
        int lHiScore = 0;

        if(PlayerPrefs.HasKey("HiScore"))
        {
            lHiScore = PlayerPrefs.GetInt("HiScore");
        }

        return lHiScore;
    }

    public void SetResources(int _Resources)
    {
        PlayerPrefs.SetInt("Resource", _Resources);

    }
    public int GetResources()
    {
        int lResources = 0;

        if(PlayerPrefs.HasKey("Resource"))
        {
            lResources = PlayerPrefs.GetInt("Resource");
        }

        return lResources;
    }


    
}
