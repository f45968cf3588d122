/// <summary>
/// Un cuaderno de fichas descargado: su carpeta.
/// </summary>
public class Notebook
{
    public string FolderLocation;
}
