/*
 * Writes the found and total objectives to txtCounter as "found / total". initWithTotalObjetivos
 * resets found to zero and each addObjetivoConseguido adds one with no cap, so 3 / 3 can become 4
 * / 3.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Contador de objetivos encontrados: "encontrados / total".
/// </summary>
public class ObjetivosCounterScript : MonoBehaviour
{
    public Text txtCounter;

    private int found = 0;
    private int total = 0;

    public void initWithTotalObjetivos(int totalObjetivos)
    {
        total = totalObjetivos;
        found = 0;
        refresh();
    }

    public void addObjetivoConseguido()
    {
        found++;
        refresh();
    }

    private void refresh()
    {
        txtCounter.text = found + " / " + total;
    }
}
