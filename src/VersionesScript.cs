using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Escena de elegir versión: guarda la elegida y vuelve a cargar el inicio.
/// </summary>
public class VersionesScript : MonoBehaviour
{
    // ES_ES, VAL, EN o ES
    public void elegirVersion(string version)
    {
        new DBManager().saveLanguaje(version);
        SceneManager.LoadScene("AgeSelectorScene");
    }
}
