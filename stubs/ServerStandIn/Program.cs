// Stand-in for the shop's sign-in/purchases service and the content file servers; not the real server.
using ServerStandIn;

if (args.Length < 2 || !int.TryParse(args[0], out int port))
{
    Console.Error.WriteLine("usage: ServerStandIn PORT CONTENT_FOLDER");
    return 1;
}
ShopServer.Start(port, args[1]);
Console.WriteLine("listening on http://127.0.0.1:" + port + "/");
Thread.Sleep(Timeout.Infinite);
return 0;
