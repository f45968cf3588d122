/*
 * Opens one of the demo book's two cards through the activities list and plays it with scripted
 * drags, taps and waits, checking piece positions, fail and success counters, sounds named in the
 * log, the target shown at each moment and the stars saved through DBManager. OpenCard's callback
 * alters the Card held in GameState between the tap and the half-second run, so one set of content
 * covers error pieces, random starts, the carousel, puzzles, mark-all targets and scrolling. Drag
 * and Select return whichever viewer script is running.
 */
using UnityEngine;
using UnityEngine.UI;

// The card viewers of the demo book: 3F1 (drag, two pages: d1 -> c1 at (-200, 100), d2 -> c2 at (200, 100),
// d3 unlinked; d4 -> c4, d5 -> c3) and 3F2 (targets o1 -> t1, o2 -> t3, a Forward button).
public class CardViewerTests : GameTest
{
    /// <summary>
    /// Looked up at each access, so they follow the viewer of the scene now loaded.
    /// </summary>
    static SeleccionArrastreScript Drag { get { return UnityEngine.Object.FindObjectOfType<SeleccionArrastreScript>(); } }
    static SeleccionObjetivosScript Select { get { return UnityEngine.Object.FindObjectOfType<SeleccionObjetivosScript>(); } }

    // Card K of the activities list, its content changed in memory before its scene starts
    void OpenCard(int k, System.Action<Card> change = null)
    {
        OpenDemoBook();
        Run("UpperBar goInteractivas");
        Program.Run("Cancion(Clone)#" + k + " clickSong");
        change?.Invoke(GameState.Instance.CurrenCard);
        PlayerLoop.RunSeconds(0.5f);
    }

    static string At(string name)
    {
        // World position rounded to whole units, e.g. (-199.6, 100.4) gives "-200,100"; Math.Round
        // sends halves to the even number, so 0.5 gives 0.
        Vector3 p = Program.Find(name).transform.position;
        return System.Math.Round(p.x) + "," + System.Math.Round(p.y);
    }

    int Count(string line)
    {
        // Text found twice splits the log into three parts, giving 2; the count covers everything
        // logged so far.
        return log.ToString().Split(line).Length - 1;
    }

    static int SavedStars(string sheet)
    {
        // In these tests 0, 1 or 2 fails read back as 3, 2 or 1 stars.
        return new DBManager().getScore("3", sheet).Stars;
    }

    [Fact]
    public void TheInfoBoxShowsTheStatementHoldsThePageAndItsTapPlaysTheAutoSound()
    {
        OpenCard(1);
        Assert.Equal("Arrossega cada nota a la seua caixa.", Find<Text>("txtInfoBox").text);
        // Both pieces reach their containers while the info box is up, which ends page 1, yet the
        // page stays 1 until the box is tapped.
        Run("drag Draggable_d1 -200 100", "drag Draggable_d2 200 100");
        Assert.Equal(1, Drag.currentPage.NumPage);
        Run("Viewer clickInfoBoxNew");
        Assert.Null(GameObject.Find("InfoBox"));
        Assert.Contains("loadSoundType b1: enunciat.wav", log.ToString());
        Assert.Equal(2, Drag.currentPage.NumPage);
    }

    [Fact]
    public void ARightDropSnapsAndLocksAConsumablePieceAndAWrongOneFailsAndGoesHome()
    {
        OpenCard(1);
        // d1 on c2's spot is wrong: one fail sound and one fail, and after half a second d1 is
        // back at its start, (-250, -200).
        Run("Viewer clickInfoBoxNew", "drag Draggable_d1 200 100", "wait 0.5");
        Assert.Equal(1, Count("playAudioFail..."));
        Assert.Equal(1, Drag.currentPage.Fails);
        Assert.Equal("-250,-200", At("Draggable_d1"));
        // A drop 20 units off c1 still counts and snaps d1 to c1's centre, with the success sound
        // and d1's own sound.
        Run("drag Draggable_d1 -180 120");
        Assert.Equal(1, Count("playAudioSuccess..."));
        Assert.Contains("loadSoundType d1: negra.wav", log.ToString());
        Assert.Equal("-200,100", At("Draggable_d1"));
        // A placed consumable piece is locked where it is.
        Run("drag Draggable_d1 0 -200");
        Assert.Equal("-200,100", At("Draggable_d1"));
        Assert.Equal(1, Drag.currentPage.SuccessCounter);
    }

    [Fact]
    public void PagesAdvanceAndTheFailsOfAllPagesGiveTheStarsSavedAndShownInTheList()
    {
        OpenCard(1);
        Run("Viewer clickInfoBoxNew", "drag Draggable_d1 200 100", "drag Draggable_d1 -200 100", "drag Draggable_d2 200 100");
        Assert.Equal(2, Drag.currentPage.NumPage);
        Assert.Null(GameObject.Find("Draggable_d1"));
        // d4's first drop at (-200, 100) lands on c3, which belongs to d5, so it fails; two fails
        // in all, one per page, give one star.
        Run("drag Draggable_d4 -200 100", "drag Draggable_d4 200 100", "drag Draggable_d5 -200 100", "wait 2");
        Assert.NotNull(GameObject.Find("Star1"));
        Assert.Null(GameObject.Find("Star2"));
        Assert.Equal(1, SavedStars("3F1"));
        Run("Viewer clickBackSplash");
        CancipnPlaceholderScript item = Find<CancipnPlaceholderScript>("Cancion(Clone)#1");
        Assert.True(item.estrella1.activeSelf);
        Assert.False(item.estrella2.activeSelf);
    }

    [Fact]
    public void WithErrorEnabledAWrongPieceIsLeftBehindLockedAndAFreshOneWaitsAtHome()
    {
        // A wrong drop leaves a disabled clone of the piece where it fell, while the original goes
        // home.
        OpenCard(1, c => c.ErrorEnabled = true);
        Run("Viewer clickInfoBoxNew", "drag Draggable_d1 210 90");
        Assert.Equal("210,90", At("Draggable_d1(Clone)"));
        Assert.False(Find<tk2dUIItem>("Draggable_d1(Clone)").enabled);
        Assert.Equal("-250,-200", At("Draggable_d1"));
        Run("drag Draggable_d1 -200 100");
        Assert.Equal(1, Drag.currentPage.Fails);
        Assert.Equal(1, Drag.currentPage.SuccessCounter);
        // Moving the pages container moves the start spots with it: d3 returns to 260, its start x
        // of 250 plus the shift of 10.
        Program.Find("PagesContainer").transform.position = new Vector3(10, 0, 0);
        Run("drag Draggable_d3 210 100");
        Assert.Equal("260,-200", At("Draggable_d3"));
    }

    [Fact]
    public void RandomStartPlacesShuffleThePiecesOverTheirOwnSpots()
    {
        OpenCard(1, c =>
        {
            c.DraggableRandom = true;
            // Seeding inside the callback, before any frame runs, fixes the shuffle; with seed 2
            // d1 ends off its own start.
            UnityEngine.Random.InitState(2);
        });
        string[] places = { At("Draggable_d1"), At("Draggable_d2"), At("Draggable_d3") };
        // Sorted by x the places are still the three start spots, so the pieces are only permuted
        // among them.
        Assert.Equal(new[] { "-250,-200", "0,-200", "250,-200" }, places.OrderBy(p => int.Parse(p.Split(',')[0])));
        Assert.NotEqual("-250,-200", places[0]);
    }

    [Fact]
    public void TheCarouselShowsOnePieceAtATimeKeepsPlacedOnesAndWraps()
    {
        OpenCard(1, c =>
        {
            c.DraggablesCarousel = true;
            UnityEngine.Random.InitState(1);
        });
        Run("Viewer clickInfoBoxNew");
        Assert.Equal(new[] { "Draggable_d1" }, Drag.currentPage.ListDraggablesPrefabs.Where(d => d.activeSelf).Select(d => d.name));
        // A placed piece stays active while nextDraggable brings d2.
        Run("drag Draggable_d1 -200 100", "Viewer nextDraggable");
        Assert.Equal(new[] { "Draggable_d1", "Draggable_d2" }, Drag.currentPage.ListDraggablesPrefabs.Where(d => d.activeSelf).Select(d => d.name));
        // Two steps back from d2 reach d1 and then wrap to the last piece, d3.
        Run("Viewer previousDraggable", "Viewer previousDraggable");
        Assert.Equal(new[] { "Draggable_d1", "Draggable_d3" }, Drag.currentPage.ListDraggablesPrefabs.Where(d => d.activeSelf).Select(d => d.name));
    }

    [Fact]
    public void APuzzleHidesEachRightPieceAndWithoutFailsGivesThreeStars()
    {
        OpenCard(1, c =>
        {
            c.Type = "Puzzle";
            c.DraggablesConsumibles = false;
        });
        Run("Viewer clickInfoBoxNew", "drag Draggable_d1 -200 100");
        Assert.Null(GameObject.Find("Draggable_d1"));
        // Four right drops and no fail save three stars.
        Run("drag Draggable_d2 200 100", "drag Draggable_d4 200 100", "drag Draggable_d5 -200 100", "wait 2");
        Assert.Equal(3, SavedStars("3F1"));
    }

    [Fact]
    public void OneTargetIsFoundWithOneTapCountsWrongTapsAndWaitsForTheForwardButton()
    {
        // The single target left is o1, found by tapping t1.
        OpenCard(2, c => c.Pages[0].Objectives.RemoveAt(1));
        Assert.NotNull(GameObject.Find("Objective_o1"));
        Assert.Equal("flauta", Select.audioSourceMulti.clip.name);
        Run("Viewer clickInfoBoxNew", "tap Touchable_t2");
        Assert.Equal(1, Count("REPRODUCE SONIDO FALLO"));
        Assert.Null(GameObject.Find("Button_b1"));
        // The success splash waits until the Forward button is tapped; the one wrong tap then
        // costs one star.
        Run("tap Touchable_t1", "wait 2");
        Assert.NotNull(GameObject.Find("Button_b1"));
        Assert.False(Select.SuccessSplashShowing);
        Run("tap Button_b1", "wait 2");
        Assert.Equal(2, SavedStars("3F2"));
    }

    [Fact]
    public void WithMarkAllObjectivesEveryTouchableOfTheTargetIsNeededOnceEach()
    {
        OpenCard(2, c =>
        {
            c.MarkAllObjectives = true;
            c.Pages[0].Objectives.RemoveAt(1);
            c.Pages[0].Objectives[0].ListTouchablesIds.Add("t3");
        });
        // A second tap on the already found t1 neither completes the target nor counts as a fail.
        Run("Viewer clickInfoBoxNew", "tap Touchable_t1", "tap Touchable_t1");
        Assert.Null(GameObject.Find("Button_b1"));
        Run("tap Touchable_t3");
        Assert.NotNull(GameObject.Find("Button_b1"));
        Assert.Equal(0, Select.currentPage.Fails);
    }

    [Fact]
    public void SeveralTargetsAreDrawnOneByOneWithTheCounterUntilNoneIsLeft()
    {
        OpenCard(2);
        Run("Viewer clickInfoBoxNew", "wait 1.5");
        Assert.Equal("0 / 2", Find<Text>("ObjetivosCounter").text);
        ObjectiveScript first = Select.getObjetivoPrefab().GetComponent<ObjectiveScript>();
        // If o1 came first, the other target's touchable is t3, else t1.
        string other = first.Objective.Id == "o1" ? "t3" : "t1";
        Run("tap Touchable_" + other, "tap Touchable_" + first.Objective.ListTouchablesIds[0], "wait 1.5");
        Assert.Equal(1, Select.currentPage.Fails);
        Assert.Equal("1 / 2", Find<Text>("ObjetivosCounter").text);
        Assert.False(first.gameObject.activeSelf);
        Assert.Equal(other, Select.getObjetivoPrefab().GetComponent<ObjectiveScript>().Objective.ListTouchablesIds[0]);
        GameObject last = Select.getObjetivoPrefab();
        // The last target found stays drawn and active, and the Forward button appears.
        Run("tap Touchable_" + other, "wait 2");
        Assert.Same(last, Select.getObjetivoPrefab());
        Assert.True(last.activeSelf);
        Assert.NotNull(GameObject.Find("Button_b1"));
    }

    [Fact]
    public void AScrollCardPansOnceWithTheCardThenShowsItsTargetsOneByOneToTheSplash()
    {
        OpenCard(2, c =>
        {
            c.Scroll = true;
            c.Pages[0].Buttons.Clear();
        });
        // Two seconds in, the background is still panning and no target is drawn.
        Run("Viewer clickInfoBoxNew", "wait 2");
        Assert.NotEqual(0, Select.sprBackground.transform.position.x);
        Assert.Null(Select.getObjetivoPrefab());
        Run("wait 4");
        Assert.Equal(0, Select.sprBackground.transform.position.x, 2);
        GameObject first = Select.getObjetivoPrefab();
        Assert.Single(UnityEngine.Object.FindObjectsOfType<ObjectiveScript>());
        Run("tap Touchable_" + first.GetComponent<ObjectiveScript>().Objective.ListTouchablesIds[0], "wait 1.5");
        Assert.Equal("1 / 2", Find<Text>("ObjetivosCounter").text);
        // With no buttons the second find leads straight to the success splash.
        Run("tap Touchable_" + Select.getObjetivoPrefab().GetComponent<ObjectiveScript>().Objective.ListTouchablesIds[0], "wait 2");
        Assert.True(Select.SuccessSplashShowing);
        Assert.Equal(3, SavedStars("3F2"));
    }

    [Fact]
    public void AOneTargetScrollCardShowsItsTouchablesAfterThePan()
    {
        OpenCard(2, c =>
        {
            c.Scroll = true;
            c.Pages[0].Objectives.RemoveAt(1);
        });
        // The six-second wait covers the pan before t1 is tapped.
        Run("Viewer clickInfoBoxNew", "wait 6", "tap Touchable_t1", "wait 2");
        Assert.NotNull(GameObject.Find("Button_b1"));
    }

    [Fact]
    public void WithMarkAllObjectivesTheNextTargetComesOnlyOnceTheCurrentOneIsComplete()
    {
        OpenCard(2, c =>
        {
            c.MarkAllObjectives = true;
            c.Pages[0].Objectives[0].ListTouchablesIds.Add("t2");
            c.Pages[0].Objectives[1].ListTouchablesIds.Add("t4");
        });
        Run("Viewer clickInfoBoxNew", "wait 1.5");
        GameObject first = Select.getObjetivoPrefab();
        List<string> ids = first.GetComponent<ObjectiveScript>().Objective.ListTouchablesIds;
        // The touchables are tapped in list order, the original one first and then the added one.
        Run("tap Touchable_" + ids[0], "wait 1.5");
        Assert.Same(first, Select.getObjetivoPrefab());
        Run("tap Touchable_" + ids[1], "wait 1.5");
        Assert.NotSame(first, Select.getObjetivoPrefab());
    }

    [Fact]
    public void GoalsAreTheLinkedPiecesOfAConsumableDragCardElseTheContainers()
    {
        // Linking d3 to c1 gives page 1 three linked pieces, the goal count of a consumable drag
        // card.
        OpenCard(1, c => c.Pages[0].Draggables[2].ListContainersIds.Add("c1"));
        Assert.Equal(3, Drag.currentPage.SuccessGoals);
        Drag.Card.DraggablesConsumibles = false;
        // Without consumable pieces, or for a puzzle, the goals are the two containers c1 and c2.
        Assert.Equal(2, Drag.getNumGoals(Drag.currentPage));
        Drag.Card.DraggablesConsumibles = true;
        Drag.Card.Type = "Puzzle";
        Assert.Equal(2, Drag.getNumGoals(Drag.currentPage));
    }

    [Fact]
    public void OnlyADropOnAFreeWrongContainerFailsADropBesideOrOnAUsedOneBounces()
    {
        OpenCard(1);
        Run("Viewer clickInfoBoxNew", "drag Draggable_d1 249 149", "wait 0.5");
        Assert.Equal(1, Drag.currentPage.Fails);
        // Drops at (251, 100), on empty space at (0, 100) and at (-200, 151) each bounce without a
        // fail, which puts c2's edge between x 249 and 251 and c1's between y 149 and 151.
        Run("drag Draggable_d1 251 100", "drag Draggable_d1 0 100", "drag Draggable_d1 -200 151");
        Assert.Equal(3, Count("playAudioBounce..."));
        // Once d2 fills c2, dropping d1 there bounces too.
        Run("drag Draggable_d2 200 100", "drag Draggable_d1 200 100");
        Assert.Equal(4, Count("playAudioBounce..."));
        Assert.Equal(1, Drag.currentPage.Fails);
    }

    [Fact]
    public void CardsOpenFromTheirPageThumbnailsToo()
    {
        OpenDemoBook();
        Run("UpperBar touched Tab3", "Actividad(Clone)#4 clickSong");
        Assert.Equal("3F1", Drag.Card.FolderName);
        // Back from the splash the page's thumbnails are there again, and #5 opens 3F2.
        Run("Viewer clickBackSplash", "Actividad(Clone)#5 clickSong");
        Assert.Equal("3F2", Select.Card.FolderName);
    }
}
