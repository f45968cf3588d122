using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Utilidades de los visores de fichas: leer las fichas de un cuaderno, nombres de imagen, idioma.
/// </summary>
public class UtilitiesViewers
{
    /// <summary>
    /// Una ficha por subcarpeta del cuaderno que tenga card.json, ordenadas por nombre.
    /// </summary>
    public static List<Card> AgileGetCardsForWorkBook(Notebook notebook)
    {
        List<Card> cards = new List<Card>();
        foreach (string folder in Directory.GetDirectories(notebook.FolderLocation).OrderBy(f => f, StringComparer.Ordinal))
        {
            string file = Path.Combine(folder, "card.json");
            if (!File.Exists(file))
            {
                continue;
            }
            Card card = JsonSerializer.Deserialize<Card>(File.ReadAllText(file));
            card.FolderName = Path.GetFileName(folder);
            cards.Add(card);
        }
        return cards;
    }

    // "fondo.png" -> "fondo"
    public static string stringWithoutExtension(string fileName)
    {
        int dot = fileName.LastIndexOf('.');
        return dot < 0 ? fileName : fileName.Substring(0, dot);
    }

    // Ancho de la resolución de diseño de los visores (tk2d), en píxeles
    public static float getDesignResolutionWidth()
    {
        return 1024f;
    }

    // El texto o sonido del idioma activo; null si no hay
    public static string getLanguageValue(Dictionary<string, string> values)
    {
        string value;
        return values != null && values.TryGetValue(GameState.Instance.ActiveUserLanguaje, out value) ? value : null;
    }
}
