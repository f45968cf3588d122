/*
 * Runs notebook downloads as coroutines on one object that is created on first use of Instance and
 * kept across scene loads. Each download is an entry in a list whose progress can be polled. Its
 * coroutine fetches the zip, unpacks it into a folder named after the notebook code under
 * persistentDataPath, fetches the current version number and records the notebook in the local
 * database, then removes the entry.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using UnityEngine;

/// <summary>
/// Gestor de descargas: se mantiene entre escenas para que la descarga siga mientras corren los frames.
/// </summary>
public class DownloadsManager : MonoBehaviour
{
    private static DownloadsManager instance;
    private List<Download> downloads = new List<Download>();

    public static DownloadsManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("DownloadsManager").AddComponent<DownloadsManager>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    public void StartNewDownload(ItemDescargableScript item)
    {
        // Starting the same notebook again removes the old entry, so the old coroutine stops at
        // its membership check instead of unpacking.
        RemoveItem(isDownloadingPack(item));
        Download download = new Download();
        download.pack = item;
        downloads.Add(download);
        StartCoroutine(descargar(download));
    }

    public Download isDownloadingPack(ItemDescargableScript item)
    {
        return downloads.Find(d => d.pack.Cuaderno == item.Cuaderno);
    }

    public void RemoveItem(Download download)
    {
        if (download != null)
        {
            downloads.Remove(download);
        }
    }

    private IEnumerator descargar(Download download)
    {
        WWW www = new WWW(download.pack.Url);
        while (!www.isDone)
        {
            download.DownloadProgress = www.progress;
            yield return null;
        }

        // Cancelada desde el panel
        if (!downloads.Contains(download))
        {
            yield break;
        }

        if (www.error != null)
        {
            Debug.Log("Error en la descarga de " + download.pack.Url + ": " + www.error);
            download.downloadError = true;
            // A failed entry stays in the list with downloadError set and progress -1.
            download.DownloadProgress = -1;
            yield break;
        }
        download.DownloadProgress = 1;

        // El código es <edad>_<idioma>[_DEMO]
        string cuaderno = download.pack.Cuaderno;
        // For example, "3_VAL_DEMO" gives edad 3 and languaje "VAL_DEMO"; the version request
        // below drops the _DEMO part.
        int edad = int.Parse(cuaderno.Split('_')[0]);
        string languaje = cuaderno.Substring(cuaderno.IndexOf('_') + 1);
        try
        {
            using (ZipArchive zip = new ZipArchive(new MemoryStream(www.bytes)))
            {
                // Extraction overwrites files that are already in the folder.
                zip.ExtractToDirectory(Path.Combine(Application.persistentDataPath, cuaderno), true);
            }
        }
        catch (InvalidDataException e)
        {
            Debug.Log("Error al descomprimir " + download.pack.Url + ": " + e.Message);
            download.downloadError = true;
            download.DownloadProgress = -1;
            yield break;
        }

        // La versión del cuaderno es la que da la dirección de versiones en este momento
        WWW wwwVersion = new WWW("https://versions.example/Andantino/" + languaje.Replace("_DEMO", "") + "/Book" + edad + ".json");
        yield return wwwVersion;
        int version;
        if (wwwVersion.error != null || !int.TryParse(wwwVersion.text.Trim(), out version))
        {
            // A failed or non-numeric version reply records version 0.
            version = 0;
        }

        new DBManager().saveCuaderno(cuaderno, languaje, edad, version);
        RemoveItem(download);
    }
}
