using UnityEngine;

/// <summary>
/// Los cuadernos de fichas del libro activo.
/// </summary>
public class NotebooksController
{
    // El cuaderno "3" de la ficha "3F1" está en <persistentDataPath>/<edad>_<idioma>/3
    public static Notebook getNotebookByID(string id)
    {
        Notebook notebook = new Notebook();
        notebook.FolderLocation = Application.persistentDataPath + "/" + GameState.Instance.ActiveUserAge + "_" +
                                  GameState.Instance.ActiveUserLanguaje + "/" + id;
        return notebook;
    }
}
