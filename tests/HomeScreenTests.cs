/*
 * Checks the home screen: choosing a version, signing in and out, how purchases and their device
 * registrations are kept, and the hidden delete and quit buttons. A few tests call DBManager and
 * AssetsManager directly to pin down purchase expiry, notebook versions and asset bundle loading.
 * Tests that use the network talk to the shop server through UNITY_WWW_PROXY. One test puts a
 * local relay in front of it to damage a single answer.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using ServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HomeScreenTests : GameTest
{
    /// <summary>
    /// Looked up on each access, so it finds the new home screen after a reload.
    /// </summary>
    static AgeSelectorScript Home { get { return UnityEngine.Object.FindObjectOfType<AgeSelectorScript>(); } }

    void SignIn(string mail, string password)
    {
        // Has no trailing wait, so callers can read the state message before it clears.
        Run("Versiones elegirVersion VAL", "AgeSelector goUser", "type mail " + mail, "type password " + password, "AgeSelector login");
    }

    [Fact]
    public void FirstStartAsksTheVersionAndTheHomeScreenShowsTheChosenOne()
    {
        Assert.NotNull(GameObject.Find("Versiones"));
        Run("Versiones elegirVersion VAL");
        Assert.Null(GameObject.Find("Versiones"));
        Assert.Equal("Andantino", Home.marcaTexto.text);
        Assert.Equal("Tria la versió", Home.eligeVer.text);
        // imagenesBotones and btnsDemo are indexed from zero, so index 2 is level 3.
        Assert.Equal("andantinoVal3", Home.imagenesBotones[2].texture.name);
        Run("AgeSelector goVersiones", "Versiones elegirVersion EN");
        Assert.Equal("Sign in", Home.userTxt.text);
        Assert.Equal("andantinoEng1", Home.imagenesBotones[0].texture.name);
        Run("AgeSelector goVersiones", "Versiones elegirVersion ES_ES");
        Assert.Equal("Tutti crescendo", Home.marcaTexto.text);
        Assert.Equal("algarImg", Home.marca.texture.name);
        Assert.Equal("crescendo6", Home.imagenesBotones[5].texture.name);
        // ES_ES also changes the brand, the logo and the top bar colour, and hides the version
        // button.
        Assert.Equal(new Color(0, 122f / 255f, 47f / 255f, 1), Home.barraSuperior.color);
        Assert.False(Home.btnElegirVersion.activeSelf);
    }

    [Fact]
    public void AWrongPasswordIsRefused()
    {
        SignIn("ana@example.com", "mala");
        Assert.False(Home.downloadPanel.activeSelf);
        Assert.Equal("Usuari o contrasenya incorrectes", Home.textPanelState.text);
        Run("wait 4");
        // A refused sign-in keeps no user and leaves the user panel open.
        Assert.Null(new DBManager().getCurrentUser());
        Assert.True(Home.userPanel.activeSelf);
        Run("AgeSelector closeUser");
        Assert.False(Home.userPanel.activeSelf);
        Assert.Equal("Connectar", Home.userTxt.text);
    }

    [Fact]
    public void AUserWithoutPurchasesIsKeptAndShown()
    {
        SignIn("ana@example.com", "demo1234");
        Assert.Equal("L'usuari no té compres", Home.textPanelState.text);
        Run("wait 4");
        Assert.False(Home.userPanel.activeSelf);
        Assert.Equal("ana", Home.userTxt.text);
        // The stored password is not the typed text.
        Assert.NotEqual("demo1234", new DBManager().getCurrentUser().pass);
        SceneManager.LoadScene("AgeSelectorScene");
        PlayerLoop.RunSeconds(0.5f);
        Assert.Equal("ana", Home.userTxt.text);
        Assert.True(Home.btnsDemo[2].activeSelf);
        // After the reload the purchases are asked for again and the same message comes back.
        Run("wait 1");
        Assert.Equal("L'usuari no té compres", Home.textPanelState.text);
    }

    [Fact]
    public void AnUnreadablePurchasesAnswerClosesThePanelAndKeepsNoUser()
    {
        // A relay to the stand-in that answers the purchases request with bytes that don't decrypt
        string shop = Environment.GetEnvironmentVariable("UNITY_WWW_PROXY");
        // Port 0 gets a free port, and stopping the listener frees it again for the HttpListener.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        string relayUrl = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
        free.Stop();
        HttpListener relay = new HttpListener();
        relay.Prefixes.Add(relayUrl);
        relay.Start();
        // Passes every post through to the shop server except the one whose form holds
        // getBooksBought, which gets bytes that cannot be decrypted.
        Task.Run(async () =>
        {
            using HttpClient http = new HttpClient();
            while (relay.IsListening)
            {
                HttpListenerContext c = await relay.GetContextAsync();
                string form = new StreamReader(c.Request.InputStream).ReadToEnd();
                byte[] answer = form.Contains("getBooksBought") ? Encoding.ASCII.GetBytes("spoilt")
                    : await (await http.PostAsync(shop + c.Request.RawUrl, new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded"))).Content.ReadAsByteArrayAsync();
                c.Response.OutputStream.Write(answer);
                c.Response.Close();
            }
        });
        // Set after the constructor, so only this sign-in's requests go through the relay.
        Environment.SetEnvironmentVariable("UNITY_WWW_PROXY", relayUrl);
        SignIn("ana@example.com", "demo1234");
        Run("wait 1");
        relay.Stop();
        Assert.Contains("No se ha podido desencriptar", log.ToString());
        Assert.False(Home.userPanelState.activeSelf);
        Assert.Null(new DBManager().getCurrentUser());
    }

    [Fact]
    public void PurchasesAreSavedAndTheirDevicesRegisteredUntilSignOut()
    {
        string[] isbns = IdentificadoresAppScript.getIsbns();
        ShopServer.AddPurchase("8", isbns[2], "2099-12-31", "803", "Andantino 3");
        ShopServer.AddPurchase("8", isbns[3], "2099-12-31", "804", "Andantino 4");
        using (HttpClient http = new HttpClient())
        {
            // Registers four other devices on order detail 804, so the sign-in cannot add this
            // one.
            for (int i = 0; i < 4; i++)
            {
                var form = new Dictionary<string, string> { { "function", "setDevice" }, { "id_order_detail", "804" }, { "device", "otro" + i } };
                http.PostAsync(Environment.GetEnvironmentVariable("UNITY_WWW_PROXY") + "/panel.example/itbook/", new FormUrlEncodedContent(form)).Wait();
            }
        }
        SignIn("luis@example.com", "demo5678");
        Run("wait 1");
        Assert.Equal("Número máximo de activaciones superado: \n\nAndantino 4", Home.textPanelState.text);
        // The sign-in registers this device only on the order whose activation succeeded.
        Assert.Contains(SystemInfo.deviceUniqueIdentifier, ShopServer.Devices("803"));
        Assert.DoesNotContain(SystemInfo.deviceUniqueIdentifier, ShopServer.Devices("804"));
        // Level 3 is purchased and hides its demo button; level 4's failed activation keeps its
        // demo button.
        Assert.False(Home.btnsDemo[2].activeSelf);
        Assert.True(Home.btnsDemo[3].activeSelf);

        // goUser with a user signed in signs out, which removes the device and clears the saved
        // purchases and user.
        Run("wait 4", "AgeSelector goUser", "wait 1");
        Assert.Empty(ShopServer.Devices("803"));
        Assert.Empty(new DBManager().getProducts());
        Assert.Null(new DBManager().getCurrentUser());
        Assert.True(Home.btnsDemo[2].activeSelf);
        Assert.Equal("Connectar", Home.userTxt.text);
    }

    [Fact]
    public void SixDeletesWipeTheDataAndTheExitButtonsQuit()
    {
        Run("Versiones elegirVersion VAL", "AgeSelector salir", "AgeSelector goPutCalle");
        // salir and goPutCalle each quit once, so two quits are logged.
        Assert.Equal(2, log.ToString().Split("Application.Quit").Length - 1);
        string db = Path.Combine(Application.persistentDataPath, "itbook.db");
        // Five deletes keep the database; the sixth removes it and quits a third time.
        Run("AgeSelector delete", "AgeSelector delete", "AgeSelector delete", "AgeSelector delete", "AgeSelector delete");
        Assert.True(File.Exists(db));
        Run("AgeSelector delete");
        Assert.False(File.Exists(db));
        Assert.Equal("Borrado, cerrar y abrir", Home.txtversion.text);
        Assert.Equal(3, log.ToString().Split("Application.Quit").Length - 1);
    }

    [Fact]
    public void LoadAssetBundleHandsOnTheBundleOfAFileAndNullForAMissingOne()
    {
        string file = Path.Combine(Application.persistentDataPath, "bundle");
        File.WriteAllText(file, "bundle");
        // missing starts non-null, so a null after the frame shows the callback ran with null.
        AssetBundle found = null, missing = new AssetBundle();
        Home.StartCoroutine(AssetsManager.Instance.loadAssetBundle(file, b => found = b));
        Home.StartCoroutine(AssetsManager.Instance.loadAssetBundle(file + "2", b => missing = b));
        PlayerLoop.RunFrame();
        Assert.NotNull(found);
        Assert.Null(missing);
        Assert.Contains("Error cargando el AssetBundle. Ruta: " + file + "2", log.ToString());
    }

    [Fact]
    public void APurchaseCountsUntilItsExpirationDay()
    {
        DBManager db = new DBManager();
        // A purchase still counts on its expiration day and stops the day after; an unknown ISBN
        // never counts.
        db.saveLibroComprado("A", DateTime.Today.ToString("yyyy-MM-dd"), "1");
        db.saveLibroComprado("B", DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"), "2");
        Assert.True(db.isPurchased("A"));
        Assert.False(db.isPurchased("B"));
        Assert.False(db.isPurchased("C"));
    }

    [Fact]
    public void TheSameOnlineVersionKeepsTheDownloadedNotebook()
    {
        DBManager db = new DBManager();
        db.saveCuaderno("3_VAL", "VAL", 3, 2);
        // The same online version does not call for an update, and a notebook that was never saved
        // does not either.
        Assert.False(db.shouldUpdateCuaderno("3_VAL", 2));
        Assert.False(db.shouldUpdateCuaderno("4_VAL", 3));
        Assert.True(db.isDownloadedCuaderno("3_VAL"));
    }
}
