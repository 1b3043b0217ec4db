using System;
using Multiplayer;

/// <summary>
/// Plays the game script's part: builds a session reference from its arguments and prints what
/// the library makes of it.
/// </summary>
class Program
{
    static int Main(string[] args)
    {
        if (args.Length != 3)
        {
            Console.Error.WriteLine("usage: Example <serviceConfigurationId> <sessionTemplateName> <sessionName>");
            return 2;
        }
        ServicesMultiplayerSessionReference reference = ServicesMultiplayerSessionReference.Create(args[2], args[0], args[1]);
        string path = reference.ToUriPath();
        ServicesMultiplayerSessionReference parsed = ServicesMultiplayerSessionReference.ParseFromUriPath(path);
        Console.WriteLine("path: " + path);
        Console.WriteLine("service configuration id: " + parsed.ServiceConfigurationId);
        Console.WriteLine("session template name: " + parsed.SessionTemplateName);
        Console.WriteLine("session name: " + parsed.SessionName);
        return 0;
    }
}
