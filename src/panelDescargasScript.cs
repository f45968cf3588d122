/*
 * Controls the download panel for the level in GameState.ActiveUserAge. OnEnable sets the title,
 * image and the login, buy and demo blocks from whether a user is stored, whether the ISBN at
 * ActiveUserAge - 1 is purchased and whether the demo is downloaded. descargar and descargarDemo
 * either open a downloaded notebook in the viewer or queue an ItemDescargableScript with
 * DownloadsManager, keeping it in itemDescarga and its suffix in demo. Update polls
 * DownloadsManager each frame for progress or errors. Once the DBManager record appears, it hides
 * the progress UI and relabels the buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class panelDescargasScript : MonoBehaviour
{

    public Text descrpLogin;
    public Text loginBtn;

    public Text descrpComprar;
    public Text comprarBtn;

    public Text descrpDemo;
    public Text demoBtn;

    public Text title;
    public Text btnCancelar;

    public Text percentTxt;

    public GameObject gameObjectLogin;
    public GameObject gameObjectDemo;

    public GameObject panelDescargando;

    public GameObject descarga;
    public GameObject panelNoIternet;

    public Text panelNoIternetTxt;

    public Button demoBtnImg;

    public Sprite btnImgDescarga;
    public Sprite btnImgNormal;

    public RawImage imgSiringa;

    private DBManager dBManager;
    private ItemDescargableScript itemDescarga;

    /// <summary>
    /// Either empty or _DEMO; Update appends it to the download key so it checks the record of
    /// whichever item was last queued.
    /// </summary>
    private string demo;

    /// <summary>
    /// Its selectedImages, chosen in AgeSelectorScript.Start, supplies the panel image.
    /// </summary>
    public AgeSelectorScript forImages;

    void OnEnable()
    {
        Debug.Log("OnEnable panelDescargasScript");

        //Por defecto la demo está deshabilitada
        demo = "";
        // With demo reset just above, a reopened panel looks for the full notebook's record until
        // a demo download is started.
        panelDescargando.SetActive(false);
        
        // Substring test on the language code: VAL or EN pick one title prefix, and any other
        // code, including ES and ES_ES, picks the other; ActiveUserAge is appended as the level
        // number.
        if (GameState.Instance.ActiveUserLanguaje.Contains("VAL") || GameState.Instance.ActiveUserLanguaje.Contains("EN"))
        {
            title.text = "Andantino " + GameState.Instance.ActiveUserAge;

        } else
        {
            title.text = "Tutti crescendo " + GameState.Instance.ActiveUserAge;
        }

        btnCancelar.text = Utilities.getLocalizedMessage("cancelar");
        
        // Inicializar la BD
        dBManager = new DBManager();

        // ActiveUserAge is 1-based, so level 1 uses selectedImages[0]; it must lie between 1 and
        // the list size.
        imgSiringa.texture = forImages.selectedImages[GameState.Instance.ActiveUserAge - 1];

        // Si existe un usuario no lo obligamos a hacer login
        if (dBManager.getCurrentUser() != null)
        {
            // Desactivamos el boton de login
            gameObjectLogin.SetActive(false);

            // Miramos si ya se ha comprado el cuaderno
            if (dBManager.isPurchased(IdentificadoresAppScript.getIsbns()[GameState.Instance.ActiveUserAge - 1]))
            {
                // Purchased: the buy block turns into a download button and the demo block is
                // hidden.
                descrpComprar.text = Utilities.getLocalizedMessage("descargar");
                comprarBtn.text = Utilities.getLocalizedMessage("descargar");

                // Si se ha comprado el libro no tiene sentido la demo..
                gameObjectDemo.SetActive(false);

            }
            else
            {
                gameObjectDemo.SetActive(true);
                descrpComprar.text = "Hay que comprar";
                comprarBtn.text = Utilities.getLocalizedMessage("comprarBtn");

                // Demo records use the key level_language_DEMO, e.g. 2_VAL_DEMO; the button reads
                // view when that record exists and download otherwise.
                if (dBManager.isDownloadedCuaderno(GameState.Instance.ActiveUserAge + "_" + GameState.Instance.ActiveUserLanguaje + "_DEMO"))
                {
                    demoBtn.text = Utilities.getLocalizedMessage("ver_demo");
                    demoBtnImg.image.sprite = btnImgNormal;
                }
                else
                {
                    demoBtn.text = Utilities.getLocalizedMessage("descargar_demo");
                    demoBtnImg.image.sprite = btnImgDescarga;

                }
            }


        } else { // Forzamos el login para bajar la demo

            // Without a stored user the login block is shown and purchases are not consulted, so
            // the buy and demo blocks always appear.
            loginBtn.text = Utilities.getLocalizedMessage("conectar");
            descrpLogin.text = Utilities.getLocalizedMessage("conectarDescr");
            gameObjectLogin.SetActive(true);

            descrpComprar.text = "Hay que comprar";
            comprarBtn.text = Utilities.getLocalizedMessage("comprarBtn");


            gameObjectDemo.SetActive(true);

            descrpDemo.text = Utilities.getLocalizedMessage("probar");

            if (dBManager.isDownloadedCuaderno(GameState.Instance.ActiveUserAge + "_" + GameState.Instance.ActiveUserLanguaje +"_DEMO"))
            {
                demoBtn.text = Utilities.getLocalizedMessage("ver_demo");
                demoBtnImg.image.sprite = btnImgNormal;

            }
            else
            {
                demoBtn.text = Utilities.getLocalizedMessage("descargar_demo");
                demoBtnImg.image.sprite = btnImgDescarga;

            }
        }


        // Reset on every activation so an error or progress display from an earlier visit does not
        // reappear.
        panelNoIternet.SetActive(false);
        panelNoIternetTxt.text = Utilities.getLocalizedMessage("no_internet");
        descarga.SetActive(false);


        // Reseteamos la variable porcentaje progreso
        percentTxt.text = "";

    }


    /// <summary>
    /// Asks DownloadsManager to drop the running download for itemDescarga, if one was queued,
    /// before hiding the panel.
    /// </summary>
    public void close()
    {
        if (itemDescarga != null)
        {
            DownloadsManager.Instance.RemoveItem(DownloadsManager.Instance.isDownloadingPack(itemDescarga));
        }
        
        gameObject.SetActive(false);
    }

    /// <summary>
    /// If the demo is already on disk it opens in the viewer. Otherwise, when online, the demo zip
    /// is queued and demo is set so Update tracks its record.
    /// </summary>
    public void descargarDemo()
    {


        // Si ya está descargada la demo la cargamos
        if (dBManager.isDownloadedCuaderno(GameState.Instance.ActiveUserAge + "_" + GameState.Instance.ActiveUserLanguaje + "_DEMO"))
        {
            // Changes the shared language for the session so the viewer loads demo files;
            // AgeSelectorScript.Start strips the suffix again on return.
            GameState.Instance.ActiveUserLanguaje = GameState.Instance.ActiveUserLanguaje + "_DEMO";
            GameState.Instance.ActiveUserUnit = 0;
			GameState.Instance.CurrentPageBookSelected = 0;


            SceneManager.LoadScene("PrinvipalViewerScene");

        }
        else
        {
            // Miramos si tenemos internet
            if (!GameState.Instance.HasInternet)
            {
                panelNoIternet.SetActive(true);
           
            } else
            {

                panelNoIternet.SetActive(false);

                // Ponemos el panel de descarga
                panelDescargando.SetActive(true);

                // Creamos el item descargable y lo guardamos en el gestor de descargas
                itemDescarga = new ItemDescargableScript();
                // The item key, e.g. 3_EN_DEMO, matches what isDownloadedCuaderno later checks,
                // and the zip name reuses it.
                itemDescarga.Cuaderno = GameState.Instance.ActiveUserAge + "_" + GameState.Instance.ActiveUserLanguaje+"_DEMO";
                itemDescarga.Estado = 0;
                itemDescarga.Progreso = 0;
                itemDescarga.Url = "https://files.example/andantino/" + GameState.Instance.ActiveUserAge + "_" + GameState.Instance.ActiveUserLanguaje + "_DEMO.zip";
           
                // Set before the download starts so Update looks up the _DEMO record.
                demo = "_DEMO";
                DownloadsManager.Instance.StartNewDownload(itemDescarga);

            }
        }
    }




	/// <summary>
	/// Opens the full notebook only when it is both downloaded and purchased. Otherwise, when
	/// online, a missing user or purchase opens the shop page in the browser, and a purchased
	/// notebook that is not yet downloaded is queued.
	/// </summary>
	public void descargar()
	{

        // Si lo tenemos descargado cargarlo
        if (dBManager.isDownloadedCuaderno(GameState.Instance.ActiveUserAge + "_" + GameState.Instance.ActiveUserLanguaje) && dBManager.isPurchased(IdentificadoresAppScript.getIsbns()[GameState.Instance.ActiveUserAge - 1]))
        {
            GameState.Instance.ActiveUserUnit = 0;
            GameState.Instance.CurrentPageBookSelected = 0;

            SceneManager.LoadScene("PrinvipalViewerScene");

        }
        else
        {
            // Miramos si tenemos internet
            if (!GameState.Instance.HasInternet)
            {
                panelNoIternet.SetActive(true);
            } else
            {

                panelNoIternet.SetActive(false);

                // Miramos si está logeado y ha comprado el libro.
                if(dBManager.getCurrentUser() == null || (dBManager.getCurrentUser() != null && !dBManager.isPurchased(IdentificadoresAppScript.getIsbns()[GameState.Instance.ActiveUserAge - 1])))
                {

                    // The shop page opens outside the app and the panel stays as it is.
                    Application.OpenURL("https://shop.example/educacio/module/activitatsdigitals/ActivitatsDigitals?module_action=list");

                } else
				{ 
					// Si el usuario está logeado y ha comprado el libro descarga el cuaderno.

					// Ponemos el panel de descarga
					panelDescargando.SetActive (true);

					// Creamos el item descargable y lo guardamos en el gestor de descargas
					itemDescarga = new ItemDescargableScript ();
					itemDescarga.Cuaderno = GameState.Instance.ActiveUserAge + "_" + GameState.Instance.ActiveUserLanguaje;
					itemDescarga.Estado = 0;
					itemDescarga.Progreso = 0;
					itemDescarga.Url = "https://files.example/andantino/"+GameState.Instance.ActiveUserAge + "_" + GameState.Instance.ActiveUserLanguaje + ".zip";

					// Clearing demo makes Update wait for the full notebook's record, not the demo
					// one.
					demo = "";
					DownloadsManager.Instance.StartNewDownload (itemDescarga);

				}

            }
        }
    }




    /// <summary>
    /// Each frame, fetches the active download for itemDescarga, if one was queued. A matching
    /// download with non-negative progress shows a percentage, or an error when the network drops.
    /// Otherwise -1 progress or downloadError shows an error. With no active download, the
    /// DBManager record decides whether it finished.
    /// </summary>
    void Update()
    {
        Download descargaActual = null;

        if (itemDescarga != null)
        {
            descargaActual = DownloadsManager.Instance.isDownloadingPack(itemDescarga);
        }

        if (descargaActual != null)
        {
            // Floor(progress) >= 0 rejects negative values such as -1, which the else branch then
            // treats as an error.
            if (descargaActual.pack.Cuaderno == itemDescarga.Cuaderno && Mathf.Floor(descargaActual.DownloadProgress) >= 0)
            {


                // Mostramos mensaje de error y desactivamos las cosas visuales cuando no hay cobertura
                if (Application.internetReachability.Equals(NetworkReachability.NotReachable))
                {
                    descarga.SetActive(false);
                    panelNoIternet.SetActive(true);
                    percentTxt.text = "Error";
                    panelNoIternetTxt.text = Utilities.getLocalizedMessage("err_descarga");
                    panelDescargando.SetActive(false);


                }
                else
                {
                    panelNoIternet.SetActive(false);
                    descarga.SetActive(true);

                    // Progress is treated as a fraction: 0.374 * 100 = 37.4, floored to 37, shows
                    // 37 %.
                    percentTxt.text = Mathf.Floor(descargaActual.DownloadProgress * 100) + " %";
                    percentTxt.gameObject.SetActive(true);
                    panelDescargando.SetActive(true);
                }    
                
            } else
            {
                // Reached for a negative progress or a different pack; -1 or downloadError shows
                // the error, and anything else only hides the progress bar.
                if (descargaActual.DownloadProgress == -1 || descargaActual.downloadError == true)
                {
                    descarga.SetActive(false);
                    panelNoIternet.SetActive(true);
                    percentTxt.text = "Error";
                    panelNoIternetTxt.text = Utilities.getLocalizedMessage("err_descarga");
                    panelDescargando.SetActive(false);

                } else
                {
                    descarga.SetActive(false);
                }
                
            }


        } else
        {
            // Caso que se haya descargado el cuaderno
            if (dBManager.isDownloadedCuaderno(GameState.Instance.ActiveUserAge + "_" + GameState.Instance.ActiveUserLanguaje + demo))
            {
                // Reached once DownloadsManager no longer reports the item, and also every frame
                // when nothing was queued; the record keyed with the demo suffix confirms
                // completion.
                descarga.SetActive(false);
                panelDescargando.SetActive(false);
                percentTxt.gameObject.SetActive(false);

                // Only a completed, purchased full notebook relabels the buy button as go; any
                // other completed record relabels the demo button as view.
                if(demo.Equals("") && dBManager.isPurchased(IdentificadoresAppScript.getIsbns()[GameState.Instance.ActiveUserAge - 1]))
                {
                    comprarBtn.text = Utilities.getLocalizedMessage("ir");
                } else
                {
                    demoBtn.text = Utilities.getLocalizedMessage("ver_demo");
                    demoBtnImg.image.sprite = btnImgNormal;
                }
                
            }
        }

    }
   
}
