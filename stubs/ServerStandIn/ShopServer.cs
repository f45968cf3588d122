// Stand-in for the shop's sign-in/purchases service and the content file servers; not the real server.
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Web;

namespace ServerStandIn;

public static class ShopServer
{
    const string Salt = "SALT_PLACEHOLDER";
    const string AesKey = "AES_KEY_16_CHARS";
    const string AesIv = "AES_IV_16_CHARS_";

    class Purchase
    {
        public string idCustomer, isbn, expiration, idOrderDetail, book;
    }

    static readonly object sync = new object();
    static readonly List<Purchase> purchases = new List<Purchase>();
    static readonly Dictionary<string, List<string>> devices = new Dictionary<string, List<string>>();

    public static void Start(int port, string contentFolder)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        string root = Path.GetFullPath(contentFolder);
        Task.Run(() => Serve(listener, root));
    }

    public static void AddPurchase(string idCustomer, string isbn, string expiration, string idOrderDetail, string book)
    {
        lock (sync)
        {
            purchases.Add(new Purchase { idCustomer = idCustomer, isbn = isbn, expiration = expiration, idOrderDetail = idOrderDetail, book = book });
        }
    }

    public static List<string> Devices(string idOrderDetail)
    {
        lock (sync)
        {
            return devices.TryGetValue(idOrderDetail, out var list) ? new List<string>(list) : new List<string>();
        }
    }

    static async Task Serve(HttpListener listener, string root)
    {
        while (listener.IsListening)
        {
            var context = await listener.GetContextAsync();
            _ = Task.Run(() => Handle(context, root));
        }
    }

    static void Handle(HttpListenerContext context, string root)
    {
        int status = 200;
        byte[] body;
        try
        {
            string[] parts = context.Request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries)
                .Select(Uri.UnescapeDataString).ToArray();
            if (context.Request.HttpMethod == "POST" && string.Join("/", parts) == "panel.example/itbook")
            {
                string text = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                body = Panel(HttpUtility.ParseQueryString(text));
            }
            else
            {
                body = File(root, parts);
                if (body == null)
                {
                    status = 404;
                    body = Encoding.UTF8.GetBytes("not found");
                }
            }
        }
        catch (Exception e)
        {
            status = 500;
            body = Encoding.UTF8.GetBytes(e.Message);
        }
        context.Response.StatusCode = status;
        context.Response.ContentLength64 = body.Length;
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }

    static byte[] Panel(System.Collections.Specialized.NameValueCollection form)
    {
        switch (form["function"])
        {
            case "getUser":
                return Encrypt(GetUser(form["user"], form["passwd"]));
            case "getBooksBought":
                lock (sync)
                {
                    var list = purchases.Where(p => p.idCustomer == form["id_customer"]).Select(p => new
                    {
                        isbn = p.isbn,
                        expiration = p.expiration,
                        id_order_detail = p.idOrderDetail,
                        devices = devices.TryGetValue(p.idOrderDetail ?? "", out var d) ? d.ToArray() : new string[0],
                        book = p.book
                    }).ToList();
                    return Encrypt(JsonSerializer.Serialize(list));
                }
            case "setDevice":
            case "delDevice":
                lock (sync)
                {
                    string order = form["id_order_detail"] ?? "";
                    string device = form["device"] ?? "";
                    if (!devices.TryGetValue(order, out var list))
                    {
                        devices[order] = list = new List<string>();
                    }
                    if (form["function"] == "delDevice")
                    {
                        list.Remove(device);
                    }
                    else if (!list.Contains(device))
                    {
                        list.Add(device);
                    }
                }
                return Encoding.UTF8.GetBytes("ok");
            default:
                return Encoding.UTF8.GetBytes("unknown function");
        }
    }

    static string GetUser(string email, string passwd)
    {
        string path = Path.Combine(AppContext.BaseDirectory, "users.json");
        using var doc = JsonDocument.Parse(System.IO.File.ReadAllText(path));
        foreach (var user in doc.RootElement.EnumerateArray())
        {
            string hash = Convert.ToHexStringLower(MD5.HashData(Encoding.ASCII.GetBytes(Salt + user.GetProperty("password").GetString())));
            if (user.GetProperty("email").GetString() == email && hash == passwd)
            {
                return "[{\"id_customer\":\"" + user.GetProperty("id_customer").GetString() + "\"}]";
            }
        }
        return "[]";
    }

    static byte[] Encrypt(string text)
    {
        using var aes = Aes.Create();
        aes.Key = Encoding.ASCII.GetBytes(AesKey);
        return aes.EncryptCbc(Encoding.UTF8.GetBytes(text), Encoding.ASCII.GetBytes(AesIv), PaddingMode.PKCS7);
    }

    // Fichero del contenido, o la carpeta X comprimida al pedir X.zip; null si no hay nada.
    static byte[] File(string root, string[] parts)
    {
        string path = Path.Combine(root, Path.Combine(parts));
        if (System.IO.File.Exists(path))
        {
            return System.IO.File.ReadAllBytes(path);
        }
        string folder = path.EndsWith(".zip") ? path.Substring(0, path.Length - 4) : null;
        if (folder != null && Directory.Exists(folder))
        {
            using var stream = new MemoryStream();
            ZipFile.CreateFromDirectory(folder, stream);
            return stream.ToArray();
        }
        return null;
    }
}
