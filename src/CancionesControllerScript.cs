/*
 * Builds the song activity list. Start reads ejercicios.json from the folder for the active user's
 * age and language, keeps the "canciones" entries whose "tipo" is "10", and creates one thumbnail
 * per entry under parentLayout with its saved star count. The thumbnails are kept in miniaturas so
 * that borrarProgreso can make each one reread its score after the records are deleted. goBack
 * clears the FromPopUp flag and unloads the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MiniJSON;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CancionesControllerScript : MonoBehaviour
{

    public GameObject m_ThumbnailItemPrefab;
    public GameObject parentLayout;
    public GameObject lastElement;
    public Text titleTxt;
    public Text btnReiniciar;
    public ScrollRect myScrollRect;
    /// <summary>
    /// Filled only in Start. Both lists are created before the file check, so borrarProgreso loops
    /// over an empty list when the file is missing.
    /// </summary>
    private List<System.Collections.IDictionary> listaCanciones;
    private List<GameObject> miniaturas;
    // Use this for initialization
    void Start()
    {
        GameState.Instance.FromPopUp = false;
        listaCanciones = new List<System.Collections.IDictionary>();
        miniaturas = new List<GameObject>();
        titleTxt.text = Utilities.getLocalizedMessage("actividadesInteractivas");
        btnReiniciar.text = Utilities.getLocalizedMessage("btnReiniciar");
        DBManager manager = new DBManager();

        // The path is <persistentDataPath>/<age>_<language>/ejercicios.json; for example, age 3
        // and language "ES_ES" give "3_ES_ES/ejercicios.json".
        string path = Path.Combine(Application.persistentDataPath, GameState.Instance.ActiveUserAge + "_" +
                                GameState.Instance.ActiveUserLanguaje + "/ejercicios.json");

        if (File.Exists(path))
        {
            string json = File.ReadAllText(path);
            System.Collections.IDictionary dict =
               (System.Collections.IDictionary)Json.Deserialize(json);

            System.Collections.IDictionary canciones =
                (System.Collections.IDictionary)dict["canciones"];

            foreach (string key in canciones.Keys)
            {
                Debug.Log("cancion: " + ((System.Collections.IDictionary)canciones[key])["tipo"]);
                // Equals against the string "10" matches only entries whose tipo is stored as that
                // exact string.
                if (((System.Collections.IDictionary)canciones[key])["tipo"].Equals("10"))
                {

                    listaCanciones.Add((System.Collections.IDictionary)canciones[key]);
                }

            }

            for (int i = 0; i < listaCanciones.Count; i++)
            {
                CancipnPlaceholderScript itemPrefab = null;
                System.Collections.IDictionary currentGame = listaCanciones[i];
          

                if ( currentGame["tipo"].Equals("10"))
                {

                    itemPrefab = Instantiate(m_ThumbnailItemPrefab.gameObject).GetComponent<CancipnPlaceholderScript>();
                    itemPrefab.transform.SetParent(parentLayout.transform, false);
                    itemPrefab.gameObject.SetActive(true);

                    // The score key is the text of "ficha" before its first 'F', plus the full
                    // "ficha"; for "12F3" the call is getScore("12", "12F3").
                    itemPrefab.update(currentGame, manager.getScore(((string)currentGame["ficha"]).Split('F')[0], currentGame["ficha"].ToString()).Stars);
                   
                    miniaturas.Add(itemPrefab.gameObject);
                }
            }
            // This is added after the loop, so it is always the last child of the layout.
            GameObject lastItem = Instantiate(lastElement.gameObject);
            lastItem.transform.SetParent(parentLayout.transform, false);
            lastItem.gameObject.SetActive(true);
        


        }
        else
        {
            Debug.LogError("Cannot find file!");
        }
        // Runs whether or not the file was found, leaving the list scrolled to its top.
        myScrollRect.verticalNormalizedPosition = 1f;
    }

    public void borrarProgreso()
    {
        Debug.Log("Borrar progreso");
        DBManager manager = new DBManager();
        manager.deleteREcordsUser();
        foreach (GameObject go in miniaturas) {
            go.GetComponent<CancipnPlaceholderScript>().updateAfterModify();
        }
    }

    public void goBack()
    {

        GameState.Instance.FromPopUp = false;
        SceneManager.UnloadScene("ActividadesInteractivasScene");
    }
}
