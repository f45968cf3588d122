/*
 * Runs a target-finding card page in which the player taps touchables that match an objective.
 * Start moves the pages container under the background so that scrolling carries everything
 * together, then shows the background, totals allowed fails and opens the info box. showElements
 * chooses single-target mode when the page has at most one objective and marks that objective's
 * touchables as CorrectOne. Otherwise it uses multi-target mode, where getNewRandomObjetivo
 * repeatedly draws a remaining objective, marks its touchables and removes it from the list.
 * selectedIsCorrect scores each tap, and Update recomputes the goal count every frame and requests
 * the success splash on game over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using tk2dRuntime.TileMap;
using UnityEngine;

public class SeleccionObjetivosScript : ViewerController
{

    public GameObject sprBackground;
    public GameObject objetivosCounter;

    /// <summary>
    /// Reassigned at runtime: the page's objective count in multi-target mode, or the
    /// correct-touchable count or 1 in single-target mode; it feeds SuccessGoals.
    /// </summary>
    public int kNumObjetivosToShow = 6;

    private int zOrder = 0;
    private ElementObjective objetivo;
    /// <summary>
    /// The objective currently shown in multi-target mode; null until the first draw.
    /// </summary>
    private GameObject objetivoPrefab;
    private int fails = 0;
    private bool backgroundScrolling = false;
    /// <summary>
    /// Compared in selectedIsCorrect with the current objective's touchable count when
    /// MarkAllObjectives is set. It is reset to 0 for each new objective or page and written from
    /// outside through CountCorrect.
    /// </summary>
    private int countCorrect = 0;
    private int maxFailsFor3Stars = 1;
    /// <summary>
    /// Whether the last correct tap should move on to another objective.
    /// </summary>
    private bool nextObjective = false;

    private List<Vector3> listAvailablePositions = new List<Vector3>();

    private List<GameObject> listPlaceHoldersSprites = new List<GameObject>();



    // Start is called before the first frame update
    void Start()
    {
        initCard();
        initPages();

        // Reparenting places the page content under the background, so iTween moves of
        // sprBackground carry it along.
        GameObject.Find(kPagesContainerName).transform.parent = sprBackground.transform;

        showBackground();
        calculateMaxFails();
        showInfoBox();





    }


    public override void Update()
    {
        if (SuccessSplashShowing)
        {
            return;
        }


        // On game over the splash is requested and the base update is skipped.
        if (GameState.Instance.getGameOver())
        {
            showExitoSplash();
            return;
        }

        base.Update();

        // Runs every frame after the base update, so SuccessGoals is reset each frame.
        calculateGoals();
    }




    /// <summary>
    /// In single-target mode with MarkAllObjectives, every listed touchable must be found, so an
    /// objective listing 3 ids gives 3 goals; without that flag one hit suffices. In multi-target
    /// mode the goal count is kNumObjetivosToShow, which showElements sets to the page's objective
    /// count.
    /// </summary>
    private void calculateGoals()
    {

        if (HasObjetivoUnico)
        {
            objetivo = currentPage.ListObjectivesPrefabs[0].GetComponent<ObjectiveScript>().Objective;
            if (card.MarkAllObjectives)
            {
                kNumObjetivosToShow = objetivo.ListTouchablesIds.Count;

            }
            else
            {
                kNumObjetivosToShow = 1;
            }
            currentPage.SuccessGoals = kNumObjetivosToShow;
        }
        else
        {
            currentPage.SuccessGoals = kNumObjetivosToShow;
        }

    }


    #region Show

    private void showBackground()
    {

        if (card.ImageBackGround.Length > 0)
        {
            sprBackground.GetComponent<tk2dSprite>().SetSprite(spriteCollectionData, UtilitiesViewers.stringWithoutExtension(card.ImageBackGround));
            sprBackground.GetComponent<tk2dSprite>().GetComponent<MeshRenderer>().enabled = true;
            sprBackground.GetComponent<tk2dSprite>().SortingOrder = -1;
        }

        // Scrolling cards get a collider on the background; the scroll sequence disables it while
        // moving and re-enables it at the end.
        if (HasScroll)
        {
            sprBackground.AddComponent<BoxCollider>();
        }

    }


    /// <summary>
    /// Shows each touchable, links it to this viewer and the controller, records its initial
    /// position as a slot, and shows its label if it has one. On scroll cards the touchables start
    /// hidden until activateContainers. With TouchablesRandom, the recorded slots are then dealt
    /// out at random.
    /// </summary>
    private void showTouchables()
    {

        foreach (GameObject prefab in currentPage.ListTouchablesPrefabs)
        {

            prefab.GetComponent<TouchableScript>().showTouchable();

            zOrder = prefab.GetComponent<tk2dSprite>().SortingOrder;
            prefab.GetComponent<TouchableScript>().viewerController = this;
            prefab.GetComponent<TouchableScript>().MainController = this.controller;

            //la añadimos a la lista de posiciones disponibles
            Vector3 posInitial = new Vector3(prefab.GetComponent<TouchableScript>().Touchable.PosInitialX, prefab.GetComponent<TouchableScript>().Touchable.PosInitialY, 0);
            listAvailablePositions.Add(posInitial);


            if (HasScroll)
            {
                prefab.SetActive(false);
            }

            if (prefab.GetComponent<TouchableScript>().Touchable.Label != null)
            {
                if (prefab.GetComponent<TouchableScript>().Touchable.Label.Count > 0)
                {
                    prefab.GetComponent<TouchableScript>().showLabel();
                }
            }
        }

        Debug.Log("card.TouchablesRandom" + card.TouchablesRandom);

        if (card.TouchablesRandom)
        {
            Debug.Log("card.TouchablesRandom" + card.TouchablesRandom);
            showTouchablesAtRandomPositionsAtPage(currentPage);
        }

    }




    /// <summary>
    /// Single-target setup: shows objective 0 and plays its sound, disables its collider so it
    /// cannot be tapped, and flags every touchable whose Id appears in the objective's list as
    /// CorrectOne.
    /// </summary>
    private void showObjective()
    {

        GameObject prefab = currentPage.ListObjectivesPrefabs[0].GetComponent<ObjectiveScript>().Prefab;
        objetivo = currentPage.ListObjectivesPrefabs[0].GetComponent<ObjectiveScript>().Objective;


        currentPage.ListObjectivesPrefabs[0].GetComponent<ObjectiveScript>().showObjective();
        currentPage.ListObjectivesPrefabs[0].GetComponent<ObjectiveScript>().playSound();
        kNumObjetivosToShow = objetivo.ListTouchablesIds.Count;



        //objetivo se queda opaco e inactivo ( lo "desactivamos" en realimadad...)
        currentPage.ListObjectivesPrefabs[0].gameObject.GetComponent<BoxCollider>().enabled = false;

        //Marcamos los correctos
        if (objetivo.ListTouchablesIds.Count > 0)
        {
            foreach (GameObject prefabToucheable in currentPage.ListTouchablesPrefabs)
            {
                foreach (string identificador in objetivo.ListTouchablesIds)
                {
                    if (prefabToucheable.GetComponent<TouchableScript>().Touchable.Id.Equals(identificador))
                    {
                        prefabToucheable.GetComponent<TouchableScript>().CorrectOne = true;

                    }
                }
            }

        }
        else
        {
            Debug.Log("*** ATENCION!!! HAY UN OBJETIVO SIN TOUCHABLE ASOCIADOS. ESTO ES UN ERROR. ***");
        }
    }


    private void showStatics()
    {
        foreach (GameObject prefab in currentPage.ListStaticsPrefabs)
        {

            prefab.GetComponent<StaticScript>().MainController = this.controller;
            prefab.GetComponent<StaticScript>().showStatics();
            // Keeps x and y and sets z to 1.
            prefab.transform.localPosition = new Vector3(prefab.transform.localPosition.x, prefab.transform.localPosition.y, 1.0f);

        }
    }




    /// <summary>
    /// Buttons also add their initial positions to listAvailablePositions and are hidden on scroll
    /// cards. Because this runs after showTouchables, the random touchable placement never draws
    /// these positions.
    /// </summary>
    private void showButtons()
    {
        foreach (GameObject prefab in currentPage.ListButtonsPrefabs)
        {
            prefab.GetComponent<ButtonScript>().showButton();
            zOrder = prefab.GetComponent<tk2dSprite>().SortingOrder;

            prefab.GetComponent<ButtonScript>().viewerController = this;
            prefab.GetComponent<ButtonScript>().MainController = this.controller;

            //la añadimos a la lista de posiciones disponibles
            Vector3 posInitial = new Vector3(prefab.GetComponent<ButtonScript>().Button.PosInitialX, prefab.GetComponent<ButtonScript>().Button.PosInitialY, 0);
            listAvailablePositions.Add(posInitial);

            if (HasScroll)
            {
                prefab.SetActive(false);
            }

            if (prefab.GetComponent<ButtonScript>().Button.Label != null)
            {
                if (prefab.GetComponent<ButtonScript>().Button.Label.Count > 0)
                {
                    prefab.GetComponent<ButtonScript>().showLabel();
                }
            }

            // The Forward button is kept as buttonNextPage, marked untapped and hidden.
            if (prefab.GetComponent<ButtonScript>().Button.Action.Equals("Forward"))
            {


                buttonNextPage = prefab;
                buttonNextPageTapped = false;

                buttonNextPage.SetActive(false);
            }
        }
    }



    protected override void showElements()
    {
        // setSelectionType must run first, because later steps branch on HasObjetivoUnico.
        setSelectionType();

        listAvailablePositions.Clear();

        showTouchables();

        if (HasObjetivoUnico)
        {
            showObjective();
        }
        else
        {
            // Multi-target mode sets one goal per objective on the page, so 4 objectives give 4.
            kNumObjetivosToShow = currentPage.ListObjectivesPrefabs.Count;
            StartCoroutine(resetObjetivosCounter(0.0f));

            // Pages after the first draw their first objective after 0.5 s here; on the first page
            // clickInfoBox can start it instead.
            if (currentPage.NumPage > 1)
            {

                countCorrect = 0;
                StartCoroutine(showFirstObjetivo(0.5f));
            }


        }

        showStatics();
        showButtons();





    }

    /// <summary>
    /// Starts a chained pan of the background after a 1 s wait. Each iTween.MoveBy names the next
    /// method in oncomplete, so the order is doScroll, scrollToRight, scrollToCenter,
    /// onCompleteScroll. The moves are relative: half a design width right, a full width left, then
    /// half a width right. With width 1024 that is +512, -1024, +512, ending where it began, and
    /// the collider stays off for the whole pan.
    /// </summary>
    private IEnumerator doScroll()
    {
        yield return new WaitForSeconds(1);
        sprBackground.GetComponent<BoxCollider>().enabled = false;

        iTween.MoveBy(
            sprBackground,
            iTween.Hash(
                "x", UtilitiesViewers.getDesignResolutionWidth() * 0.5,
                "y", 0.0f,
                "time", 1.0f,
                "easeType", iTween.EaseType.linear,
                "oncompletetarget", this.gameObject,
                "oncomplete", "scrollToRight"));
    }


    /// <summary>
    /// iTween calls this by its name string, so renaming it breaks the chain.
    /// </summary>
    private void scrollToRight()
    {

        iTween.MoveBy(
            sprBackground,
            iTween.Hash(
                "x", -UtilitiesViewers.getDesignResolutionWidth(),
                "y", 0.0f,
                "time", 2.0f,
                "easeType", iTween.EaseType.linear,
                "oncompletetarget", this.gameObject,
                "oncomplete", "scrollToCenter",
                "delay", 0.5f));
    }

    private void scrollToCenter()
    {

        iTween.MoveBy(
            sprBackground,
            iTween.Hash(
                "x", UtilitiesViewers.getDesignResolutionWidth() * 0.5f,
                "y", 0.0f,
                "time", 1.0f,
                "easeType", iTween.EaseType.linear,
                "oncompletetarget", this.gameObject,
                "oncomplete", "onCompleteScroll",
                "delay", 0.5f));
    }


    /// <summary>
    /// Ends the pan: the collider comes back on, the first objective is shown at once, and the game
    /// is unpaused.
    /// </summary>
    private void onCompleteScroll()
    {

        sprBackground.GetComponent<BoxCollider>().enabled = true;
        StartCoroutine(showFirstObjetivo(0.0f));

        GameState.Instance.setGamePaused(false);

    }

    /// <summary>
    /// Shows every touchable, including those hidden on scroll cards.
    /// </summary>
    private void activateContainers()
    {

        Debug.Log("activateContainers");
        foreach (GameObject prefab in currentPage.ListTouchablesPrefabs)
        {
            prefab.SetActive(true);
        }

    }

    #endregion

    #region Logica

    /// <summary>
    /// Handles one tap and runs to completion inside StartCoroutine, since its only yield is the
    /// final yield break. A wrong tap adds a page fail and plays the fail sound. A right tap plays
    /// the success sound and, in multi-target mode, may advance to another objective.
    /// </summary>
    public IEnumerator selectedIsCorrect(bool correct)
    {
        audioSourceMulti.Pause();

        if (correct)
        {

            playAudioSuccess();

            currentPage.SuccessGoals = kNumObjetivosToShow;

            if (!HasObjetivoUnico)
            {
                nextObjective = true;

                // With MarkAllObjectives an objective is complete only when countCorrect equals
                // its touchable count; 2 of 3 found leaves nextObjective false and keeps the same
                // objective. Without the flag, each correct tap completes one objective.
                if (card.MarkAllObjectives)
                {
                    nextObjective = false;


                    int numObjetivos = objetivoPrefab.GetComponent<ObjectiveScript>().Objective.ListTouchablesIds.Count;

                    foreach (string indetifier in objetivoPrefab.GetComponent<ObjectiveScript>().Objective.ListTouchablesIds)
                    {

                        foreach (GameObject touchablePrefab in currentPage.ListTouchablesPrefabs)
                        {
                            if (touchablePrefab.GetComponent<TouchableScript>().Touchable.Id.Equals(indetifier))
                            {

                            }


                        }
                    }

                    if (countCorrect == numObjetivos)
                    {
                        currentPage.SuccessCounter++;//esto es un apaño para poder consegeir estrella y que cargue la pagina.
                        nextObjective = true;
                    }



                }
                else
                {
                    currentPage.SuccessCounter++;
                }



                // A new objective is drawn only while goals remain: with 3 goals, successes 1 and
                // 2 draw again, but success 3 does not.
                if (currentPage.SuccessGoals > currentPage.SuccessCounter && nextObjective)
                {

                    countCorrect = 0;


                    if (objetivosCounter.activeInHierarchy)
                    {
                        objetivosCounter.GetComponent<ObjetivosCounterScript>().addObjetivoConseguido();
                    }


                    objetivoPrefab.GetComponent<ObjectiveScript>().Found = true;

                    StartCoroutine(getNewRandomObjetivo());
                }
            }
            else
            {

                // In single-target mode each correct tap counts as one success.
                currentPage.SuccessCounter++;
                Debug.Log("SuccessCounter   -------------->    ");

            }
        }
        else
        {

            currentPage.Fails++;
            playAudioFail();
        }

        yield break;
    }

    /// <summary>
    /// Hides the previous objective and picks a random remaining one. After 1.1 s it shows the pick
    /// with its scale effect at its initial x and y, with z -2 and sorting order 5. Every touchable
    /// loses CorrectOne, and only those listed by the new objective get it back and move to z -5.
    /// An empty list makes the indexer throw.
    /// </summary>
    public IEnumerator getNewRandomObjetivo()
    {
        if (objetivoPrefab)
        {
            objetivoPrefab.SetActive(false);
        }

        // The int Random.Range excludes its max, so every remaining objective can be picked.
        int randomIndex = UnityEngine.Random.Range(0, currentPage.ListObjectivesPrefabs.Count);
        objetivoPrefab = currentPage.ListObjectivesPrefabs[randomIndex];

        yield return new WaitForSeconds(1.1f);

        objetivoPrefab.SetActive(true);

        objetivoPrefab.GetComponent<ObjectiveScript>().showObjectiveWithFirstTimeScaleEffect();

        objetivoPrefab.GetComponent<tk2dSprite>().SortingOrder = 5;
        objetivoPrefab.transform.position = new Vector3(
            objetivoPrefab.GetComponent<ObjectiveScript>().Objective.PosInitialX,
            objetivoPrefab.GetComponent<ObjectiveScript>().Objective.PosInitialY,
            -2);


        objetivo = objetivoPrefab.GetComponent<ObjectiveScript>().Objective;

        //restablecemos los touchables
        foreach (GameObject touchable in currentPage.ListTouchablesPrefabs)
        {
            touchable.GetComponent<TouchableScript>().CorrectOne = false;
        }


        //marcar los correctos

        foreach (GameObject prefab in currentPage.ListTouchablesPrefabs)
        {
            foreach (string indetifier in objetivoPrefab.GetComponent<ObjectiveScript>().Objective.ListTouchablesIds)
            {

                if (prefab.GetComponent<TouchableScript>().Touchable.Id.Equals(indetifier))
                {
                    prefab.GetComponent<TouchableScript>().CorrectOne = true;
                    prefab.transform.localPosition = new Vector3(prefab.transform.localPosition.x, prefab.transform.localPosition.y, -5);

                }
            }
        }




        objetivoPrefab.GetComponent<ObjectiveScript>().playSound();

        // Removing the drawn objective keeps it from being drawn again, so the list shrinks with
        // each draw.
        currentPage.ListObjectivesPrefabs.Remove(currentPage.ListObjectivesPrefabs[randomIndex]);

        yield return 0;
    }


    /// <summary>
    /// Each touchable takes a random remaining slot from listAvailablePositions, which is then
    /// removed so no slot is used twice; the slot's x, y and z become the touchable's world
    /// position.
    /// </summary>
    private void showTouchablesAtRandomPositionsAtPage(Page pageItem)
    {



        int index;

        foreach (GameObject prefab in pageItem.ListTouchablesPrefabs)
        {

            Debug.Log("pageItem.ListDraggables: " + pageItem.ListTouchablesPrefabs.Count + ", listAvailablePositions.Count: " + listAvailablePositions.Count);
            index = UnityEngine.Random.Range(0, listAvailablePositions.Count);

            if (index == listAvailablePositions.Count)
            {
                index = listAvailablePositions.Count - 1;
            }

            prefab.transform.position = new Vector3(listAvailablePositions[index].x, listAvailablePositions[index].y, listAvailablePositions[index].z);


            listAvailablePositions.RemoveAt(index);


        }
    }




    /// <summary>
    /// Waits the given delay, then sizes the on-screen counter from currentPage.SuccessGoals, but
    /// only if the counter is active in the hierarchy.
    /// </summary>
    private IEnumerator resetObjetivosCounter(float delay)
    {

        yield return new WaitForSeconds(delay);

        if (objetivosCounter.activeInHierarchy)
        {
            objetivosCounter.GetComponent<ObjetivosCounterScript>().initWithTotalObjetivos(currentPage.SuccessGoals);
        }

    }


    /// <summary>
    /// Draws distinct random indices until the list holds ListDraggablesPrefabs.Count minus
    /// kNumObjetivosToShow of them; 8 draggables with 6 to show give 2 indices. The int Range
    /// excludes its max, so indices run from 0 to Count-2, and any duplicate is discarded and
    /// redrawn.
    /// </summary>
    private List<int> populateRandomDraggablesIndexList()
    {
        Debug.Log("populateRandomDraggablesIndexList");

        List<int> listRandomIndexObjetivos = new List<int>();
        int index;
        bool repeated = false;

        while (listRandomIndexObjetivos.Count != currentPage.ListDraggablesPrefabs.Count - kNumObjetivosToShow)
        {



            index = UnityEngine.Random.Range(0, currentPage.ListDraggablesPrefabs.Count - 1);

            foreach (int indexValue in listRandomIndexObjetivos)
            {
                if (indexValue == index)
                {
                    repeated = true;
                }
            }

            if (!repeated)
            {
                listRandomIndexObjetivos.Add(index);
            }
            else
            {
                repeated = false;
            }
        }

        return listRandomIndexObjetivos;
    }

    /// <summary>
    /// Collects the objects first and removes them afterwards, because removing by index along the
    /// way would shift later entries. With indices 0 and 2 on a three-item list, index 2 would lie
    /// past the end after the first removal. Each removed objective is also destroyed.
    /// </summary>
    private void removeIndexFromObjectivesList(List<int> listIndexes)
    {
        Debug.Log("removeIndexFromObjectivesList");

        List<GameObject> listToDestroy = new List<GameObject>();


        foreach (int index in listIndexes)
        {
            listToDestroy.Add(currentPage.ListObjectivesPrefabs[index]);
        }

        foreach (GameObject toRemove in listToDestroy)
        {

            currentPage.ListObjectivesPrefabs.Remove(toRemove);

            Destroy(toRemove);
        }


    }




    public GameObject getObjetivoPrefab()
    {
        return objetivoPrefab;
    }



    /// <summary>
    /// In single-target mode the target was already shown in showElements, so only the touchables
    /// are shown again.
    /// </summary>
    private IEnumerator showFirstObjetivo(float delay)
    {

        yield return new WaitForSeconds(delay);

        if (HasObjetivoUnico)
        {
            //nada (ya se mostró antes)
        }
        else
        {
            // Multi-target mode draws its objective in a separate coroutine, so its 1.1 s wait
            // does not hold back activateContainers.
            StartCoroutine(getNewRandomObjetivo());
        }

        // The touchables hidden on scroll cards are shown again in both modes.
        activateContainers();




    }

    #endregion



    #region Touch
    public void clickInfoBoxNew()
    {
        clickInfoBox(null);

    }


    public void clickInfoBox(tk2dUIItem item)
    {


        // The first objective is started 0.5 s later only when infoShow is false; the info box is
        // hidden in either case.
        if (!infoShow)
        {
            StartCoroutine(
                showFirstObjetivo(0.5f)
                );
        }

        hideInfoBox();

    }


    #endregion

    #region Fails
    /// <summary>
    /// Uses a fifth of each page's SuccessGoals rounded down. The minimum of 1 for pages with more
    /// than 3 touchables applies only on every second page in listPages order (pages 2, 4, and so
    /// on), because contador starts at 1. With 4 goals and 5 touchables, page 1 adds 0 and page 2
    /// adds 1.
    /// </summary>
    private void calculateMaxFails()
    {

        int successContainers = 0;
        int contador = 1;
        foreach (Page pagina in listPages)
        {
            successContainers = (int)(pagina.SuccessGoals * 0.2f);
            
            
            if (successContainers == 0 && pagina.ListTouchablesPrefabs.Count > 3 && contador %2 == 0)
            {
                successContainers = 1;
            }

            contador++;
            maxFailsFor3Stars += successContainers;
        }
    }

    /// <summary>
    /// Stores and returns stars from the summed page fails: 0 gives 3, 1 gives 2, more gives 1.
    /// success only counts pages and is only logged.
    /// </summary>
    private int calculateStars()
    {
        int fails = 0;
        int success = 0;

        foreach (Page pagina in listPages)
        {
            success++;
            fails += pagina.Fails;
        }

        Debug.Log("Fallos totales: " + fails);
        Debug.Log("totalSuccess totales: " + success);

        if (fails == 0)
        {
            stars = 3;
            return stars;
        }
        else if (fails == 1)
        {
            stars = 2;
            return stars;
        }
        else
        {
            stars = 1;
            return stars;
        }



    }
    #endregion

    public void playAudioSuccess(){
        audioSourceSuccess.Play();
    }

    public void playAudioFail()
    {
	Debug.Log("REPRODUCE SONIDO FALLO");
        audioSourceFail.Play();
    }


    #region GetterSetter

    public int Fails
    {
        get { return fails; }
        set { fails = value; }
    }

    public int CountCorrect
    {
        get { return countCorrect; }
        set { countCorrect = value; }
    }

    public bool isBackgroundScrolling()
    {
        return backgroundScrolling;
    }

    public void setBackgroundScrolling(bool value)
    {
        backgroundScrolling = value;
    }




    #endregion



    public bool isObjetivoUnicoCard()
    {
        return HasObjetivoUnico;

    }

    private void setSelectionType()
    {

        // More than one objective means multi-target mode; zero or one means single-target mode.
        if (currentPage.ListObjectivesPrefabs.Count > 1)
        {
            HasObjetivoUnico = false;
        }
        else
        {
            HasObjetivoUnico = true;

        }
    }

    protected override void showExitoSplash()
    {
        // calculateStars runs twice, once for the log and once for the splash; both runs give the
        // same result because it only reads page fails.
        Debug.Log("showExitoSplash del memory : " + calculateStars());


        StartCoroutine(showExitoSplashWithStarsAndDelay(calculateStars(), 1.5f));



    }


}
