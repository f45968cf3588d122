using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Base de los visores de fichas (arrastrar, seleccionar objetivos): carga la ficha activa y crea
/// los elementos de sus páginas, muestra el enunciado, pasa de página cuando la actual está
/// resuelta y, al final, muestra y guarda las estrellas.
/// </summary>
public abstract class ViewerController : MonoBehaviour
{
    public const string kPagesContainerName = "PagesContainer";

    // Inspector
    public GameObject controller;
    public GameObject counterPrefab;
    public GameObject infoBox;
    public Text txtInfoBox;
    public GameObject successSplash;
    public List<GameObject> splashStars = new List<GameObject>();
    public AudioSource audioSourceSuccess;
    public AudioSource audioSourceFail;
    public AudioSource audioSourceBounce;
    public AudioSource audioSourceMulti;

    // Estado de la ficha
    public Card card;
    public List<Page> listPages;
    public Page currentPage;
    public tk2dSpriteCollectionData spriteCollectionData;
    public int stars;
    public bool infoShow;
    public bool SuccessSplashShowing;
    public bool HasScroll;
    public bool HasObjetivoUnico;
    public GameObject buttonNextPage;
    public bool buttonNextPageTapped;

    private string cardFolder;
    private List<GameObject> pageObjects = new List<GameObject>();

    public Card Card
    {
        get { return card; }
    }

    protected abstract void showElements();

    protected abstract void showExitoSplash();

    /// <summary>
    /// La ficha activa (GameState.CurrenCard) y las imágenes de su carpeta.
    /// </summary>
    public void initCard()
    {
        card = GameState.Instance.CurrenCard;
        cardFolder = GameState.Instance.CurrentNotebookFolder + "/" + card.FolderName;
        spriteCollectionData = new tk2dSpriteCollectionData(cardFolder);
        listPages = card.Pages;
        HasScroll = card.Scroll;
        Debug.Log("initCard " + card.FolderName + " (" + card.Type + "), paginas: " + listPages.Count);
    }

    /// <summary>
    /// Crea los elementos de cada página, ocultos, bajo kPagesContainerName (un objeto "Page_N" por
    /// página) y muestra la primera.
    /// </summary>
    public void initPages()
    {
        Transform pagesContainer = new GameObject(kPagesContainerName).transform;
        for (int i = 0; i < listPages.Count; i++)
        {
            Page page = listPages[i];
            GameObject pageObject = new GameObject("Page_" + (i + 1));
            pageObject.transform.SetParent(pagesContainer, false);
            pageObject.SetActive(false);
            pageObjects.Add(pageObject);

            page.NumPage = i + 1;
            page.SuccessGoals = 0;
            page.SuccessCounter = 0;
            page.Fails = 0;
            page.ListContainersPrefabs = createElements(page.Containers, "Container", pageObject, (go, e) => go.AddComponent<ContainerScript>().Container = e);
            page.ListStaticsPrefabs = createElements(page.Statics, "Static", pageObject, (go, e) => go.AddComponent<StaticScript>().Static = e);
            page.ListButtonsPrefabs = createElements(page.Buttons, "Button", pageObject, (go, e) => go.AddComponent<ButtonScript>().Button = e);
            page.ListTouchablesPrefabs = createElements(page.Touchables, "Touchable", pageObject, (go, e) => go.AddComponent<TouchableScript>().Touchable = e);
            page.ListDraggablesPrefabs = createElements(page.Draggables, "Draggable", pageObject, (go, e) =>
            {
                go.AddComponent<tk2dUIDragItem>();
                go.AddComponent<AudioSource>();
                go.AddComponent<DraggableScript>().Draggable = e;
            });
            page.ListObjectivesPrefabs = createElements(page.Objectives, "Objective", pageObject, (go, e) =>
            {
                ObjectiveScript objective = go.AddComponent<ObjectiveScript>();
                objective.Objective = e;
                objective.Prefab = go;
                objective.MainController = controller;
            });
        }
        if (listPages.Count > 0)
        {
            showPage(0);
        }
    }

    // Un objeto oculto por elemento, "<Tipo>_<Id>", en su posición, con su imagen, colisionador,
    // item táctil, una etiqueta (Text hijo) y su script.
    private List<GameObject> createElements<T>(List<T> elements, string kind, GameObject pageObject, Action<GameObject, T> addScript) where T : Element
    {
        List<GameObject> prefabs = new List<GameObject>();
        foreach (T element in elements)
        {
            GameObject go = new GameObject(kind + "_" + element.Id);
            go.SetActive(false);
            go.transform.SetParent(pageObject.transform, false);
            go.transform.localPosition = new Vector3(element.PosInitialX, element.PosInitialY, 0);
            go.AddComponent<tk2dSprite>().SetSprite(spriteCollectionData, UtilitiesViewers.stringWithoutExtension(element.ImageName));
            go.AddComponent<BoxCollider>();
            go.AddComponent<tk2dUIItem>();
            new GameObject("Label").AddComponent<Text>().transform.SetParent(go.transform, false);
            addScript(go, element);
            prefabs.Add(go);
        }
        return prefabs;
    }

    // Oculta la página actual y muestra la de ese índice
    private void showPage(int index)
    {
        if (currentPage != null)
        {
            pageObjects[currentPage.NumPage - 1].SetActive(false);
        }
        currentPage = listPages[index];
        buttonNextPage = null;
        buttonNextPageTapped = false;
        pageObjects[index].SetActive(true);
        Debug.Log("Pagina " + currentPage.NumPage + " de " + listPages.Count);

        showElements();
    }

    /// <summary>
    /// Página resuelta (SuccessCounter llega a SuccessGoals): con botón Forward se espera a que lo
    /// toquen; después la página siguiente o, tras la última, el splash de estrellas.
    /// </summary>
    public virtual void Update()
    {
        if (currentPage == null || SuccessSplashShowing || GameState.Instance.isGamePaused())
        {
            return;
        }
        if (currentPage.SuccessGoals <= 0 || currentPage.SuccessCounter < currentPage.SuccessGoals)
        {
            return;
        }
        if (buttonNextPage != null && !buttonNextPageTapped)
        {
            buttonNextPage.SetActive(true);
            return;
        }
        if (currentPage.NumPage < listPages.Count)
        {
            showPage(currentPage.NumPage);
        }
        else
        {
            showExitoSplash();
        }
    }

    #region InfoBox

    public void showInfoBox()
    {
        txtInfoBox.text = UtilitiesViewers.getLanguageValue(card.Statement) ?? "";
        infoBox.SetActive(true);
        GameState.Instance.setGamePaused(true);
        // En una ficha con Scroll el fondo se desplaza con la ficha; onCompleteScroll del visor muestra el primer objetivo.
        if (HasScroll && !infoShow)
        {
            infoShow = true;
            StartCoroutine("doScroll");
        }
    }

    public void hideInfoBox()
    {
        infoBox.SetActive(false);
        infoShow = true;
        GameState.Instance.setGamePaused(false);
    }

    #endregion

    /// <summary>
    /// Reproduce el sonido del idioma activo (un fichero de la carpeta de la ficha) en
    /// audioSourceMulti, o en la fuente que se indique.
    /// </summary>
    public IEnumerator loadSoundType(Element element, Dictionary<string, string> sounds, AudioSource source = null)
    {
        string file = UtilitiesViewers.getLanguageValue(sounds);
        if (string.IsNullOrEmpty(file))
        {
            yield break;
        }
        WWW www = new WWW("file://" + cardFolder + "/" + file);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("loadSoundType " + element.Id + ": " + www.error);
            yield break;
        }
        if (source == null)
        {
            source = audioSourceMulti;
        }
        source.clip = www.GetAudioClip(false);
        source.Play();
        Debug.Log("loadSoundType " + element.Id + ": " + file);
    }

    /// <summary>
    /// Tras la espera guarda las estrellas de la ficha y muestra el splash con ellas.
    /// </summary>
    public IEnumerator showExitoSplashWithStarsAndDelay(int stars, float delay)
    {
        SuccessSplashShowing = true;
        yield return new WaitForSeconds(delay);

        new DBManager().saveScore(GameState.Instance.CurrentNotebookCode, GameState.Instance.CurrentSheetCode, stars);
        Debug.Log("Ficha " + GameState.Instance.CurrentSheetCode + " terminada: " + stars + " estrellas");

        for (int i = 0; i < splashStars.Count; i++)
        {
            splashStars[i].SetActive(i < stars);
        }
        successSplash.SetActive(true);
    }

    // Botón volver del splash
    public void clickBackSplash()
    {
        SceneManager.LoadScene("PrinvipalViewerScene");
    }
}
