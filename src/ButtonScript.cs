using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Botón de la página: "Forward" avisa al visor para pasar de página; los demás reproducen su
/// AutoSound.
/// </summary>
public class ButtonScript : MonoBehaviour
{
    public Element Button;
    public GameObject MainController;
    public ViewerController viewerController;
    public Text txtLabel;

    void Awake()
    {
        txtLabel = GetComponentInChildren<Text>();
        GetComponent<tk2dUIItem>().OnClick += onClick;
    }

    public void showButton()
    {
        gameObject.SetActive(true);
    }

    public void showLabel()
    {
        txtLabel.text = UtilitiesViewers.getLanguageValue(Button.Label) ?? "";
    }

    private void onClick()
    {
        ViewerController viewer = MainController.GetComponent<ViewerController>();
        if (Button.Action.Equals("Forward"))
        {
            viewer.buttonNextPageTapped = true;
        }
        else
        {
            viewer.StartCoroutine(viewer.loadSoundType(Button, Button.AutoSound));
        }
    }
}
