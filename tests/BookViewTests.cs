/*
 * Drives the demo book's main view through scripted Run steps and timed PlayerLoop runs, then
 * checks the state the scripts leave behind: the page texture, the colours of tabs, labels and
 * buttons, how many thumbnail or song clones exist, the scenes and file opens written to the log,
 * saved scores, and the audio and video players. The static helpers read that state by object
 * name, where a "#k" suffix, as in Song(k), picks one of several same-named clones. Each test
 * starts from OpenDemoBook or OpenOtherDemo, and some edit ejercicios.json under Book before the
 * step that reads it.
 */
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The book view: its top bar and page activities, the activities list, the orchestra and the video.
public class BookViewTests : GameTest
{
    /// <summary>
    /// Dim is white at half alpha, seen both on a unit tab left behind when the flute tab is chosen
    /// and on disabled tabs.
    /// </summary>
    static readonly Color Purple = new Color(0.41960785f, 0.003921569f, 0.29411766f, 1), DarkGreen = new Color(0, 0.28627452f, 0.10980392f, 1),
        Dim = new Color(1, 1, 1, 0.5f), Black = new Color(0, 0, 0, 1), Grey = new Color(0.46666667f, 0.46666667f, 0.46666667f, 1f),
        Blue = new Color(0.30588236f, 0.5803922f, 0.7921569f, 1), Orange = new Color(0.9764706f, 0.7058824f, 0.23137255f, 1);

    /// <summary>
    /// Tests that edit or delete this book's ejercicios.json do so after OpenDemoBook and before
    /// the step that reads it.
    /// </summary>
    static string Book { get { return Path.Combine(Application.persistentDataPath, "3_VAL_DEMO"); } }
    /// <summary>
    /// A texture name such as "paginas/1" after Tab1 is touched; once the index is open the tests
    /// use Shown("pagina") instead.
    /// </summary>
    static string Page { get { return Find<RawImage>("pagina").texture.name; } }
    static Color Tab(string name) { return Find<Image>(name).color; }
    static Color Label(string tab) { return Program.Find(tab).GetComponentInChildren<Text>().color; }
    static bool Shown(string name) { return Program.Find(name, false) != null; }
    /// <summary>
    /// Counts GameObjects of exactly that name, so it gives the number of live clones, e.g. 2
    /// thumbnails after Tab1.
    /// </summary>
    static int Count(string name) { return UnityEngine.Object.FindObjectsOfType<GameObject>().Count(g => g.name == name); }
    /// <summary>
    /// One entry per page thumbnail, null where its type icon has no texture; the assertions
    /// compare them in the order FindObjectsOfType returns them.
    /// </summary>
    static string[] Icons() { return UnityEngine.Object.FindObjectsOfType<CancipnPaginasPlaceholderScript>().Select(a => a.tipoActividad.texture?.name).ToArray(); }
    static CancipnPlaceholderScript Song(int k) { return Find<CancipnPlaceholderScript>("Cancion(Clone)#" + k); }
    /// <summary>
    /// For example {true, true, false} for a two-star score.
    /// </summary>
    static bool[] Stars(int k) { return new[] { Song(k).estrella1.activeSelf, Song(k).estrella2.activeSelf, Song(k).estrella3.activeSelf }; }
    static AudioSource Track(int k) { return Find<PestanyaOrquestaScript>("Pestanya(Clone)#" + k).audioSrc; }
    static float Value(string slider) { return Find<Slider>(slider).value; }

    // A demo book of another language or level, as the content of the server
    void OpenOtherDemo(string version, int level)
    {
        // The copy makes the 3_VAL_DEMO content appear under the other name, e.g. version ES_ES at
        // level 3 gives 3_ES_ES_DEMO.
        string books = Path.Combine(content, "files.example/andantino");
        CopyFolder(Path.Combine(books, "3_VAL_DEMO"), Path.Combine(books, level + "_" + version + "_DEMO"));
        // The copy above has to be in place before these steps start the download.
        Run("Versiones elegirVersion " + version, "AgeSelector goNivel " + level, "downloadPanel descargarDemo", "wait 1", "downloadPanel descargarDemo");
    }

    [Fact]
    public void TopBarTabsAreHighlightedAndShowTheirPageTheIndexOrTheList()
    {
        OpenDemoBook();
        Assert.Equal("paginas/0", Page);
        // A unit tab turns white with a black label and shows its page and its thumbnails, two
        // here, while another unit tab such as TabP takes the purple.
        Run("UpperBar touched Tab1");
        Assert.Equal("paginas/1", Page);
        Assert.Equal(2, Count("Actividad(Clone)"));
        Assert.Equal(Color.white, Tab("Tab1"));
        Assert.Equal(Black, Label("Tab1"));
        Assert.Equal(Purple, Tab("TabP"));
        Run("UpperBar touched Tab3");
        Assert.Equal(5, Count("Actividad(Clone)"));
        // The flute tab shows page 2, darkens its falutaBtn icon to black and leaves the earlier
        // Tab3 dim rather than purple.
        Run("UpperBar touchedFlauta TabFlauta");
        Assert.Equal("paginas/2", Page);
        Assert.Equal(Color.white, Tab("TabFlauta"));
        Assert.Equal(Black, Find<RawImage>("falutaBtn").color);
        Assert.Equal(Dim, Tab("Tab3"));
        // The index replaces the page: the page image is gone, no thumbnail clone remains and the
        // index button turns purple.
        Run("UpperBar touchedIndex TabIndice");
        Assert.False(Shown("pagina"));
        Assert.True(Shown("indice"));
        Assert.Equal(0, Count("Actividad(Clone)"));
        Assert.Equal(Color.white, Tab("TabIndice"));
        Assert.Equal(Purple, Find<RawImage>("indexBtn").color);
        // Once another tab is selected, the index tab goes back to purple.
        Run("UpperBar touchedInteractivos TabActividades", "UpperBar goInteractivas");
        Assert.Equal(Color.white, Tab("TabActividades"));
        Assert.Equal(Purple, Find<RawImage>("actividadesBtn").color);
        Assert.Equal(Purple, Tab("TabIndice"));
        Assert.True(Shown("Actividades"));
    }

    [Fact]
    public void UnitToPageLookupTakesTheUnitsOwnKeyInUnidades()
    {
        OpenDemoBook();
        string file = Path.Combine(Book, "ejercicios.json");
        JsonNode json = JsonNode.Parse(File.ReadAllText(file));
        // Unit numbers as string keys map to page indexes, listed out of order so a lookup by
        // position would give other pages; written after the book is open, they still take effect:
        // Tab10 reads key 10 (page 1), TabAC key 11 (page 0), TabFlauta key 12 (page 3) and TabP
        // key 0 (page 2).
        json["unidades"] = JsonNode.Parse("{\"12\": 3, \"11\": 0, \"10\": 1, \"0\": 2}");
        File.WriteAllText(file, json.ToJsonString());
        Run("UpperBar touched Tab10");
        Assert.Equal("paginas/1", Page);
        Run("UpperBar touched TabAC");
        Assert.Equal("paginas/0", Page);
        Run("UpperBar touchedFlauta TabFlauta");
        Assert.Equal("paginas/3", Page);
        Run("UpperBar touched TabP");
        Assert.Equal("paginas/2", Page);
    }

    [Fact]
    public void BackFadesToTheHomeScreen()
    {
        OpenDemoBook();
        Program.Run("UpperBar goBack");
        // At 0.2 s the fade image is partly opaque and the book is still loaded.
        PlayerLoop.RunSeconds(0.2f);
        float alpha = Find<Image>("fundido").color.a;
        Assert.True(alpha > 0 && alpha < 1);
        Assert.True(Shown("MainView"));
        // By 0.5 s in all the fade has ended: the main view is unloaded and the age selector
        // shows.
        PlayerLoop.RunSeconds(0.3f);
        Assert.False(Shown("MainView"));
        Assert.True(Shown("AgeSelector"));
    }

    [Fact]
    public void StaffAndLegendLoadOverTheBookAndTheMetronomeShows()
    {
        OpenDemoBook();
        // The metronome screen is hidden by a zero x scale, not by deactivation.
        Assert.Equal(0, Program.Find("metronomoScreen").transform.localScale.x);
        Run("UpperBar goPentagrama", "UpperBar goLeyenda", "UpperBar goMetronomo");
        // Both scenes load additively, which is why MainView is still present afterwards.
        Assert.Contains("LoadScene PentagramaScene (Additive)", log.ToString());
        Assert.Contains("LoadScene LeyendaScene (Additive)", log.ToString());
        Assert.Equal(1, Program.Find("metronomoScreen").transform.localScale.x);
        Assert.True(Shown("MainView"));
    }

    [Fact]
    public void EsEsDemoOpensGreenWithUnits2To11AndTheFluteDimmed()
    {
        OpenOtherDemo("ES_ES", 3);
        Assert.Equal(new Color(0, 0.47843137f, 0.18431373f, 1), Find<Image>("colorSuperior").color);
        // The ES_ES book uses greens where the VAL book uses purple.
        Assert.Equal(DarkGreen, Tab("Tab1"));
        foreach (string tab in new[] { "Tab2", "Tab10", "TabAC", "TabFlauta" })
        {
            Assert.Equal(Dim, Tab(tab));
            Assert.False(Find<Button>(tab).enabled);
        }
        Assert.Equal(Dim, Label("Tab2"));
        // After Tab1 is touched TabP takes the dark green while Tab2 stays dim, so a change of
        // selection leaves the disabled tabs as they are.
        Run("UpperBar touched Tab1");
        Assert.Equal(DarkGreen, Tab("TabP"));
        Assert.Equal(Dim, Tab("Tab2"));
    }

    [Fact]
    public void FluteTabIsHiddenBelowLevel3()
    {
        OpenOtherDemo("VAL", 2);
        // At level 2 the book still opens, but the flute tab does not exist.
        Assert.True(Shown("MainView"));
        Assert.False(Shown("TabFlauta"));
    }

    [Fact]
    public void PageThumbnailsShowTheirTypeIconAndOpenTheirActivity()
    {
        OpenDemoBook();
        Run("UpperBar touched Tab1");
        Assert.Equal(new[] { "tip3", "tip2" }, Icons());
        // Thumbnail #1 opens the orchestra and #2 the video score, each showing its song title.
        Run("Actividad(Clone)#1 clickSong", "Actividad(Clone)#2 clickSong");
        Assert.Equal("L'orquestra", Find<OrquestaScript>("Orquesta(Clone)").tituloCancion.text);
        Assert.Equal("Cançó amb partitura", Find<VideoPentagramaScript>("Videopentagrama(Clone)").tituloCancion.text);
        Run("UpperBar touched Tab2");
        Assert.Equal(new[] { "tip1", "tip4", "tip8", "tip7" }, Icons());
        Run("Actividad(Clone)#1 clickSong");
        // log holds every line written since the test began, so each Contains check here relies on
        // a scene name that no earlier step logged.
        Assert.Contains("LoadScene ImagenPentagramaScene (Additive)", log.ToString());
        // Opening a sheet also stores its id under "ficha" in GameData.
        Assert.Equal("3P1", GameState.Instance.GameData["ficha"]);
        Run("Actividad(Clone)#3 clickSong");
        Assert.Contains("LoadScene ImagenScene (Additive)", log.ToString());
        Assert.Equal("3I2", GameState.Instance.GameData["ficha"]);
        Run("Actividad(Clone)#4 clickSong");
        Assert.Contains("would open: file://" + Application.streamingAssetsPath + "/fitxes/fitxa%201.pdf", log.ToString());
        Run("UpperBar touched Tab3");
        Assert.Equal(new[] { "tip1", "tip1", null, "tip10", "tip10" }, Icons());
        Run("Actividad(Clone)#4 clickSong");
        // A card thumbnail replaces the whole scene (Single) and sets the current card.
        Assert.Contains("LoadScene Arrastre (Single)", log.ToString());
        Assert.Equal("3F1", GameState.Instance.CurrenCard.FolderName);
    }

    [Fact]
    public void ActivitiesListShowsOnlySongsWithTheirStarsColourAndPicture()
    {
        OpenDemoBook();
        // Saved before the list opens: 2 stars for 3F1 give its first two stars and the blue
        // colour, while 3F2, with no score, gets no star and the orange colour.
        new DBManager().saveScore("3", "3F1", 2);
        Run("UpperBar goInteractivas");
        // Two rows, against the five thumbnails of page 3 alone.
        Assert.Equal(2, Count("Cancion(Clone)"));
        Assert.Equal(new[] { true, true, false }, Stars(1));
        Assert.Equal(Blue, Song(1).GetComponent<Image>().color);
        Assert.Equal(new[] { false, false, false }, Stars(2));
        Assert.Equal(Orange, Song(2).GetComponent<Image>().color);
        Assert.Equal(80, Song(2).mini.sprite.texture.width);
    }

    [Fact]
    public void ResetClearsEveryStarAndColourAtOnce()
    {
        OpenDemoBook();
        new DBManager().saveScore("3", "3F1", 3);
        new DBManager().saveScore("3", "3F2", 1);
        // Both rows, one with 3 stars and one with 1, clear in the single borrarProgreso step, and
        // the stored score reads 0 afterwards.
        Run("UpperBar goInteractivas", "Actividades borrarProgreso");
        for (int k = 1; k <= 2; k++)
        {
            Assert.Equal(new[] { false, false, false }, Stars(k));
            Assert.Equal(Orange, Song(k).GetComponent<Image>().color);
        }
        Assert.Equal(0, new DBManager().getScore("3", "3F1").Stars);
    }

    [Fact]
    public void ListBackUnloadsOnlyTheList()
    {
        OpenDemoBook();
        Run("UpperBar goInteractivas", "Actividades goBack");
        Assert.False(Shown("Actividades"));
        Assert.True(Shown("MainView"));
    }

    [Fact]
    public void ListWithoutEjerciciosLogsCannotFindFile()
    {
        OpenDemoBook();
        // Without the file the list logs the error and builds no rows, and the step still
        // completes.
        File.Delete(Path.Combine(Book, "ejercicios.json"));
        Run("UpperBar goInteractivas");
        Assert.Contains("Error: Cannot find file!", log.ToString());
        Assert.Equal(0, Count("Cancion(Clone)"));
    }

    [Fact]
    public void TappedSongOpensItsCardAndTheListReopensWithTheBook()
    {
        OpenDemoBook();
        Run("UpperBar goInteractivas", "Cancion(Clone)#2 clickSong");
        // As the card viewer's back button does
        SceneManager.LoadScene("PrinvipalViewerScene");
        PlayerLoop.RunSeconds(0.5f);
        Assert.True(Shown("Actividades"));
        Assert.False(GameState.Instance.FromPopUp);
    }

    [Fact]
    public void OrchestraTracksPlayInStepPauseRewindAndClose()
    {
        OpenDemoBook();
        Run("UpperBar touched Tab1", "Actividad(Clone)#1 clickSong");
        // The violin tab starts grey, as an unselected tab, and the audio tools stay hidden until
        // a track is loaded.
        PestanyaOrquestaScript violi = Find<PestanyaOrquestaScript>("Pestanya(Clone)#1");
        Assert.Equal("Violí", violi.tituloPestanya.text);
        Assert.Equal(100, violi.imanInstrumento.texture.width);
        Assert.Equal("violi", violi.audioSrc.clip.name);
        Assert.Equal("piano", Track(2).clip.name);
        Assert.Equal(Grey, violi.pestanyaImg.color);
        Assert.False(Shown("audioTool"));
        // Loading tab 2 while tab 1 plays adds its track to the playback.
        Run("Pestanya(Clone)#1 loadThisSong", "Orquesta(Clone) tooglePlay", "Pestanya(Clone)#2 loadThisSong");
        Assert.Equal(Color.white, violi.pestanyaImg.color);
        Assert.True(Track(1).isPlaying && Track(2).isPlaying);
        // The joining track starts at the time the others had at the last frame
        Assert.InRange(Track(1).time - Track(2).time, 0, PlayerLoop.FrameTime * 1.01f);
        // The slider reads the first track's time divided by 4, so 1 s would read 0.25, within
        // 0.02.
        Assert.Equal(Track(1).time / 4, Value("slider"), 0.02f);
        Run("Orquesta(Clone) tooglePlay");
        Assert.False(Track(1).isPlaying || Track(2).isPlaying);
        Assert.Equal("btnPlay", Find<Image>("batonPlay").sprite.name);
        Run("Orquesta(Clone) revButton");
        // Rewind sets both tracks to exactly 0, so their sum is 0.
        Assert.Equal(0, Track(1).time + Track(2).time);
        Assert.Equal(0, Value("slider"));
        // Deselecting all greys the tabs and hides the audio tools again; selectAll and play then
        // start every track.
        Run("Orquesta(Clone) desSelectAll");
        Assert.Equal(Grey, violi.pestanyaImg.color);
        Assert.False(Shown("audioTool"));
        Run("Orquesta(Clone) selectAll", "Orquesta(Clone) tooglePlay");
        Assert.True(Track(1).isPlaying && Track(2).isPlaying);
        // Closing needs a second of frames before the orchestra object is gone.
        Run("Orquesta(Clone) closeActivityLineat", "wait 1");
        Assert.False(Shown("Orquesta(Clone)"));
    }

    [Fact]
    public void OrchestraBackgroundFollowsTheTrackTime()
    {
        OpenDemoBook();
        Run("UpperBar touched Tab1", "Actividad(Clone)#1 clickSong");
        RawImage fondo = Find<RawImage>("fondoImagen");
        // The background texture changes with the track time: still "0" at 0.5 s of play, "2" by 1
        // s, and "0" again after rewind.
        Assert.Equal("0", fondo.texture.name);
        Run("Pestanya(Clone)#1 loadThisSong", "Orquesta(Clone) tooglePlay", "wait 0.5");
        Assert.Equal("0", fondo.texture.name);
        Run("wait 0.5");
        Assert.Equal("2", fondo.texture.name);
        Run("Orquesta(Clone) revButton");
        Assert.Equal("0", fondo.texture.name);
    }

    [Fact]
    public void VideoTabsPlayPauseRewindSeekCloseAndOpenTheFile()
    {
        OpenDemoBook();
        Run("UpperBar touched Tab1", "Actividad(Clone)#2 clickSong");
        // The video opens with its first tab selected and a placeholder image, 986 pixels wide, in
        // place of the video.
        Assert.Equal(Color.white, Find<Image>("pestanyaImg").color);
        Assert.Equal("Instrumental", Find<PestanyaVideoPentagramaScript>("Pestanya(Clone)#2").tituloPestanya.text);
        Assert.Equal(986, Find<RawImage>("placeholder").texture.width);
        Run("Videopentagrama(Clone) tooglePlay", "wait 1");
        Assert.True(Shown("imgVideo"));
        Assert.False(Shown("placeholder"));
        // Float checks with a last argument of 2 compare to two decimal places.
        Assert.Equal(2f / 6, Value("posicionSlider"), 2);
        // Pausing holds the position: another second leaves the slider at 2/6.
        Run("Videopentagrama(Clone) tooglePlay", "wait 1");
        Assert.Equal("btnPlay", Find<Image>("batonPlay").sprite.name);
        Assert.Equal(2f / 6, Value("posicionSlider"), 2);
        Run("Videopentagrama(Clone) revButton");
        Assert.True(Shown("placeholder"));
        // Play followed by downCursor puts the slider at 0.5/6 with no wait.
        Run("Videopentagrama(Clone) tooglePlay", "Videopentagrama(Clone) downCursor");
        Assert.Equal(0.5f / 6, Value("posicionSlider"), 2);
        // A value set straight on the slider stays exactly 0.5 through a second of frames; only
        // the slider message then moves on from it, to 3.5/6.
        Find<Slider>("posicionSlider").value = 0.5f;
        Run("wait 1");
        Assert.Equal(0.5f, Value("posicionSlider"));
        Run("Videopentagrama(Clone) slider");
        Assert.Equal(3.5f / 6, Value("posicionSlider"), 2);
        Run("Videopentagrama(Clone) ClickBtnPlayLinux");
        Assert.Contains("would open: File://" + Book + "/video/canco.mp4", log.ToString());
        // Loading tab 2 swaps which tab is white and makes the play button name instrumental.mp4.
        Run("Pestanya(Clone)#2 loadThisSong", "Videopentagrama(Clone) ClickBtnPlayLinux");
        Assert.Equal(Grey, Find<PestanyaVideoPentagramaScript>("Pestanya(Clone)").pestanyaImg.color);
        Assert.Equal(Color.white, Find<PestanyaVideoPentagramaScript>("Pestanya(Clone)#2").pestanyaImg.color);
        Assert.Contains("would open: File://" + Book + "/video/instrumental.mp4", log.ToString());
        Run("Videopentagrama(Clone) closeActivityLineat", "wait 1");
        Assert.False(Shown("Videopentagrama(Clone)"));
    }
}
