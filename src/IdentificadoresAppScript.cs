/// <summary>
/// ISBN de los seis cuadernos, por nivel - 1. Los números reales no se conocen: son marcadores.
/// </summary>
public class IdentificadoresAppScript
{
    public static string[] getIsbns()
    {
        return new[] { "ISBN-NIVEL-1", "ISBN-NIVEL-2", "ISBN-NIVEL-3", "ISBN-NIVEL-4", "ISBN-NIVEL-5", "ISBN-NIVEL-6" };
    }
}
