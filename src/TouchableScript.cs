using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Elemento que se toca en una ficha de selección: CorrectOne si corresponde al objetivo actual.
/// </summary>
public class TouchableScript : MonoBehaviour
{
    public Element Touchable;
    public GameObject MainController;
    public SeleccionObjetivosScript viewerController;
    public Text txtLabel;
    public bool CorrectOne;

    void Awake()
    {
        txtLabel = GetComponentInChildren<Text>();
        GetComponent<tk2dUIItem>().OnClick += onClick;
    }

    public void showTouchable()
    {
        gameObject.SetActive(true);
    }

    public void showLabel()
    {
        txtLabel.text = UtilitiesViewers.getLanguageValue(Touchable.Label) ?? "";
    }

    private void onClick()
    {
        bool correct = CorrectOne;
        if (correct)
        {
            // Ya encontrado: no cuenta dos veces
            GetComponent<BoxCollider>().enabled = false;
            viewerController.CountCorrect++;
        }
        viewerController.StartCoroutine(viewerController.selectedIsCorrect(correct));
    }
}
