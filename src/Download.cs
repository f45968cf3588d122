/// <summary>
/// Descarga en curso de un cuaderno: progreso de 0 a 1, -1 si hay error.
/// </summary>
public class Download
{
    public ItemDescargableScript pack;
    public float DownloadProgress;
    public bool downloadError;
}
