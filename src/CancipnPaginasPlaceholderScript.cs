/*
 * Drives one activity tile. update stores the entry's dictionary and picks an icon from its
 * numeric "tipo", and clickSong uses the same "tipo" to open the activity. Types 2 and 3
 * instantiate a prefab and run its loadData coroutine. Types 4, 5 and 8 hand the entry to
 * GameState and load a scene additively, 7 opens a file under streamingAssetsPath, and 10 resolves
 * a notebook card and replaces the current scene with the scene for that card's type. Other
 * values, including 9, do nothing on click.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public class CancipnPaginasPlaceholderScript : MonoBehaviour
{

    public RawImage tipoActividad;
    public Texture tip1;
    public Texture tip2;
    public Texture tip3;
    public Texture tip4;
    public Texture tip7;
    public Texture tip8;
    public Texture tip10;

    /// <summary>
    /// Set by update and read by clickSong, so update must run before any click.
    /// </summary>
    private System.Collections.IDictionary gameData;
    protected Card card;

    public void update(System.Collections.IDictionary data)
    {
        gameData = data;
        // "tipo" must be a string holding an integer; a non-string value fails the cast, and
        // non-numeric text makes int.Parse throw.
        switch (int.Parse((string)gameData["tipo"]))
        {
            // -5 hides the icon by clearing its texture and making the image fully transparent.
            case -5:
                tipoActividad.texture = null;
                tipoActividad.color = new Color(0f, 0f, 0f, 0f);

                break;
            case 1:
                tipoActividad.texture = tip1;
                break;
            case 2:
                tipoActividad.texture = tip2;
                break;
            case 3:
                tipoActividad.texture = tip3;
                break;
            case 4:
                // Types 1, 4 and 9 share the tip1 icon; values with no case keep whatever texture
                // the image already has.
                tipoActividad.texture = tip1;
                break;
            case 5:
                tipoActividad.texture = tip4;
                break;
            case 7:
                tipoActividad.texture = tip7;
                break;
            case 8:
                tipoActividad.texture = tip8;

                break;
            case 9:
                tipoActividad.texture = tip1;
                break;
            case 10:
                tipoActividad.texture = tip10;

                break;
        }
    }

    public void clickSong()
    {
        switch (int.Parse((string)gameData["tipo"]))
        {
            case 3: 		
               
                GameObject orquestaGo = (GameObject)Instantiate(Resources.Load("Prefabs/Orquesta", typeof(GameObject)));
                orquestaGo.SetActive(true);
                // The coroutine runs on this component, not on the new object, so it depends on
                // this tile staying active.
                StartCoroutine(orquestaGo.GetComponent<OrquestaScript>().loadData(gameData));

                break;
            case 2:
                GameObject videoGo = (GameObject)Instantiate(Resources.Load("Prefabs/Videopentagrama", typeof(GameObject)));
                videoGo.SetActive(true);
                StartCoroutine(videoGo.GetComponent<VideoPentagramaScript>().loadData(gameData));

                break;
		case 4:
				// The target scene reads the entry from GameState, so it is stored before the load
				// starts.
				GameState.Instance.GameData = gameData;
				SceneManager.LoadSceneAsync("ImagenPentagramaScene", LoadSceneMode.Additive);

				break;
		case 5:
		case 8:
			GameState.Instance.GameData = gameData;
			SceneManager.LoadSceneAsync("ImagenScene", LoadSceneMode.Additive);

			break;
            case 7:
                    // Builds a file URL from the streaming assets path followed directly by
                    // "subTitulo", with spaces escaped as %20; nothing is inserted between the two
                    // parts, so "subTitulo" must supply its own leading separator.
                    Application.OpenURL(("file://" + Application.streamingAssetsPath + (string)gameData["subTitulo"]).Replace(" ", "%20"));

                break;
            case 9:
                break;
            case 10:
                
                // The notebook code is the part of "ficha" before the first 'F'; the sheet code is
                // the whole "ficha".
                GameState.Instance.CurrentNotebookCode = gameData["ficha"].ToString().Split('F')[0];
                GameState.Instance.CurrentSheetCode = gameData["ficha"].ToString();
                Notebook notebook = NotebooksController.getNotebookByID(GameState.Instance.CurrentNotebookCode);

                Debug.Log(" GameState.Instance.CurrentNotebookCode: " + GameState.Instance.CurrentNotebookCode);
                GameState.Instance.CurrentNotebookFolder = notebook.FolderLocation;

                Debug.Log(" GameState.Instance.CurrentNotebookFolder: " + GameState.Instance.CurrentNotebookFolder);
                List<Card> cards = UtilitiesViewers.AgileGetCardsForWorkBook(notebook);

                // If several cards match, the last one wins; if none match, card keeps its
                // previous value, which may be null.
                foreach (Card currentCard in cards)
                {
                    if (gameData["ficha"].Equals(currentCard.FolderName))
                    {
                        card = currentCard;
                    }
                }
                // GameState receives the chosen card before the scene that uses it is loaded.
                GameState.Instance.CurrenCard = card;
                StartCoroutine(loadCard());
                break;

        }

    }

    public IEnumerator loadCard()
    {
        
        // Waits 0.1 seconds before choosing the scene; card must be non-null by then, or reading
        // Type throws.
        yield return new WaitForSeconds(0.1f);
        if (card.Type.Equals("Arrastre"))
        {

            StartCoroutine(loadCardFromFadeScene("Arrastre"));
        }
        else if (card.Type.Equals("Texto"))
        {

            StartCoroutine(loadCardFromFadeScene("Texto"));
        }
        else if (card.Type.Equals("Translation"))
        {

            StartCoroutine(loadCardFromFadeScene("SeleccionOrdenadoTexto"));
        }
        else if (card.Type.Equals("Seleccion"))
        {

            StartCoroutine(loadCardFromFadeScene("SeleccionObjetivos"));
        }
        else if (card.Type.Equals("Memory"))
        {

            StartCoroutine(loadCardFromFadeScene("Memory"));
        }
        else if (card.Type.Equals("Difference"))
        {

            StartCoroutine(loadCardFromFadeScene("Differences"));

        }
        else if (card.Type.Equals("Pintar"))
        {

            StartCoroutine(loadCardFromFadeScene("Paint"));

        }
        else if (card.Type.Equals("Count"))
        {

            StartCoroutine(loadCardFromFadeScene("Contar"));
        }
        else if (card.Type.Equals("Ahorcado"))
        {

            StartCoroutine(loadCardFromFadeScene("Ahorcado"));
        }
        else if (card.Type.Equals("Crucigrama"))
        {
            StartCoroutine(loadCardFromFadeScene("Crucigrama"));
        }
        else if (card.Type.Equals("Laberinto"))
        {

            StartCoroutine(loadCardFromFadeScene("Laberinto"));
        }
        else if (card.Type.Equals("Wordsearch"))
        {

            StartCoroutine(loadCardFromFadeScene("SopaLetrasScene"));
        }
        else if (card.Type.Equals("Puzzle"))
        {

            // Puzzle cards open the same scene as Arrastre cards, and a Type not listed loads no
            // scene.
            StartCoroutine(loadCardFromFadeScene("Arrastre"));
        }
        else if (card.Type.Equals("Libre"))
        {

            StartCoroutine(loadCardFromFadeScene("Libre"));
        }
        else if (card.Type.Equals("Trazo"))
        {

            StartCoroutine(loadCardFromFadeScene("Trazo"));
        }
        else if (card.Type.Equals("SelectPaint"))
        {

            StartCoroutine(loadCardFromFadeScene("PintarSeleccion"));
        }

    }

    private IEnumerator loadCardFromFadeScene(string sceneName)
    {

        yield return 0;
        // After one frame the scene loads in single mode, so it replaces every open scene; unlike
        // CancipnPlaceholderScript.loadCardFromFadeScene, this leaves FromPopUp unchanged.
        SceneManager.LoadSceneAsync(sceneName);
    }
}
