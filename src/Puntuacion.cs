using SQLite4Unity3d;

/// <summary>
/// Estrellas conseguidas en la ficha de un cuaderno.
/// </summary>
public class Puntuacion
{
    [PrimaryKey]
    public string ficha { get; set; }
    public string cuaderno { get; set; }
    public int Stars { get; set; }
}
