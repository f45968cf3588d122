using System.Collections.Generic;

/// <summary>
/// Una ficha, leída de su card.json (las claves son los nombres de las propiedades).
/// </summary>
public class Card
{
    public string Type { get; set; } = "";
    public string ImageBackGround { get; set; } = "";
    public bool DraggablesConsumibles { get; set; }
    public bool DraggablesCarousel { get; set; }
    public bool DraggableRandom { get; set; }
    public bool ErrorEnabled { get; set; }
    public bool ReturnDraggable { get; set; }
    public bool MarkAllObjectives { get; set; }
    public bool TouchablesRandom { get; set; }
    public bool Scroll { get; set; }
    public Dictionary<string, string> Statement { get; set; } = new Dictionary<string, string>();
    public List<Page> Pages { get; set; } = new List<Page>();

    // Carpeta de la ficha dentro del cuaderno, p. ej. "3F1" (no viene del JSON)
    public string FolderName;
}
