using UnityEngine;

/// <summary>
/// Contenedor donde se sueltan los arrastrables; su Id es el que buscan sus ListContainersIds.
/// </summary>
public class ContainerScript : MonoBehaviour
{
    public Element Container;

    public void showContainer()
    {
        gameObject.SetActive(true);
    }
}
