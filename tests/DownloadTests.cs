/*
 * Drives the download panel through typed commands and checks what it shows, what it writes under
 * the data folder and what it opens, for demo and purchased books. Each test starts on the home
 * screen and chooses VAL before opening level 3 or 5. Purchases are added and demo content is
 * copied on the shop server, so the same panel can move from asking for a purchase to downloading
 * the full book. Sign-in and sign-out go through the commands a user would type.
 */
using ServerStandIn;
using UnityEngine;

public class DownloadTests : GameTest
{
    /// <summary>
    /// Looked up again on every access, so it still finds the panel after a scene reload.
    /// </summary>
    static panelDescargasScript Panel { get { return UnityEngine.Object.FindObjectOfType<AgeSelectorScript>().downloadPanel.GetComponent<panelDescargasScript>(); } }

    void SignIn(string mail, string password)
    {
        // The closing wait lets the sign-in finish and its state message clear before the next
        // command.
        Run("AgeSelector goUser", "type mail " + mail, "type password " + password, "AgeSelector login", "wait 4");
    }

    [Fact]
    public void TheDemoDownloadsWithItsProgressShownAndThenOpens()
    {
        Run("Versiones elegirVersion VAL", "AgeSelector goNivel 3");
        Assert.Equal("Andantino 3", Panel.title.text);
        Assert.Equal("andantinoVal3", Panel.imgSiringa.texture.name);
        Assert.True(Panel.gameObjectLogin.activeSelf);
        Assert.Equal("Descarregar demo", Panel.demoBtn.text);
        // Program.Run, unlike Run, does not advance half a second, so the single frame below shows
        // the progress panel before the download ends.
        Program.Run("downloadPanel descargarDemo");
        PlayerLoop.RunFrame();
        Assert.True(Panel.panelDescargando.activeSelf);
        Assert.EndsWith(" %", Panel.percentTxt.text);
        Run("wait 1");
        Assert.Equal("Veure demo", Panel.demoBtn.text);
        Assert.Equal("btnImgNormal", Panel.demoBtnImg.image.sprite.name);
        // Finishing the download leaves the notebook's files in a folder named after it under the
        // data folder.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "3_VAL_DEMO/ejercicios.json")));
        // With the demo downloaded, the same button opens it and makes VAL_DEMO the active
        // language.
        Run("downloadPanel descargarDemo");
        Assert.Equal("VAL_DEMO", GameState.Instance.ActiveUserLanguaje);
        Assert.NotNull(GameObject.Find("MainView"));
    }

    [Fact]
    public void TheBookOpensTheShopUntilItIsPurchasedThenDownloadsAndOpens()
    {
        // Nobody is signed in yet, so the purchase button only opens the shop.
        Run("Versiones elegirVersion VAL", "AgeSelector goNivel 3", "downloadPanel descargar");
        Assert.Contains("Application.OpenURL would open: https://shop.example/", log.ToString());
        SignIn("ana@example.com", "demo1234");
        Run("AgeSelector goNivel 3");
        Assert.False(Panel.gameObjectLogin.activeSelf);
        Assert.True(Panel.gameObjectDemo.activeSelf);
        Assert.Equal("Hay que comprar", Panel.descrpComprar.text);

        // Index 2 of the ISBNs goes with level 3, as the home screen's third button does.
        ShopServer.AddPurchase("8", IdentificadoresAppScript.getIsbns()[2], "2099-12-31", "803", "Andantino 3");
        // Gives the full book the demo's files, so its download has content to fetch.
        CopyFolder(Path.Combine(content, "files.example/andantino/3_VAL_DEMO"), Path.Combine(content, "files.example/andantino/3_VAL"));
        // goUser while signed in signs ana out before luis signs in.
        Run("downloadPanel close", "AgeSelector goUser", "wait 1");
        SignIn("luis@example.com", "demo5678");
        Run("AgeSelector goNivel 3");
        Assert.False(Panel.gameObjectDemo.activeSelf);
        Assert.Equal("Descarregar", Panel.comprarBtn.text);
        Run("downloadPanel descargar", "wait 1");
        Assert.Equal("Anar", Panel.comprarBtn.text);
        // Only the first, signed-out press opened the shop; the purchased book downloads instead.
        Assert.Equal(1, log.ToString().Split("Application.OpenURL").Length - 1);
        Run("downloadPanel descargar");
        Assert.Equal("VAL", GameState.Instance.ActiveUserLanguaje);
        Assert.NotNull(GameObject.Find("MainView"));
        // After a reload, the downloaded book opens straight from the level button.
        UnityEngine.SceneManagement.SceneManager.LoadScene("AgeSelectorScene");
        PlayerLoop.RunSeconds(0.5f);
        Run("AgeSelector goNivel 3");
        Assert.NotNull(GameObject.Find("MainView"));
    }

    [Fact]
    public void WithoutInternetNeitherDownloadStarts()
    {
        // Set after the constructor cleared it, and cleared again by the next test's constructor.
        Environment.SetEnvironmentVariable("UNITY_OFFLINE", "1");
        Run("Versiones elegirVersion VAL", "AgeSelector goNivel 3", "downloadPanel descargarDemo");
        Assert.True(Panel.panelNoIternet.activeSelf);
        Assert.Equal("No hi ha connexió a internet", Panel.panelNoIternetTxt.text);
        Run("downloadPanel close", "AgeSelector goNivel 3", "downloadPanel descargar");
        Assert.True(Panel.panelNoIternet.activeSelf);
        // Going offline stops the download before it is recorded at all.
        Assert.Null(DownloadsManager.Instance.isDownloadingPack(new ItemDescargableScript { Cuaderno = "3_VAL_DEMO" }));
    }

    [Fact]
    public void AFailedDownloadShowsItsErrorUntilThePanelCloses()
    {
        // A fresh item with only Cuaderno set is enough to find the download record.
        ItemDescargableScript demo5 = new ItemDescargableScript { Cuaderno = "5_VAL_DEMO" };
        Run("Versiones elegirVersion VAL", "AgeSelector goNivel 5", "downloadPanel descargarDemo", "wait 1");
        Assert.True(Panel.panelNoIternet.activeSelf);
        Assert.Equal("Error en la descàrrega", Panel.panelNoIternetTxt.text);
        Assert.Equal("Error", Panel.percentTxt.text);
        // The failed download stays recorded, flagged as an error, while the panel is open.
        Assert.True(DownloadsManager.Instance.isDownloadingPack(demo5).downloadError);
        Run("downloadPanel close");
        Assert.Null(DownloadsManager.Instance.isDownloadingPack(demo5));
        Assert.False(new DBManager().isDownloadedCuaderno("5_VAL_DEMO"));

        // Now the file is fetched but is not a zip, so the error comes from unpacking and gets the
        // same handling.
        File.WriteAllText(Path.Combine(content, "files.example/andantino/5_VAL_DEMO.zip"), "not a zip");
        Run("AgeSelector goNivel 5", "downloadPanel descargarDemo", "wait 1");
        Assert.Equal("Error en la descàrrega", Panel.panelNoIternetTxt.text);
        Run("downloadPanel close");
        Assert.Null(DownloadsManager.Instance.isDownloadingPack(demo5));
        Assert.False(new DBManager().isDownloadedCuaderno("5_VAL_DEMO"));
    }

    [Fact]
    public void ClosingThePanelEndsARunningDownload()
    {
        Run("Versiones elegirVersion VAL", "AgeSelector goNivel 3");
        // Both commands run before any frame, so the panel closes while the download has just
        // started.
        Program.Run("downloadPanel descargarDemo");
        Program.Run("downloadPanel close");
        Run("wait 1");
        Assert.False(Panel.gameObject.activeSelf);
        Assert.False(new DBManager().isDownloadedCuaderno("3_VAL_DEMO"));
    }

    [Fact]
    public void SignInDeletesADownloadedBookWithANewerOnlineVersion()
    {
        Run("Versiones elegirVersion VAL");
        Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "3_VAL"));
        // Saved with version 0 and an empty folder, so the sign-in finds a newer version online.
        new DBManager().saveCuaderno("3_VAL", "VAL", 3, 0);
        SignIn("ana@example.com", "demo1234");
        Assert.False(new DBManager().isDownloadedCuaderno("3_VAL"));
        Assert.False(Directory.Exists(Path.Combine(Application.persistentDataPath, "3_VAL")));
    }
}
