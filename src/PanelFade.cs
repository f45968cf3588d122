/*
 * Coroutine that fades panel from clear towards black over duracion seconds, one step per frame,
 * then loads the named scene. At 60 fps the default 0.3 is about 18 frames.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Fundido a negro antes de cambiar de escena.
/// </summary>
public class PanelFade : MonoBehaviour
{
    public Image panel;
    public float duracion = 0.3f;

    public IEnumerator goToScene(string sceneName)
    {
        panel.gameObject.SetActive(true);
        for (float t = 0; t < duracion; t += Time.deltaTime)
        {
            panel.color = new Color(0, 0, 0, t / duracion);
            yield return null;
        }
        SceneManager.LoadScene(sceneName);
    }
}
