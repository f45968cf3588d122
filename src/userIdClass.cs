/// <summary>
/// Respuesta de getUser de la tienda.
/// </summary>
[System.Serializable]
public class userIdClass
{
    public string id_customer;
}
