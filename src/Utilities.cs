/*
 * Gives the app's fixed texts in the active user's language. The language code, with _DEMO
 * removed, picks the VAL or EN column, and every other code, ES_ES and ES included, falls to the
 * Spanish one. Unknown keys come back unchanged, so a missing entry shows its key on screen
 * instead of failing.
 */
using System.Collections.Generic;

/// <summary>
/// Textos de la app en los idiomas de las versiones: ES (ES_ES y ES), VAL y EN.
/// </summary>
public class Utilities
{
    /// <summary>
    /// Every array holds three texts, one per column that getLocalizedMessage can pick. A shorter
    /// array would make that lookup throw IndexOutOfRangeException for the missing column.
    /// </summary>
    private static readonly Dictionary<string, string[]> textos = new Dictionary<string, string[]>
    {
        // clave: { ES, VAL, EN }
        { "ActualizacionTxt", new[] { "Comprobando actualizaciones...", "Comprovant actualitzacions...", "Checking for updates..." } },
        { "Titulo_Escoje_Idioma", new[] { "Elige la versión", "Tria la versió", "Choose the version" } },
        { "actividadesInteractivas", new[] { "Actividades interactivas", "Activitats interactives", "Interactive activities" } },
        { "btnReiniciar", new[] { "Reiniciar", "Reiniciar", "Restart" } },
        { "cancelar", new[] { "Cancelar", "Cancel·lar", "Cancel" } },
        { "comprarBtn", new[] { "Comprar", "Comprar", "Buy" } },
        { "conectar", new[] { "Conectar", "Connectar", "Sign in" } },
        { "conectarDescr", new[] { "Conéctate para descargar tus cuadernos", "Connecta't per a descarregar els teus quaderns", "Sign in to download your notebooks" } },
        { "descargar", new[] { "Descargar", "Descarregar", "Download" } },
        { "descargar_demo", new[] { "Descargar demo", "Descarregar demo", "Download demo" } },
        { "err_descarga", new[] { "Error en la descarga", "Error en la descàrrega", "Download error" } },
        { "idioma", new[] { "Idioma", "Idioma", "Language" } },
        { "ir", new[] { "Ir", "Anar", "Go" } },
        { "noCOmprasUsuario", new[] { "El usuario no tiene compras", "L'usuari no té compres", "The user has no purchases" } },
        { "noExisteUsuario", new[] { "Usuario o contraseña incorrectos", "Usuari o contrasenya incorrectes", "Wrong user or password" } },
        { "no_internet", new[] { "No hay conexión a internet", "No hi ha connexió a internet", "No internet connection" } },
        { "probar", new[] { "Prueba la demo", "Prova la demo", "Try the demo" } },
        { "salir", new[] { "Salir", "Eixir", "Exit" } },
        { "siComprasUser", new[] { "Compras cargadas", "Compres carregades", "Purchases loaded" } },
        { "usuario", new[] { "Usuario", "Usuari", "User" } },
        { "ver_demo", new[] { "Ver demo", "Veure demo", "See demo" } },
    };

    public static string getLocalizedMessage(string key)
    {
        // Replace strips _DEMO wherever it appears, so "VAL_DEMO" becomes "VAL" and demo users get
        // the same texts; a null ActiveUserLanguaje would throw here.
        string languaje = GameState.Instance.ActiveUserLanguaje.Replace("_DEMO", "");
        // For example, "EN" gives column 2 ("Exit" for salir), while "ES_ES" or any other code
        // gives 0 ("Salir"). Equals is case-sensitive, so "en" also falls to Spanish.
        int columna = languaje.Equals("VAL") ? 1 : languaje.Equals("EN") ? 2 : 0;
        return textos.ContainsKey(key) ? textos[key][columna] : key;
    }
}
