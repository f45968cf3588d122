/*
 * SQLite4Unity3d row for a downloaded cuaderno, with languaje, version and edad; ToString shows
 * only the key.
 */
using UnityEngine;
using SQLite4Unity3d;

public class CuadernoDescargado  {


    [PrimaryKey]
    public string cuaderno { get; set; }
    public string languaje { get; set; }
    public int version { get; set; }
    public int edad { get; set; }

    public override string ToString()
    {
        return string.Format("[name={0}]", cuaderno);
    }

}
