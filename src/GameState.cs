/*
 * Holds app-wide settings and the current selection (user, notebook, sheet, card) on one object.
 * The object is created on first use of Instance and kept across scene loads, so every scene reads
 * and writes the same values.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Estado global de la app, que se mantiene entre escenas.
/// </summary>
public class GameState : MonoBehaviour
{
    private static GameState instance;

    public string ActiveUserLanguaje = "";
    public int ActiveUserAge;
    public int ActiveUserUnit;
    public int CurrentBPM;
    public int CurrentPageBookSelected;
    public bool FromPopUp;
    public bool HasInternet;
    public IDictionary GameData;
    public string CurrentNotebookCode;
    public string CurrentSheetCode;
    public string CurrentNotebookFolder;
    public Card CurrenCard;

    private bool gameOver;
    /// <summary>
    /// The pause flag is read through isGamePaused and changed only through setGamePaused.
    /// </summary>
    private bool gamePaused;

    public static GameState Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("GameState").AddComponent<GameState>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    public bool getGameOver()
    {
        return gameOver;
    }

    public bool isGamePaused()
    {
        return gamePaused;
    }

    public void setGamePaused(bool paused)
    {
        gamePaused = paused;
    }
}
