/*
 * Shows one page of the active user's notebook, or the index. Start reads the canciones table of
 * ejercicios.json from the age_language folder. It then opens the selected page: the image comes
 * from paginas/<n>.png, plus one thumbnail under parentLayout for each activity whose pagina
 * matches. goToPage and goToIndex both destroy the earlier thumbnails first, so miniaturas holds
 * only those of the view on screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MiniJSON;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Visor del cuaderno: muestra una página con las miniaturas de sus actividades, o el índice.
/// </summary>
public class MainViewScript : MonoBehaviour
{
    public RawImage pagina;
    public GameObject indice;
    public GameObject m_ThumbnailItemPrefab;
    public GameObject parentLayout;
    public UpperBarScript upperBar;

    private IDictionary canciones;
    private List<GameObject> miniaturas = new List<GameObject>();

    IEnumerator Start()
    {
        string path = carpeta() + "/ejercicios.json";
        if (File.Exists(path))
        {
            canciones = (IDictionary)((IDictionary)Json.Deserialize(File.ReadAllText(path)))["canciones"];
        }
        else
        {
            // Without the file, canciones stays null, so goToPage still shows the page image but
            // adds no thumbnails.
            Debug.LogError("Cannot find file!");
        }

        goToPage(GameState.Instance.CurrentPageBookSelected);

        // Un frame después, cuando el Start de la barra ya ha puesto la paleta ES_ES
        yield return null;
        // The Contains check runs one frame after start, so demo codes such as ES_DEMO switch the
        // upper bar after its own Start has run.
        if (GameState.Instance.ActiveUserLanguaje.Contains("_DEMO"))
        {
            upperBar.IsDemoVersion();
        }
    }

    private string carpeta()
    {
        return Application.persistentDataPath + "/" + GameState.Instance.ActiveUserAge + "_" + GameState.Instance.ActiveUserLanguaje;
    }

    public void goToPage(int numPagina)
    {
        quitarMiniaturas();
        indice.SetActive(false);
        pagina.gameObject.SetActive(true);

        string imagen = carpeta() + "/paginas/" + numPagina + ".png";
        Texture2D tex = null;
        if (File.Exists(imagen))
        {
            // The 2x2 size is only a placeholder; LoadImage resizes the texture to the PNG's own
            // size.
            tex = new Texture2D(2, 2);
            tex.LoadImage(File.ReadAllBytes(imagen));
            tex.name = "paginas/" + numPagina;
        }
        // A missing image leaves tex null, which clears the page shown before instead of keeping
        // it.
        pagina.texture = tex;

        if (canciones == null)
        {
            return;
        }
        // Una miniatura por cada actividad de esta página
        foreach (IDictionary actividad in canciones.Values)
        {
            // Activities without a pagina key are skipped. For example, with activities on pages
            // 3, 3 and 5, goToPage(3) makes two thumbnails.
            if (actividad.Contains("pagina") && Convert.ToInt32(actividad["pagina"]) == numPagina)
            {
                GameObject item = Instantiate(m_ThumbnailItemPrefab);
                // Passing false keeps the prefab's local layout instead of its world position, so
                // the layout group places it.
                item.transform.SetParent(parentLayout.transform, false);
                item.SetActive(true);
                item.GetComponent<CancipnPaginasPlaceholderScript>().update(actividad);
                miniaturas.Add(item);
            }
        }
    }

    public void goToIndex()
    {
        quitarMiniaturas();
        pagina.gameObject.SetActive(false);
        indice.SetActive(true);
    }

    private void quitarMiniaturas()
    {
        foreach (GameObject item in miniaturas)
        {
            Destroy(item);
        }
        miniaturas.Clear();
    }
}
