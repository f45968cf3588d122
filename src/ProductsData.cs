/// <summary>
/// Respuesta de getBooksBought de la tienda.
/// </summary>
[System.Serializable]
public class ProductsData
{
    public ProductItem[] items;
}
