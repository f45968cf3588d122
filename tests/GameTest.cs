using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using ServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test: a fresh data folder, the server stand-in on a free loopback port, and the host's scenes.
public abstract class GameTest
{
    // A copy of the sample content, that a test may add to
    protected static readonly string content = Directory.CreateTempSubdirectory().FullName;
    static readonly int port = StartServer();
    protected readonly StringWriter log = new StringWriter();

    static int StartServer()
    {
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        CopyFolder(Path.Combine(TestsFolder(), "../stubs/ServerStandIn/content"), content);
        ShopServer.Start(port, content);
        Scenes.RegisterAll();
        return port;
    }

    static string TestsFolder([CallerFilePath] string file = "")
    {
        return Path.GetDirectoryName(file);
    }

    protected static void CopyFolder(string from, string to)
    {
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(to, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target, true);
        }
    }

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("UNITY_WWW_PROXY", "http://127.0.0.1:" + port);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
        Environment.SetEnvironmentVariable("UNITY_OFFLINE", null);
        Console.SetOut(log);
        SceneManager.LoadScene("AgeSelectorScene");
        PlayerLoop.RunSeconds(0.5f);
    }

    // The demo book of level 3 in VAL, downloaded and opened as a user would
    protected void OpenDemoBook()
    {
        Run("Versiones elegirVersion VAL", "AgeSelector goNivel 3", "downloadPanel descargarDemo", "wait 1", "downloadPanel descargarDemo");
    }

    // Typed commands, as the host takes them
    protected void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Run(line);
            PlayerLoop.RunSeconds(0.5f);
        }
    }

    protected static T Find<T>(string name) where T : Component
    {
        return Program.Find(name).GetComponent<T>();
    }
}
