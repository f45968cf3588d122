/// <summary>
/// Libro comprado, tal como lo da la tienda.
/// </summary>
[System.Serializable]
public class ProductItem
{
    public string isbn;
    public string expiration;
    public string id_order_detail;
    public string[] devices;
    public string book;
}
