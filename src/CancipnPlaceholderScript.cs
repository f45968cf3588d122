/*
 * One song thumbnail created by CancionesControllerScript. update stores the entry, shows zero to
 * three stars and a background colour for the given score, and loads a PNG thumbnail from the
 * user's folder. updateAfterModify reads the score again from DBManager after progress has been
 * deleted. clickSong finds the card whose folder name equals the entry's "ficha" and stores it in
 * GameState; after a short delay it loads the scene for the card's type and sets FromPopUp, which
 * UpperBarScript.Start reads to reopen the activity list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;
using System;
using UnityEngine.SceneManagement;

public class CancipnPlaceholderScript : MonoBehaviour {
    public GameObject estrella1;
    public GameObject estrella2;
    public GameObject estrella3;
    public Image mini;
    private System.Collections.IDictionary gameData;
    /// <summary>
    /// Holds the card found by the latest clickSong; it is protected and starts null.
    /// </summary>
    protected Card card;

    public void update(System.Collections.IDictionary data, int stars)
    {
        gameData = data;
        Debug.Log("Stars para la ficha: " + stars);
        // Cases 1 and 2 only switch stars on, so the other stars keep the state they have on a
        // fresh instance; updateAfterModify sets all three explicitly.
        switch (stars)
        {
            case 0:
                estrella1.gameObject.SetActive(false);
                estrella2.gameObject.SetActive(false);
                estrella3.gameObject.SetActive(false);
                break;
            case 1:
                estrella1.gameObject.SetActive(true);
                break;
            case 2:
                estrella1.gameObject.SetActive(true);
                estrella2.gameObject.SetActive(true);
                break;
            case 3:
                estrella1.gameObject.SetActive(true);
                estrella2.gameObject.SetActive(true);
                estrella3.gameObject.SetActive(true);
                break;
        }
        // Any positive score gets the first colour, and zero or a negative score gets the second,
        // including values outside 0 to 3 that no case handles.
        if (stars>0)
        {
            gameObject.GetComponent<Image>().color = new Color(0.30588236f, 0.5803922f, 0.7921569f);
        }
        else
        {
            gameObject.GetComponent<Image>().color = new Color(0.9764706f, 0.7058824f, 0.23137255f);
        }
        // For "ficha" "12F3" the image is
        // <persistentDataPath>/<age>_<language>/miniaturas/12F3.png.
        string imgLocation = Application.persistentDataPath + "/" + GameState.Instance.ActiveUserAge + "_" +
                                GameState.Instance.ActiveUserLanguaje + "/miniaturas/"+ (string)gameData["ficha"]+".png";
        
        mini.sprite = LoadSprite(imgLocation);

    }


    private Sprite LoadSprite(string path)
    {
        if (string.IsNullOrEmpty(path)) return null;
        if (File.Exists(path))
        {
            byte[] bytes = File.ReadAllBytes(path);
            // The 1x1 texture is a placeholder; LoadImage resizes it to the size of the decoded
            // image.
            Texture2D texture = new Texture2D(1, 1);
            texture.LoadImage(bytes);
            // The sprite covers the whole texture, with its pivot at the centre.
            Sprite sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            return sprite;
        }
        Debug.Log("Falllo no existe la imagen "+path);
        // When the file is missing, the caller assigns this null, so the image ends up with no
        // sprite.
        return null;
        
 
    }

    public void updateAfterModify() {
        DBManager manager = new DBManager();
        // Uses the same key as CancionesControllerScript.Start: the notebook code before the first
        // 'F' and the full sheet code. gameData must already have been set by update.
        int currentStars = manager.getScore(((string)gameData["ficha"]).Split('F')[0], gameData["ficha"].ToString()).Stars;
        // Unlike update, every case sets all three stars, so a lower score hides stars that were
        // left on from before.
        switch (currentStars)
        {
            case 0:
                estrella1.gameObject.SetActive(false);
                estrella2.gameObject.SetActive(false);
                estrella3.gameObject.SetActive(false);
                break;
            case 1:
                estrella1.gameObject.SetActive(true);
                estrella2.gameObject.SetActive(false);
                estrella3.gameObject.SetActive(false);
                break;
            case 2:
                estrella1.gameObject.SetActive(true);
                estrella2.gameObject.SetActive(true);
                estrella3.gameObject.SetActive(false);
                break;
            case 3:
                estrella1.gameObject.SetActive(true);
                estrella2.gameObject.SetActive(true);
                estrella3.gameObject.SetActive(true);
                break;
        }
        if (currentStars>0)
        {
            gameObject.GetComponent<Image>().color = new Color(0.30588236f, 0.5803922f, 0.7921569f);
        } else
        {
            gameObject.GetComponent<Image>().color = new Color(0.9764706f, 0.7058824f, 0.23137255f);
        }
       
    }


    public void clickSong()
    {

        // The notebook and sheet codes go into GameState before the notebook lookup, which then
        // supplies CurrentNotebookFolder.
        GameState.Instance.CurrentNotebookCode = gameData["ficha"].ToString().Split('F')[0];
        GameState.Instance.CurrentSheetCode = gameData["ficha"].ToString();
        Notebook notebook = NotebooksController.getNotebookByID(GameState.Instance.CurrentNotebookCode);

        Debug.Log(" GameState.Instance.CurrentNotebookCode: " + GameState.Instance.CurrentNotebookCode);
        GameState.Instance.CurrentNotebookFolder = notebook.FolderLocation;


       

        Debug.Log(" GameState.Instance.CurrentNotebookFolder: " + GameState.Instance.CurrentNotebookFolder);
        
        List<Card> cards = UtilitiesViewers.AgileGetCardsForWorkBook(notebook);

        // The last matching card is used; with no match, card stays as before and loadCard
        // fails when it is null.
        foreach (Card currentCard in cards)
        {
            if (gameData["ficha"].Equals( currentCard.FolderName))
            {
                card = currentCard;
            }
        }
        GameState.Instance.CurrenCard = card;
        StartCoroutine(loadCard());


    }


    public IEnumerator loadCard()
    {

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
        // Set before loading so that UpperBarScript.Start, seeing it true, loads
        // ActividadesInteractivasScene again; CancionesControllerScript.Start sets it back to
        // false.
        GameState.Instance.FromPopUp = true;
        // A single-mode load, so the card scene replaces all open scenes.
        SceneManager.LoadSceneAsync(sceneName);
    }
}
