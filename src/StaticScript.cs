using UnityEngine;

/// <summary>
/// Imagen fija de la página.
/// </summary>
public class StaticScript : MonoBehaviour
{
    public Element Static;
    public GameObject MainController;

    public void showStatics()
    {
        gameObject.SetActive(true);
    }
}
