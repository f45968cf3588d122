/*
 * Runs the level-selection screen and the sign-in flow behind it. Start reads the stored language
 * from DBManager and either opens the version scene on top or localizes the texts, picks a texture
 * set and brand mark by language code, and silently repeats signIn with the saved hashed password
 * when a user is stored and the device is online. signIn posts salted-MD5-tokened forms to the
 * store endpoint and decrypts each AES-CBC reply. It saves purchases of this app's ISBNs,
 * registers the device for each, checks for newer notebooks and finally saves the user. goUser
 * signs out by removing the local user, unregistering the device per product and clearing
 * products, and Update refreshes the shared internet flag and demo buttons every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class AgeSelectorScript : MonoBehaviour
{


	public Image barraSuperior;
	private DBManager dBManager;
    public Text eligeVer;
    public Text userTxt;
    public Text idiomTxt;
    public Text idiomTxt2;
    public Text btnCancelar;
    public Text marcaTexto;

    public Text tituloLogin;
    public Text textoIniciarSesion;
    public Text textPanelState;
    public Text txtSalir;
    public Text txtversion;

    public GameObject spinner;

    public GameObject userPanel;
    public GameObject downloadPanel;
	public GameObject userPanelState;
    public GameObject spinnerPanelState;
    public GameObject btnElegirVersion;

    public InputField mail;
    public InputField password;
    /// <summary>
    /// Per-edition texture sets; Start points selectedImages at one of them, and
    /// panelDescargasScript reads selectedImages by ActiveUserAge - 1, so each set needs an entry
    /// for every level button.
    /// </summary>
    public List<Texture> andantinoVal;
    public List<Texture> cescendoAnd;
    public List<Texture> andantinoEng;
    public List<Texture> selectedImages;
    public List<RawImage> imagenesBotones;
    /// <summary>
    /// Update indexes this list 0..5 in step with the first six ISBNs, so it must hold at least six
    /// entries.
    /// </summary>
    public List<GameObject> btnsDemo;
    public RawImage marca;
    public Texture algarImg;
    public Texture brmeraImg;

    /// <summary>
    /// Prefixed to every string hashed in this class, both the stored password hash and each
    /// request token, so every token sent depends on it.
    /// </summary>
    private string salt = "SALT_PLACEHOLDER";

    // Use this for initialization
    void Start()
    {

        // Inicializar la BD
        dBManager = new DBManager();


        // Nombre del idioma
        GameState.Instance.ActiveUserLanguaje = dBManager.getLanguaje().Replace("_DEMO","");
        // ActiveUserLanguaje has just been set with any _DEMO suffix stripped, so a demo session,
        // which appends _DEMO in panelDescargasScript, maps back to its full edition when the
        // selector reopens.
        Debug.Log("verison languaje: " + GameState.Instance.ActiveUserLanguaje);

        // Desactivar el spinner
        spinner.SetActive(false);

        // Reiniciar variables globales al entrar en esta escena
        GameState.Instance.ActiveUserUnit = -1;
        // These resets run on every entry to the scene before any branching, so unit and tempo
        // left over from the viewer do not carry into the next level.
        GameState.Instance.CurrentBPM = -1;
        GameState.Instance.FromPopUp = false;

        // Redirigimos a la escena con la elección de versión
        if (dBManager.getLanguaje().Equals("undefined"))
        {
            // The raw stored value is compared here; with no edition chosen yet, the version scene
            // is layered on top and the rest of Start is skipped, leaving texts and button images
            // as set in the inspector.
            SceneManager.LoadScene("VersionesScene", LoadSceneMode.Additive);

        } else {

            eligeVer.text = Utilities.getLocalizedMessage("Titulo_Escoje_Idioma");
            userTxt.text = Utilities.getLocalizedMessage("usuario");
            textoIniciarSesion.text = tituloLogin.text = Utilities.getLocalizedMessage("conectar");
            txtSalir.text = Utilities.getLocalizedMessage("salir");
            idiomTxt.text = idiomTxt2.text = Utilities.getLocalizedMessage("idioma");
            btnCancelar.text = Utilities.getLocalizedMessage("cancelar");

          

           
            // Si existe un usuario
            if (dBManager.getCurrentUser() != null)
            {
                // The display name is the part of the email before @, as saved by signIn.
                userTxt.text = dBManager.getCurrentUser().name;
                //   Comprobar que compras ha hecho el usuario

                if (GameState.Instance.HasInternet)
                {
                    // Re-validates purchases with the saved credentials: pass already holds the
                    // salted hash, so passHashed true makes signIn send it unchanged instead of
                    // hashing it a second time.
                    StartCoroutine(signIn(dBManager.getCurrentUser().email, dBManager.getCurrentUser().pass, true));
                }

            } else {
                 userTxt.text = Utilities.getLocalizedMessage("conectar");


            }

            // Codes are matched by substring, so order matters: ES_ES must be tested first,
            // because the broader branch below also matches any code containing ES.
            if (GameState.Instance.ActiveUserLanguaje.Contains("ES_ES"))
            {

                marcaTexto.text = "Tutti crescendo";
                marca.texture = algarImg;
               
                marca.SetNativeSize();

                if (GameState.Instance.ActiveUserLanguaje.Contains("ES_ES")) { 
                    selectedImages = cescendoAnd; 
                    // Unity colors take 0..1 channels, so the 0..255 components are divided by
                    // 255.
                    barraSuperior.color = new Color(0, 122f / 255f, 47f / 255f, 1);
                }

                // Only this branch hides the button that reopens the version scene.
                btnElegirVersion.SetActive(false);

            } else if (GameState.Instance.ActiveUserLanguaje.Contains("VAL") || GameState.Instance.ActiveUserLanguaje.Contains("EN") || GameState.Instance.ActiveUserLanguaje.Contains("ES"))
            {
                marcaTexto.text = "Andantino";
                marca.texture = brmeraImg;
               
                marca.SetNativeSize();

                // Any code reaching here that contains EN gets andantinoEng; the remaining VAL or
                // ES codes get andantinoVal.
                if (GameState.Instance.ActiveUserLanguaje.Contains("EN"))
                {
                    selectedImages = andantinoEng;

                } else {
                
                        selectedImages = andantinoVal;
                }
            }

            // If the code matched neither branch, selectedImages keeps its inspector value; it
            // needs at least imagenesBotones.Count entries or the indexing throws.
            for (int i = 0; i < imagenesBotones.Count; i++)
                {
                imagenesBotones[i].texture = selectedImages[i];
            }
        }
    }

    /// <summary>
    /// Acts as a toggle. A stored user is signed out at once locally and then unregistered on the
    /// server in the background. Without a user, the login panel replaces the download panel.
    /// </summary>
    public void goUser() 
	{
		// Si está conectado desconectar
		if (dBManager.getCurrentUser() != null)
		{
			// The user is removed before closeSession starts, but products are cleared only after
			// all server calls finish, because closeSession still reads them.
			dBManager.quitUser ();
			
            userTxt.text = Utilities.getLocalizedMessage("conectar");
							
			StartCoroutine(closeSession());
		} else 
		{

			downloadPanel.SetActive (false);
			//  Si no está conectado lo redirigimos al panel de login
			userPanel.SetActive (true);
		}
		
	}

	/// <summary>
	/// Walks the saved products and posts one delDevice request per product, waiting for each in
	/// turn. Server errors are only logged, and the local product list is wiped afterwards whatever
	/// the replies were.
	/// </summary>
	private IEnumerator closeSession()
	{
		

		textPanelState.text = "";
        spinnerPanelState.SetActive(true);


        foreach (Metronomo aux in dBManager.getProducts())
		{

            // Token is lowercase hex MD5 of salt + order detail id + device id: BitConverter gives
            // pairs like AB-01, and removing dashes and lowering yields ab01…, 32 characters for
            // MD5's 16 bytes.
            byte[] stringBytes = Encoding.ASCII.GetBytes(salt + aux.idDetail + SystemInfo.deviceUniqueIdentifier);
            byte[] hashedBytes = new MD5CryptoServiceProvider().ComputeHash(stringBytes);
            string hashedTokenDelDevice = System.BitConverter.ToString(hashedBytes).Replace("-", "").ToLower();

            // Borramos el dispositivo en el servidor
            var formDelDevice = new WWWForm();

            formDelDevice.AddField("id_order_detail", aux.idDetail);
            formDelDevice.AddField("function", "delDevice");
            formDelDevice.AddField("device", SystemInfo.deviceUniqueIdentifier);
            formDelDevice.AddField("token", hashedTokenDelDevice);

            string urlTienda = "https://panel.example/itbook/";

            WWW www = new WWW(urlTienda, formDelDevice);

            // Esperamos que llegue el mensaje
            yield return www;



            Debug.Log("Borrado " + www.text + ", error: " + www.error);
           
		}

        dBManager.deleteAllProducts();
        spinnerPanelState.SetActive(false);



        // Waits one more frame before the coroutine ends.
        yield return 0; 
		
	}

	public void closeUser() 
	{
		userPanel.SetActive (false);
	}

    public void goInfo()
    {


    }

	// Cerrar la aplicación
	public void goPutCalle() 
	{

        
            Application.Quit ();
		

	}


    // Cargar escena de seleccionar versiones
    public void goVersiones()
    {

        SceneManager.LoadScene("VersionesScene", LoadSceneMode.Additive);

    }

	/// <summary>
	/// number is 1-based: it indexes the ISBN list at number - 1 and forms the download key
	/// number_language, e.g. level 2 in VAL checks 2_VAL. The viewer opens only when the notebook
	/// is both downloaded and recorded as purchased.
	/// </summary>
	public void goNivel(int number) 
	{
		
		// Si tenemos descargado el cuaderno cargamos la escena del visor cuaderno
		if (dBManager.isDownloadedCuaderno (number + "_" + GameState.Instance.ActiveUserLanguaje) && dBManager.isPurchased (IdentificadoresAppScript.getIsbns () [number - 1])) {

			GameState.Instance.ActiveUserAge = number;
			GameState.Instance.ActiveUserUnit = 0;
            GameState.Instance.CurrentPageBookSelected = 0;

			spinner.SetActive (true);


			SceneManager.LoadScene ("PrinvipalViewerScene");

		} else {

			// Si no, mostramos el panel para descargarla
			GameState.Instance.ActiveUserAge = number;
			// ActiveUserAge is set before activation because panelDescargasScript.OnEnable reads
			// it immediately to pick its title, image and ISBN.
			downloadPanel.SetActive (true);

		}



	}


    IEnumerator closeLecturaAviso()
    {

        yield return new WaitForSeconds(0.45f);
    }

    /// <summary>
    /// Waits 5.45 s, then starts closeLecturaAviso, which only waits a further 0.45 s and changes
    /// nothing.
    /// </summary>
    IEnumerator timerCloseLecturaAviso()
    {

        yield return new WaitForSeconds(5.45f);

        StartCoroutine(closeLecturaAviso());
    }

    /// <summary>
    /// Reports reachability by fetching a fixed external page: the callback gets false if the
    /// request ends with any error and true otherwise.
    /// </summary>
    IEnumerator checkInternetConnection(System.Action<bool> action)
    {
        WWW www = new WWW("https://google.com");
        yield return www;
        if (www.error != null)
        {
            action(false);
            
        }
        else
        {
            action(true);
        }
    }

    /// <summary>
    /// Returns strRaw without any character whose code is 65027, keeping the others in order; an
    /// empty input gives an empty string.
    /// </summary>
    string ClearString(string strRaw)
    {
        string currentString = "";

        foreach (char stringChar in strRaw)
        {
            if (stringChar != 65027)
                currentString = currentString + stringChar;
        }

        return currentString;
    }      



	public IEnumerator signIn(string userString, string passwordString, bool passHashed = false)
	{

		// Waits one frame before touching the UI.
		yield return 0;

		bool todoOk = false;

		userPanelState.SetActive(true);

		textPanelState.text = "";
		spinnerPanelState.SetActive (true);

		iTween.RotateBy(spinnerPanelState, iTween.Hash("z", -180f,"time",300f, "easetype", "linear", "looptype", iTween.LoopType.loop));


        // hashedString is lowercase hex MD5 of salt + password, unless passHashed is true, in
        // which case passwordString is used unchanged because it already is that hash.
        byte[] stringBytes = Encoding.ASCII.GetBytes(salt + passwordString);
        byte[] hashedBytes = new MD5CryptoServiceProvider().ComputeHash(stringBytes);
        string hashedString = passHashed ? passwordString : System.BitConverter.ToString(hashedBytes).Replace("-","").ToLower();


        // The getUser token binds both credentials: MD5 of salt + user + hashedString, in
        // lowercase hex.
        stringBytes = Encoding.ASCII.GetBytes(salt + userString + hashedString);
        hashedBytes = new MD5CryptoServiceProvider().ComputeHash(stringBytes);
        string hashedToken = System.BitConverter.ToString(hashedBytes).Replace("-", "").ToLower();

        var form = new WWWForm();

        form.AddField("user", userString);
        form.AddField("passwd", hashedString);
        form.AddField("function", "getUser");
        form.AddField("token", hashedToken);

        string urlTienda = "https://panel.example/itbook/";

        WWW www = new WWW(urlTienda, form);

        // Esperamos que llegue el mensaje
        yield return www;
       


        // Si existe un error
        if (www.error != null)
        {

            textPanelState.text = www.error;


        } else {

            // Replies are AES-encrypted; AES_Decrypt returns null on any failure.
            byte[] bytesDecrypted = AES_Decrypt(www.bytes);

            if (bytesDecrypted == null)
            {
                Debug.LogError("*** ERROR: No se ha podido desencriptar la cadena recibida del servidor.");
                userPanelState.SetActive(false);
                // Exits without running checkUpdates or saving the user.
                yield break;
            }

            string response = Encoding.ASCII.GetString(bytesDecrypted);

            // A reply shorter than 5 characters is taken as an unknown user; for example an empty
            // JSON array, [], has length 2.
            if(response.Length < 5)
            {
                spinnerPanelState.SetActive(false);

                // No existe el usuario 
                textPanelState.text = Utilities.getLocalizedMessage("noExisteUsuario");
            } else
            {
               
                // JsonUtility cannot read a top-level array, so the brackets are blanked to
                // spaces, turning a one-element array into a plain object.
                userIdClass user = JsonUtility.FromJson<userIdClass>(response.Replace('[', ' ').Replace(']',' '));


                // getBooksBought is authorized with a token from salt + customer id alone.
                stringBytes = Encoding.ASCII.GetBytes(salt + user.id_customer);
                hashedBytes = new MD5CryptoServiceProvider().ComputeHash(stringBytes);
                string hashedTokenCustomer = System.BitConverter.ToString(hashedBytes).Replace("-", "").ToLower();



                var formBooksBought = new WWWForm();
                formBooksBought.AddField("id_customer", user.id_customer);
                formBooksBought.AddField("function", "getBooksBought");
                formBooksBought.AddField("token", hashedTokenCustomer);

                // Hacemos la petición al servidor
                www = new WWW(urlTienda, formBooksBought);

                // Esperamos que llegue el mensaje
                yield return www;


                if (www.error != null)

                {
                    Debug.Log(www.error);
                    spinnerPanelState.SetActive(false);
                    textPanelState.text = www.error;
                }

                else
                {

                    bytesDecrypted = AES_Decrypt(www.bytes);

                    if (bytesDecrypted == null)
                    {
                        Debug.LogError("*** ERROR: No se ha podido desencriptar la cadena recibida del servidor.");
                        userPanelState.SetActive(false);
                        yield break;
                    }

                    response = Encoding.ASCII.GetString(bytesDecrypted);
                   

                    // Wraps the raw array reply in an items object so JsonUtility can fill
                    // ProductsData.items.
                    ProductsData loadedData = JsonUtility.FromJson<ProductsData>("{\"items\":" + response + "}");

                    if(loadedData.items.Length < 1)
                    {
                        // El usuario no tiene compras
                        textPanelState.text = Utilities.getLocalizedMessage("noCOmprasUsuario");

                    } else {

                        // WARNING COMPROBAR QUE NO SE HAN SUPERADO EL MAXIMO DE DISPOSTITIVOS.
                        bool maxDevices = false;
                        // Gathers one line per title rejected for too many devices, for the final
                        // message.
                        string titulos = "";

                        foreach (ProductItem aux in loadedData.items)
                        {
                            // A product is accepted when it lists fewer than 4 devices or already
                            // lists this one: 4 devices without this device is rejected, while 4
                            // including it is accepted.
                            bool deviceSaved = false;

                            foreach (string auxId in aux.devices)
                            {
                                if (auxId.Equals(SystemInfo.deviceUniqueIdentifier))
                                { 
                                    deviceSaved = true; 
                                }
                            }

                            // Si no se ha superado el número de dispositivos o el dispositivo puede estar registrado
                            if (aux.devices.Length < 4 || deviceSaved)
                            {


                                // Only ISBNs from IdentificadoresAppScript are handled, so
                                // purchases of other titles are skipped. Each match is saved
                                // locally and a setDevice request is posted and awaited before the
                                // loop moves on.
                                foreach (string isbn in IdentificadoresAppScript.getIsbns())
                                {
                                    if (isbn.Equals(aux.isbn))
                                    {


                                        // guardar en la base datos    
                                        dBManager.saveLibroComprado(aux.isbn, aux.expiration, aux.id_order_detail);



                                        // The setDevice token hashes salt + order detail id only,
                                        // unlike the delDevice token in closeSession, which also
                                        // includes the device id.
                                        stringBytes = Encoding.ASCII.GetBytes(salt + aux.id_order_detail);
                                        hashedBytes = new MD5CryptoServiceProvider().ComputeHash(stringBytes);
                                        string hashedTokenAddDevice = System.BitConverter.ToString(hashedBytes).Replace("-", "").ToLower();

                                        // Registramos el dispositivo en el servidor
                                        var formAddDevice = new WWWForm();

                                        formAddDevice.AddField("id_order_detail", aux.id_order_detail);
                                        formAddDevice.AddField("function", "setDevice");
                                        formAddDevice.AddField("device", SystemInfo.deviceUniqueIdentifier);
                                        formAddDevice.AddField("token", hashedTokenAddDevice); 

                                        www = new WWW(urlTienda, formAddDevice);

                                        // Esperamos que llegue el mensaje
                                        yield return www;

                            
                                    }
                                }

                            }
                            else {

                                // A rejected ISBN is deleted from the local database, so a device
                                // over the limit loses that title here.
                                foreach (string isbn in IdentificadoresAppScript.getIsbns())
                                {
                                    // Mira si existe un registro con ese isbn, si es asi lo guarda para hacer delete.
                                    if (isbn.Equals(aux.isbn))
                                    {
                                        Debug.Log("aux.book: " + aux.ToString()+ ", aux.isbn: " + aux.isbn);

                                        titulos += "\n" + aux.book;

                                        maxDevices = true;
                                        dBManager.deleteProduct(isbn);
                                    }
                                }
                            }




                        } // End foreach

                        spinnerPanelState.SetActive(false);

                        if(maxDevices){
                            textPanelState.text = "Número máximo de activaciones superado: \n" + titulos;
                            textPanelState.fontSize = 45;

                        }else
                        {
                            textPanelState.text = Utilities.getLocalizedMessage("siComprasUser"); 
                        }

                        

                    }
                    // Reached whether or not any purchase was accepted.
                    todoOk = true;


                }

            } // End if 


        } // End if

		// The status stays visible 2 s, then checkUpdates runs, even after errors, then 2 s more
		// before the panel closes.
		yield return new WaitForSeconds (2);

        yield return StartCoroutine(checkUpdates());

        yield return new WaitForSeconds (2);

        userPanelState.SetActive (false);

        if (todoOk)
        {
			CurrentUser usr = new CurrentUser ();
			usr.name = userString.Split('@')[0];
			usr.email = userString;
			usr.pass = hashedString;
            usr.version = GameState.Instance.ActiveUserLanguaje; 

            dBManager.saveUser (usr);

            userTxt.text = usr.name;
			userPanel.SetActive (false);

		}

	} // End signIn

    /// <summary>
    /// For each level 1 to 6 already downloaded in the current language, fetches the published
    /// version number. When DBManager.shouldUpdateCuaderno returns true for it, the level's folder
    /// is deleted so the download panel fetches it again.
    /// </summary>
    private IEnumerator checkUpdates()
    {


        Debug.Log("Version: " + GameState.Instance.ActiveUserLanguaje);


        for (int i = 1; i <= 6; i++){

            if(dBManager.isDownloadedCuaderno(i + "_" + GameState.Instance.ActiveUserLanguaje))
            {
                // Hay que comprobar actualizaciones
                textPanelState.text = Utilities.getLocalizedMessage("ActualizacionTxt");
                string response = "";

                WWW wwwVersion = new WWW("https://versions.example/Andantino/" + GameState.Instance.ActiveUserLanguaje  + "/Book"+i+".json");

                while (!wwwVersion.isDone) ;

                DBManager dbaux = new DBManager();

              

                
                if (wwwVersion.error == null)
                {
                    response = wwwVersion.text;
                } else
                {
                    // A failed fetch counts as version 0; a body that is not a plain integer makes
                    // int.Parse throw, ending the coroutine.
                    response = "0"; 
                }

// Miramos en la db local la versión que tenemos del cuaderno que toque, si es menor de la que está online se borra el cuaderno en la db local y se descargará desde el panel de descarga
                if (dbaux.shouldUpdateCuaderno(i + "_" + GameState.Instance.ActiveUserLanguaje, int.Parse(response)))
                {

                    Debug.Log("Tenemos que borrar el libro: " + Application.persistentDataPath + "/" + i + "_" + GameState.Instance.ActiveUserLanguaje);
                    // Recursively deletes the folder named by level and language, e.g.
                    // persistentDataPath/3_VAL for level 3 in VAL.
                    Directory.Delete(Application.persistentDataPath + "/" + i + "_" + GameState.Instance.ActiveUserLanguaje,true);
                }
            }
        }

        yield return 0;

    }

    /// <summary>
    /// Passes the typed plain password, so signIn hashes it itself.
    /// </summary>
    public void login()
    {
        StartCoroutine(signIn(mail.text,password.text));
    }

    public void salir()
    {
        Application.Quit();
    }

    /// <summary>
    /// Runs every frame. Refreshes the HasInternet flag that Start and panelDescargasScript read,
    /// and shows each of the six demo buttons only while its ISBN is not purchased.
    /// </summary>
    void Update()
    {

        if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            GameState.Instance.HasInternet = false;

        } else {
            GameState.Instance.HasInternet = true;
        }


        for (int i = 0; i < 6; i++)
        {
            if (dBManager.isPurchased(IdentificadoresAppScript.getIsbns()[i]))
            {
                btnsDemo[i].SetActive(false);
            }
            else
            {
                btnsDemo[i].SetActive(true);
            }

        }
    }

    /// <summary>
    /// Counts calls to delete; nothing in this class resets it.
    /// </summary>
    private int deleteNum = 0;
    /// <summary>
    /// The first five calls do nothing; the sixth and each later one recursively deletes everything
    /// under persistentDataPath and quits, or shows the path when it is missing.
    /// </summary>
    public void delete(){
        deleteNum++;
        if (deleteNum > 5)
        {
            if (Directory.Exists(Application.persistentDataPath))
            {
                txtversion.text = "Borrado, cerrar y abrir";
                Directory.Delete(Application.persistentDataPath, true);
                Application.Quit();
            }
            else
            {

                txtversion.text = "Error, borrar a mano: "+Application.persistentDataPath;
            }
        }

    }



    /// <summary>
    /// ASCII-encodes the text, decrypts it and decodes the result as ASCII; if AES_Decrypt fails,
    /// its null result makes GetString throw.
    /// </summary>
    public string DecryptFile(string textToDecript)
    {
        byte[] bytesToBeDecrypted = System.Text.Encoding.ASCII.GetBytes(textToDecript);
        return System.Text.Encoding.ASCII.GetString(AES_Decrypt(bytesToBeDecrypted));

    }

    /// <summary>
    /// Decrypts AES in CBC mode with a fixed ASCII key and IV and the default padding, writing
    /// through a CryptoStream into memory. Any exception, such as bad padding or a wrong length, is
    /// logged and null is returned, which callers treat as failure.
    /// </summary>
    public byte[] AES_Decrypt(byte[] bytesToBeDecrypted)
    { 
         byte[] decryptedBytes = null;
        
        try
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (RijndaelManaged AES = new RijndaelManaged())
                {
                    AES.KeySize = 256;
                    AES.BlockSize = 128;

                    AES.Key = Encoding.ASCII.GetBytes("AES_KEY_16_CHARS");
                    AES.IV = Encoding.ASCII.GetBytes("AES_IV_16_CHARS_");

                    AES.Mode = CipherMode.CBC;

                    using (var cs = new CryptoStream(ms, AES.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(bytesToBeDecrypted, 0, bytesToBeDecrypted.Length);
                        // Closing the CryptoStream flushes the final block before ms is read.
                        cs.Close();
                    }

                    decryptedBytes = ms.ToArray();
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError("*** ERROR [AgeSelectorScript] : Error al desencriptar la cadena. Exception: " + ex.ToString());
        }

        return decryptedBytes;

    }

}
