/*
 * A draggable piece on a card page. Awake hooks onRelease to the tk2d item, and showDraggable
 * records where the piece was shown so that effectMoveToInitialPosition can send it back. On
 * release the piece tests the current page's containers in order. It then tells
 * SeleccionArrastreScript, through selectedIsCorrect, whether it landed on a free container and
 * whether that container was a right one.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pieza arrastrable: al soltarla dentro de un contenedor libre comprueba si es el suyo
/// (ListContainersIds); la correcta se coloca encima. Cada suelta la puntúa el visor.
/// </summary>
public class DraggableScript : MonoBehaviour
{
    public Element Draggable;
    public GameObject MainController;
    public Text txtLabel;
    public AudioSource audioSourceSound;

    private bool isPlacedOnContainer;
    private Vector3 initialPosition;

    void Awake()
    {
        txtLabel = GetComponentInChildren<Text>();
        audioSourceSound = GetComponent<AudioSource>();
        GetComponent<tk2dUIItem>().OnRelease += onRelease;
    }

    public void showDraggable()
    {
        // Recorded on every show, so the position given to showDraggableAtPosition becomes the
        // return point.
        initialPosition = transform.localPosition;
        gameObject.SetActive(true);
    }

    public void showDraggableAtPosition(Vector3 position)
    {
        transform.localPosition = position;
        showDraggable();
    }

    public void showLabel()
    {
        txtLabel.text = UtilitiesViewers.getLanguageValue(Draggable.Label) ?? "";
    }

    public void playSound()
    {
        ViewerController viewer = MainController.GetComponent<ViewerController>();
        viewer.StartCoroutine(viewer.loadSoundType(Draggable, Draggable.SuccessSound, audioSourceSound));
    }

    // Vuelve a donde se mostró, en t segundos
    public void effectMoveToInitialPosition(float t)
    {
        // MoveBy takes a relative offset: a piece shown at (0,0,0) and now at (2,-1,0) moves by
        // (-2,1,0).
        Vector3 move = initialPosition - transform.localPosition;
        iTween.MoveBy(gameObject, iTween.Hash("x", move.x, "y", move.y, "z", move.z, "time", t));
    }

    private void onRelease()
    {
        SeleccionArrastreScript viewer = MainController.GetComponent<SeleccionArrastreScript>();
        bool movedToContainer = false;
        bool correct = false;

        foreach (GameObject container in viewer.currentPage.ListContainersPrefabs)
        {
            Bounds bounds = container.GetComponent<tk2dSprite>().GetBounds();
            // Recentred on the container's world position, so the test compares it with the
            // piece's world position.
            bounds.center = container.transform.position;
            if (!container.activeInHierarchy || viewer.getListContainersUsed().Contains(container) || !bounds.Contains(transform.position))
            {
                continue;
            }
            // A free but wrong container sets movedToContainer and the loop goes on, so a later
            // matching container can still take the piece.
            movedToContainer = true;
            if (Draggable.ListContainersIds.Contains(container.GetComponent<ContainerScript>().Container.Id))
            {
                correct = true;
                // Marking the container as used keeps other pieces from landing on it.
                viewer.getListContainersUsed().Add(container);
                transform.position = container.transform.position;
                break;
            }
        }

        isPlacedOnContainer = correct;
        Debug.Log(name + " soltado: contenedor " + movedToContainer + ", correcto " + correct);
        viewer.StartCoroutine(viewer.selectedIsCorrect(correct, gameObject, movedToContainer));
    }

    public bool IsPlacedOnContainer
    {
        get { return isPlacedOnContainer; }
    }
}
