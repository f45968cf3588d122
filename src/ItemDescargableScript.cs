/// <summary>
/// Cuaderno que se quiere descargar.
/// </summary>
public class ItemDescargableScript
{
    public string Cuaderno;
    public int Estado;
    public int Progreso;
    public string Url;
}
