using UnityEngine;

/// <summary>
/// Objetivo de una ficha de selección: se muestra y suena su AutoSound.
/// </summary>
public class ObjectiveScript : MonoBehaviour
{
    public ElementObjective Objective;
    public GameObject Prefab;
    public GameObject MainController;
    public bool Found;

    public void showObjective()
    {
        gameObject.SetActive(true);
    }

    // Aparece creciendo desde cero
    public void showObjectiveWithFirstTimeScaleEffect()
    {
        gameObject.SetActive(true);
        transform.localScale = Vector3.zero;
        iTween.ScaleTo(gameObject, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", 0.5f));
    }

    public void playSound()
    {
        ViewerController viewer = MainController.GetComponent<ViewerController>();
        viewer.StartCoroutine(viewer.loadSoundType(Objective, Objective.AutoSound));
    }
}
