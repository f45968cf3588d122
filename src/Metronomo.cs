using SQLite4Unity3d;

/// <summary>
/// Libro comprado por el usuario, tal como lo da la tienda.
/// </summary>
public class Metronomo
{
    [PrimaryKey]
    public string idDetail { get; set; }
    public string isbn { get; set; }
    public string expiration { get; set; }
}
