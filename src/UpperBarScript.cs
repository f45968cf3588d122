/*
 * Runs the top navigation bar. It colours the tabs for the active language, hides the flute tab
 * for ages 2 and under, and highlights the tab for GameState.Instance.ActiveUserUnit. The touch
 * handlers only write the unit and ask parent for a page; Update notices the changed unit on the
 * next frame, clears every highlight through desselect and highlights the new tab. The index and
 * activities buttons set the unit to -1 and highlight themselves directly. Start also reopens the
 * interactive activities scene when FromPopUp was set.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UpperBarScript : MonoBehaviour {
    public Image colorSuperior;
    public Image colorInferior;

    public GameObject metronomoScreen;
    public GameObject initElement;
    public GameObject flautaPestanya;
    public RawImage indexBtn;
    public RawImage actividadesBtn;

    public RawImage falutaBtn;

    public List<Text> textos;
    public List<Image> minis;
    /// <summary>
    /// The last unit seen by Update; comparing it with GameState each frame is how a selection
    /// change is detected.
    /// </summary>
    int activeunit;
    public PanelFade fadeController;
    public MainViewScript parent;
    public bool isDemo;
    bool metronomeActive;

    void Start()
    {

        // Only languages containing "ES_ES" get this palette; others keep the colours set in the
        // scene.
        if (GameState.Instance.ActiveUserLanguaje.Contains("ES_ES"))
        {
            colorInferior.color = new Color(0, 0.47843137f, 0.18431373f, 1);
            colorSuperior.color = new Color(0, 0.47843137f, 0.18431373f, 1);
            // Recolours minis 1 to 13, so the list needs at least 14 entries; minis[0] is left
            // unchanged.
            for (int i = 1; i < 14; i++)
            {

                minis[i].color = new Color(0, 0.28627452f, 0.10980392f, 1);
            }
            flautaPestanya.GetComponent<Image>().color = new Color(0, 0.28627452f, 0.10980392f, 1);
        }


        if (GameState.Instance.ActiveUserAge > 2) { flautaPestanya.SetActive(true); } else { flautaPestanya.SetActive(false); }

        // If CancipnPlaceholderScript set FromPopUp before loading a card scene, the activity list
        // is loaded again on top of this scene.
        if (GameState.Instance.FromPopUp)
        {
            goInteractivas();
        }
    }

    public void IsDemoVersion()
    {
        isDemo = true;
        // Entries 2 to 11 are dimmed and their buttons disabled, while entries 0, 1, 12 and 13
        // stay usable.
        for (int i = 2; i < 12; i++)
        {

            minis[i].color = new Color(1, 1, 1, 0.5f);
            minis[i].gameObject.GetComponent<Button>().enabled = false;
        }

        flautaPestanya.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
        flautaPestanya.gameObject.GetComponent<Button>().enabled = false;

        for (int i = 2; i < 12; i++)
        {
            textos[i].color = new Color(1, 1, 1, 0.5f);
        }
    }

    /// <summary>
    /// Go to metronomo view
    /// </summary>
    public void goMetronomo()
    {
         // A time of 0 scales the metronome screen to full size at once.
         iTween.ScaleTo(metronomoScreen, iTween.Hash("x", 1f, "y", 1f, "time", 0f));
    }
    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
     
        if (activeunit != GameState.Instance.ActiveUserUnit)
        {

            activeunit = GameState.Instance.ActiveUserUnit;

            // -1 is written by touchedIndex and touchedInteractivos, which highlight their own
            // button, so Update adds nothing here.
            if(activeunit == -1)
            {
                return;
            }
            desselect();
            // Units 0 to 11 highlight their own mini and label; 12 and above highlight the flute
            // tab and its button.
            if (activeunit<12)
            {
               
                minis[activeunit].color=new Color(1, 1, 1, 1);
                textos[activeunit].color = new Color(0, 0, 0, 1);
              
            }
            else
            {
                flautaPestanya.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                falutaBtn.color = new Color(0, 0, 0, 1);
              
            }
        }
    }

    /// <summary>
    /// Remove previous selection
    /// </summary>
    public void desselect()
    {
        foreach (Text t in textos)
        {
            t.color = new Color(1, 1, 1, 0.8f); 
        }
        foreach (Image t in minis)
        {

            // The flute tab is recoloured with the minis, once per mini.
            if (GameState.Instance.ActiveUserLanguaje.Contains("ES_ES"))
            {   
                t.color = new Color(0, 0.28627452f, 0.10980392f, 1);
                flautaPestanya.GetComponent<Image>().color = new Color(0, 0.28627452f, 0.10980392f, 1);
                
            }
            else
            {
                t.color = new Color(0.41960785f, 0.003921569f, 0.29411766f, 1);
                flautaPestanya.GetComponent<Image>().color = new Color(0.41960785f, 0.003921569f, 0.29411766f, 1);
            }
        }
        indexBtn.color = new Color(1, 1, 1, 1);
        actividadesBtn.color = new Color(1, 1, 1, 1);
        falutaBtn.color = new Color(1, 1, 1, 1);
        // The demo dimming is applied again last, because the reset above would otherwise give the
        // locked tabs full colour.
        if (isDemo)
        {
            IsDemoVersion();
        }
    }



    public void touched(GameObject tocado)
    {   
        // The tab is identified by its child text: "P" is unit 0, "AC" is unit 11, and anything
        // else is parsed as a number after spaces are removed. So "1 0" gives unit 10, and
        // non-numeric text throws.
        if (tocado.GetComponentInChildren<Text>().text.Equals("P"))
        {
            GameState.Instance.ActiveUserUnit = 0;
        }
        else if (tocado.GetComponentInChildren<Text>().text.Equals("AC"))
        {
            GameState.Instance.ActiveUserUnit = 11;
        }
        else
        {
            GameState.Instance.ActiveUserUnit = int.Parse(tocado.GetComponentInChildren<Text>().text.Replace(" ", string.Empty));
        }

        IndexesScript indexScript = new IndexesScript();
        // The page for the unit is stored in GameState before parent is asked to show it.
        GameState.Instance.CurrentPageBookSelected = indexScript.getPageForUnit(GameState.Instance.ActiveUserUnit);
        parent.goToPage(GameState.Instance.CurrentPageBookSelected);


    }
    public void touchedFlauta(GameObject tocado)
    {

        GameState.Instance.ActiveUserUnit = 12;
        IndexesScript indexScript = new IndexesScript();
        GameState.Instance.CurrentPageBookSelected = indexScript.getPageForUnit(GameState.Instance.ActiveUserUnit);
        parent.goToPage(GameState.Instance.CurrentPageBookSelected);
    }
    public void touchedIndex(GameObject tocado)
    {
        Debug.Log("Tocado index ");


        desselect();
        GameState.Instance.ActiveUserUnit = -1;
        // activeunit is set as well, so the next Update sees no change and keeps this highlight.
        activeunit = -1;
        // Entry 12 belongs to the index button and entry 13 to the activities button.
        minis[12].color = new Color(1, 1, 1, 1);

       
        if (GameState.Instance.ActiveUserLanguaje.Contains("ES_ES"))
        {
            indexBtn.color = new Color(0, 0.28627452f, 0.10980392f, 1);
        }
        else
        {
            indexBtn.color = new Color(0.41960785f, 0.003921569f, 0.29411766f, 1);
        }


        parent.goToIndex();
    }
    public void touchedInteractivos(GameObject tocado)
    {
        Debug.Log("touchedInteractivos ");
        desselect();
        GameState.Instance.ActiveUserUnit = -1;
        activeunit = -1;
        minis[13].color = new Color(1, 1, 1, 1);

        if (GameState.Instance.ActiveUserLanguaje.Contains("ES_ES"))
        {
            actividadesBtn.color = new Color(0, 0.28627452f, 0.10980392f, 1);
        }
        else
        {
            actividadesBtn.color = new Color(0.41960785f, 0.003921569f, 0.29411766f, 1);
        }
    }

    public void goBack()
    {
        // Leaves through fadeController's coroutine, which this component runs.
        StartCoroutine(fadeController.goToScene("AgeSelectorScene"));

    }
    public void goPentagrama()
    {
        // These loads are additive, so the bar's scene stays loaded underneath.
        SceneManager.LoadScene("PentagramaScene", LoadSceneMode.Additive);
    }

    public void goInteractivas()
    {
        SceneManager.LoadScene("ActividadesInteractivasScene", LoadSceneMode.Additive);
    }

    public void goLeyenda() {
        SceneManager.LoadScene("LeyendaScene", LoadSceneMode.Additive);
    }
}
