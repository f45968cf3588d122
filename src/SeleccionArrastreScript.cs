/*
 * Runs a drag-and-drop card page. Start builds the card and its pages, hides the counter, totals
 * an allowed-fail figure and shows the info box, while the base class drives page display through
 * the showElements override. showElements sets the page's goal count, then shows the background,
 * containers, buttons, statics and draggables. Draggables either stay at their initial positions,
 * are shuffled among those positions, or appear one at a time in a carousel stepped by
 * nextDraggable and previousDraggable. selectedIsCorrect handles each drop by updating the page's
 * SuccessCounter or Fails and playing sounds, and calculateStars turns the summed fails into the
 * star count for the success splash.
 */
using System.Collections;
using System.Collections.Generic;
using tk2dRuntime.TileMap;
using UnityEngine;

public class SeleccionArrastreScript : ViewerController
{

    private const int kPagesToShow = 0;
    /// <summary>
    /// Overwritten with each shown container's or static's sorting order, so it ends up holding the
    /// last one's.
    /// </summary>
    private int zOrder = 0;
    private int fails = 0;
    /// <summary>
    /// Position in currentPage.ListDraggablesPrefabs of the draggable the carousel is showing; the
    /// stepping methods keep it between 0 and Count-1.
    /// </summary>
    private int index = 0;

    public tk2dSprite sprBackground;
    /// <summary>
    /// Summed over all pages by calculateMaxFails from each page's goal count.
    /// </summary>
    private int maxFailsFor3Stars = 0;

    /// <summary>
    /// Initial positions of the current page's draggables; createDraggale appends them and the
    /// random placement consumes them one by one.
    /// </summary>
    private List<Vector3> listAvailablePositions = new List<Vector3>();
    private List<GameObject> listContainersUsed = new List<GameObject>();
    private List<GameObject> listPlaceHoldersSprites = new List<GameObject>();
    
    /// <summary>
    /// The last button on the page that has an auto-play sound for the active user language; it is
    /// played once the info box closes.
    /// </summary>
    private Element elementAutoSound;


    // Start is called before the first frame update
    void Start()
    {
        initCard();
        initPages();

        // The counter object is hidden and the reference dropped, so this viewer shows no counter.
        counterPrefab.SetActive(false);
        counterPrefab = null;

        calculateMaxFails();
        showInfoBox();

    }



    public override void Update()
    {
        // While the success splash is up, the base update is skipped entirely.
        if (SuccessSplashShowing)
        {
            return;
        }

        base.Update();
    }



    /// <summary>
    /// Counts what a page needs for success. Puzzle cards count currentPage's containers. Arrastre
    /// cards with consumable draggables count the draggables that fit at least one container, so 5
    /// draggables of which 2 have no container ids give 3. Other Arrastre cards count the page's
    /// containers, and any other card type gives 0.
    /// </summary>
    public int getNumGoals(Page itemPagina)
    {
        int numGoals = 0;

        if (card.Type.Equals("Puzzle"))
        {
            numGoals = currentPage.ListContainersPrefabs.Count;
        }


        if (card.Type.Equals("Arrastre"))
        {
            if (card.DraggablesConsumibles)
            {
                foreach (GameObject item in itemPagina.ListDraggablesPrefabs)
                {
                    if (item.GetComponent<DraggableScript>().Draggable.ListContainersIds.Count > 0)
                    {
                        numGoals++;
                    }
                }

            }
            else
            {
                numGoals = itemPagina.ListContainersPrefabs.Count;

            }
        }

        return numGoals;
    }


    #region Show
    protected override void showElements()
    {
        // The goal count is set before anything is drawn.
        currentPage.SuccessGoals = getNumGoals(currentPage);

        // Cleared here because createDraggale appends every draggable's initial position again on
        // each page display.
        listAvailablePositions.Clear();

        showBackground();
        showContainers();
        showButtons();
        showStatics();
        showDraggables();
    }



    private void showBackground()
    {


        // Applies only when the card names a background image; the name is passed without its
        // extension, and sorting order -1 places it under the page's elements.
        if (card.ImageBackGround.Length > 0)
        {
            sprBackground.SetSprite(spriteCollectionData, UtilitiesViewers.stringWithoutExtension(card.ImageBackGround));
            sprBackground.SortingOrder = -1;
            sprBackground.GetComponent<MeshRenderer>().enabled = true;
        }


    }



    /// <summary>
    /// Wires one draggable to the main controller, records its initial position as a slot for
    /// random placement, moves it there and shows it, along with its label when the label list is
    /// non-empty.
    /// </summary>
    private void createDraggale(GameObject prefab)
    {
        prefab.GetComponent<DraggableScript>().MainController = this.controller;

        Vector3 posInitial = new Vector3(prefab.GetComponent<DraggableScript>().Draggable.PosInitialX, prefab.GetComponent<DraggableScript>().Draggable.PosInitialY, 0);
        listAvailablePositions.Add(posInitial);

        prefab.transform.localPosition = posInitial;

        prefab.GetComponent<DraggableScript>().showDraggable();

        if (prefab.GetComponent<DraggableScript>().Draggable.Label != null)
        {
            if (prefab.GetComponent<DraggableScript>().Draggable.Label.Count > 0)
            {
                prefab.GetComponent<DraggableScript>().showLabel();
            }
        }
    }


    /// <summary>
    /// Mostramos los elementos draggables que hay distribuidos por la pagina
    /// </summary>
    private void showDraggables()
    {
        // Carousel mode prepares and then hides every draggable, and shows only one random pick;
        // nextDraggable and previousDraggable step on from that pick.
        if (card.DraggablesCarousel)
        {
            foreach (GameObject prefab in currentPage.ListDraggablesPrefabs)
            {
                createDraggale(prefab);
                prefab.SetActive(false);
            }

            // The int Random.Range excludes the max, so any draggable may be picked first. An empty
            // list makes the indexer throw.
            index = Random.Range(0, currentPage.ListDraggablesPrefabs.Count);
            GameObject prefabMostrar = currentPage.ListDraggablesPrefabs[index];

            prefabMostrar.SetActive(true);

        }
        else
        {
            foreach (GameObject prefab in currentPage.ListDraggablesPrefabs)
            {
                createDraggale(prefab);
            }

            // Puzzle cards are always shuffled; other cards are shuffled only with
            // DraggableRandom.
            if (card.DraggableRandom || card.Type.Equals("Puzzle"))
            {
                showDraggablesAtRandomPositionsAtPage(currentPage);
            }
        }
    }



    private void showContainers()
    {

        foreach (GameObject prefab in currentPage.ListContainersPrefabs)
        {
            prefab.GetComponent<ContainerScript>().showContainer();
            zOrder = prefab.GetComponent<tk2dSprite>().SortingOrder;
        }
    }




    private void showStatics()
    {
        foreach (GameObject prefab in currentPage.ListStaticsPrefabs)
        {
            prefab.GetComponent<StaticScript>().showStatics();
            zOrder = prefab.GetComponent<tk2dSprite>().SortingOrder;
        }
    }



    /// <summary>
    /// Mostramos los botones de navegacion
    /// </summary>
    private void showButtons()
    {
        foreach (GameObject prefab in currentPage.ListButtonsPrefabs)
        {
            // Each button gets the controller before it is shown.
            prefab.GetComponent<ButtonScript>().MainController = this.controller;
            prefab.GetComponent<ButtonScript>().showButton();

            // A later matching button replaces an earlier one, so only one auto sound is kept per
            // page.
            if (prefab.GetComponent<ButtonScript>().Button.AutoSound.ContainsKey(GameState.Instance.ActiveUserLanguaje)) {
                elementAutoSound = prefab.GetComponent<ButtonScript>().Button;
            }
        }
    }


    /// <summary>
    /// Hides the current carousel draggable unless it already sits on a container, then advances
    /// with wrap-around: with 4 draggables, index 3 steps to 4 and wraps to 0.
    /// </summary>
    public void nextDraggable() {



        GameObject prefabOcultar = currentPage.ListDraggablesPrefabs[index];

        if (!prefabOcultar.GetComponent<DraggableScript>().IsPlacedOnContainer) { 
               prefabOcultar.SetActive(false);
        }

        index++;
        if (index == currentPage.ListDraggablesPrefabs.Count) { 
            index = 0;
        }

        prefabOcultar = currentPage.ListDraggablesPrefabs[index];
        prefabOcultar.SetActive(true);

    }
    /// <summary>
    /// Mirror of nextDraggable: index 0 steps to -1 and wraps to Count-1, which is 3 with 4
    /// draggables.
    /// </summary>
    public void previousDraggable() {
        GameObject prefabOcultar = currentPage.ListDraggablesPrefabs[index];

        if (!prefabOcultar.GetComponent<DraggableScript>().IsPlacedOnContainer) { 

                prefabOcultar.SetActive(false);
        }

        index--;
        if (index == -1) { 
            index = currentPage.ListDraggablesPrefabs.Count -1;
        }
        prefabOcultar = currentPage.ListDraggablesPrefabs[index];
        prefabOcultar.SetActive(true);

    }

    #endregion
        

    #region Logica

    /// <summary>
    /// Gives each draggable a distinct random slot from listAvailablePositions and removes the slot
    /// after use, so no two draggables share one. This relies on the list holding one position per
    /// draggable, as createDraggale builds it.
    /// </summary>
    private void showDraggablesAtRandomPositionsAtPage(Page pageItem)
    {

        int index;

        foreach (GameObject prefab in pageItem.ListDraggablesPrefabs)
        {
            Debug.Log("pageItem.ListDraggables: " + pageItem.ListDraggablesPrefabs.Count + ", listAvailablePositions.Count: " + listAvailablePositions.Count);
            index = Random.Range(0, listAvailablePositions.Count);

            if (index == listAvailablePositions.Count) {
                index = listAvailablePositions.Count - 1;
            }

            prefab.GetComponent<DraggableScript>().showDraggableAtPosition(listAvailablePositions[index]);
            listAvailablePositions.RemoveAt(index);


        }
    }




    /// <summary>
    /// Duplica un elemento draggable sobre su posición inicial cuando 
    /// el elemento que es draggado es erroneo
    /// </summary>
    /// <param name="draggable"></param>
    private void duplicateElement(GameObject draggable)
    {

        // The copy keeps the place where the wrong drop landed, but dragging, UI input and its
        // collider are switched off, so it stays as an inert marker under the same parent.
        GameObject duplicate = Instantiate(draggable);

        duplicate.GetComponent<tk2dUIDragItem>().enabled = false;
        duplicate.GetComponent<tk2dUIItem>().enabled = false;
        duplicate.GetComponent<BoxCollider>().enabled = false;

        duplicate.transform.parent = draggable.transform.parent;

        // The original gets its sprite reset to the draggable's image, goes back to its initial
        // position and can be dragged again.
        draggable.gameObject.GetComponent<tk2dSprite>().SetSprite(UtilitiesViewers.stringWithoutExtension(draggable.GetComponent<DraggableScript>().Draggable.ImageName));

        Vector3 posInitial = new Vector3(draggable.GetComponent<DraggableScript>().Draggable.PosInitialX, draggable.GetComponent<DraggableScript>().Draggable.PosInitialY, 0);
        draggable.transform.localPosition = posInitial;

        draggable.GetComponent<tk2dUIDragItem>().enabled = true;




    }


    /// <summary>
    /// Handles one drop; correct counts a success, and movedToContainer tells a drop on a wrong
    /// container apart from a release elsewhere. Its only yield is a yield break, so the whole body
    /// runs inside the StartCoroutine call.
    /// </summary>
    public IEnumerator selectedIsCorrect(bool correct, GameObject draggable, bool movedToContainer)
    {

        if (correct)
        {
            currentPage.SuccessCounter++;

            draggable.GetComponent<tk2dUIDragItem>().enabled = true;

            //EFECTOS DRAGGABLE
            draggable.GetComponent<DraggableScript>().audioSourceSound.Stop();


            playAudioSuccess();

            // The draggable's success sound plays only when one exists for the active user
            // language.
            if (draggable.GetComponent<DraggableScript>().Draggable.SuccessSound.ContainsKey(GameState.Instance.ActiveUserLanguaje))
                draggable.GetComponent<DraggableScript>().playSound();

            draggable.GetComponent<DraggableScript>().txtLabel.gameObject.SetActive(true);

            //si estamos en modo PUZLE "escondemos" el draggable
            if (Card.Type.Equals("Puzzle"))
                draggable.SetActive(false);




            // With consumable draggables, a correct piece loses dragging, UI input and its
            // collider and can no longer be moved; otherwise it stays draggable.
            if (!card.DraggablesConsumibles)
            {
                //nada
            }
            else
            {
                draggable.GetComponent<tk2dUIDragItem>().enabled = false;
                draggable.GetComponent<tk2dUIItem>().enabled = false;
                draggable.GetComponent<BoxCollider>().enabled = false;
                Debug.Log("Deshabilito todo");





            }





        }
        else
        {

            // A drop on a wrong container plays the fail sound; a drop elsewhere plays the bounce
            // sound only if the draggable's own audio is silent.
            if (movedToContainer)
                playAudioFail();

            else
            if (!draggable.GetComponent<DraggableScript>().audioSourceSound.isPlaying)
                playAudioBounce();
                

            // Only drops on a wrong container count as fails.
            if (movedToContainer)
            {
                currentPage.Fails++;

                if (card.ErrorEnabled)
                {
                    // With ErrorEnabled the coroutine ends after duplicating, so the
                    // ReturnDraggable animation below is skipped.
                    duplicateElement(draggable);
                    yield break;
                }
                else
                {
                    Debug.Log("Fallos en la pagina: " + currentPage.Fails);
                }
            }


            if (card.ReturnDraggable)
            {
                // Sends the piece back over 0.5 s.
                draggable.GetComponent<DraggableScript>().effectMoveToInitialPosition(0.5f);
            }



        }
    }



    /// <summary>
    /// Adds, for every page, a fifth of its SuccessGoals rounded down, raised to 1 when the page
    /// holds more than 3 draggables. So 7 goals give 1, 12 give 2, and 4 goals with 5 draggables
    /// give 1 instead of 0. It reads SuccessGoals as they stand when called.
    /// </summary>
    private void calculateMaxFails()
    {
        int successContainers = 0;
        foreach (Page pagina in listPages)
        {
            successContainers = (int)(pagina.SuccessGoals * 0.2f);
            if (successContainers == 0 && pagina.ListDraggablesPrefabs.Count > 3) {
                successContainers = 1;
            }


            maxFailsFor3Stars += successContainers;
        }
    }


    /// <summary>
    /// Sums Fails over all pages and stores the result in stars: no fails gives 3, exactly one
    /// gives 2, two or more give 1. The draggable total is only logged.
    /// </summary>
    private int calculateStars()
    {

        int fallos = 0;
        int arrastrables = 0;
        int aciertos = 0;

        foreach (Page pagina in listPages)
        {
            fallos += pagina.Fails;
            arrastrables += pagina.ListDraggablesPrefabs.Count;
        }

        Debug.Log("Fallos totales: " + fallos + ", arrastravles: " + arrastrables + ", aciertos: " + aciertos);



        if (fallos == 0)
        {
            stars = 3;
            return stars;
        }
        else if (fallos == 1)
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

    protected override void showExitoSplash()
    {
        // Stars are computed when the splash is requested, and the splash appears after 1.5 s.
        StartCoroutine(showExitoSplashWithStarsAndDelay(calculateStars(), 1.5f));
    }



    #endregion

    #region PublicMethod

    public List<GameObject> getListContainersUsed()
    {
        // Returns the list itself, so callers share this viewer's instance.
        return listContainersUsed;
    }


    #endregion


    #region Touch

    public void clickInfoBoxNew()
    {
        // Entry point for callers that have no tk2dUIItem.
        clickInfoBox(null);
    }



    public void clickInfoBox(tk2dUIItem item)
    {

        // Closing the info box is what starts the page's auto sound.
        hideInfoBox();

        checkElementsAutoSound();



    }

    private void checkElementsAutoSound()
    {
        // Nothing plays when no button on the page had an auto sound for the active language;
        // otherwise the base class loads and plays it.
        if (elementAutoSound != null)
        {
            Debug.Log("checkElementsAutoSound" + elementAutoSound.AutoSound[GameState.Instance.ActiveUserLanguaje.ToUpper()]);
            StartCoroutine(
                base.loadSoundType(elementAutoSound, elementAutoSound.AutoSound)
            );
        }
    }

    #endregion

    public void playAudioSuccess()
    {
	Debug.Log("playAudioSuccess...");
	audioSourceSuccess.Play();
    }

    public void playAudioFail()
    {
	Debug.Log("playAudioFail...");
        audioSourceFail.Play();
    }


    public void playAudioBounce()
    {
	Debug.Log("playAudioBounce...");
        audioSourceBounce.Play();
    }


    #region Getter_Setter


        public int Fails
    {
        // Reads and writes this viewer's own fails field; the per-page counts used for stars are
        // kept in Page.Fails.
        get { return fails; }
        set { fails = value; }
    }








    #endregion

}
