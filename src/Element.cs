using System.Collections.Generic;

/// <summary>
/// Un elemento de una página (contenedor, arrastrable, botón, estático o tocable), de card.json.
/// </summary>
public class Element
{
    public string Id { get; set; } = "";
    public string ImageName { get; set; } = "";
    public float PosInitialX { get; set; }
    public float PosInitialY { get; set; }
    // {IDIOMA: texto o fichero de sonido}
    public Dictionary<string, string> Label { get; set; } = new Dictionary<string, string>();
    public Dictionary<string, string> AutoSound { get; set; } = new Dictionary<string, string>();
    public Dictionary<string, string> SuccessSound { get; set; } = new Dictionary<string, string>();
    // Contenedores donde este arrastrable es correcto
    public List<string> ListContainersIds { get; set; } = new List<string>();
    public string Action { get; set; } = "";
    public string ActionValue { get; set; } = "";
}
