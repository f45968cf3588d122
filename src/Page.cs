using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Una página de la ficha: los elementos de card.json y, en juego, sus objetos y su marcador.
/// </summary>
public class Page
{
    public List<Element> Containers { get; set; } = new List<Element>();
    public List<Element> Draggables { get; set; } = new List<Element>();
    public List<Element> Buttons { get; set; } = new List<Element>();
    public List<Element> Statics { get; set; } = new List<Element>();
    public List<Element> Touchables { get; set; } = new List<Element>();
    public List<ElementObjective> Objectives { get; set; } = new List<ElementObjective>();

    // En juego (campos: el JSON no los lee)
    public List<GameObject> ListContainersPrefabs = new List<GameObject>();
    public List<GameObject> ListDraggablesPrefabs = new List<GameObject>();
    public List<GameObject> ListButtonsPrefabs = new List<GameObject>();
    public List<GameObject> ListStaticsPrefabs = new List<GameObject>();
    public List<GameObject> ListTouchablesPrefabs = new List<GameObject>();
    public List<GameObject> ListObjectivesPrefabs = new List<GameObject>();
    public int SuccessGoals;
    public int SuccessCounter;
    public int NumPage;

    private int fails = 0;

    public int Fails
    {
        get { return fails; }
        set { fails = value; }
    }
}
