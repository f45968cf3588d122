using System;
using System.Collections;
using System.IO;
using MiniJSON;
using UnityEngine;

/// <summary>
/// Primera página de cada unidad, de "unidades" en el ejercicios.json del cuaderno.
/// </summary>
public class IndexesScript
{
    public int getPageForUnit(int unit)
    {
        string path = Path.Combine(Application.persistentDataPath, GameState.Instance.ActiveUserAge + "_" +
                                GameState.Instance.ActiveUserLanguaje + "/ejercicios.json");
        IDictionary unidades = (IDictionary)((IDictionary)Json.Deserialize(File.ReadAllText(path)))["unidades"];
        return Convert.ToInt32(unidades[unit.ToString()]);
    }
}
