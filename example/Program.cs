/*
 * Checks that a session reference survives a trip through its URI path, then runs a whole
 * write-and-read cycle as user 1. Each service call returns an async operation that Main polls
 * until IsComplete, so the program blocks instead of using callbacks. The exit code is 2 for bad
 * usage, 1 when the read fails and 0 otherwise.
 */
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
        // The command line gives the configuration id, then the template, then the session name,
        // but Create takes the session name first, hence args[2] before args[0] and args[1].
        ServicesMultiplayerSessionReference reference = ServicesMultiplayerSessionReference.Create(args[2], args[0], args[1]);
        string path = reference.ToUriPath();
        // Parsing the path just built, instead of reusing reference, makes the printed fields show
        // what the path itself carries.
        ServicesMultiplayerSessionReference parsed = ServicesMultiplayerSessionReference.ParseFromUriPath(path);
        Console.WriteLine("path: " + path);
        Console.WriteLine("service configuration id: " + parsed.ServiceConfigurationId);
        Console.WriteLine("session template name: " + parsed.SessionTemplateName);
        Console.WriteLine("session name: " + parsed.SessionName);

        // User 1 creates the session, joins it, sets a property, writes it and reads it back.
        MultiplayerSession session = MultiplayerSession.Create(1, reference);
        session.Join(null);
        session.SetSessionCustomPropertyJson("greeting", "\"hello\"");
        UnityAOT.GetObjectAsyncOp<MultiplayerSession> write = MultiplayerServiceManager.WriteSessionAsync(1, session, MultiplayerSessionWriteMode.UpdateOrCreateNew, null, null);
        // Finish sets IsComplete both when the native callback arrives and when Validate sees a
        // refused call, so this loop ends in either case.
        while (!write.IsComplete)
        {
            System.Threading.Thread.Sleep(1);
        }
        UnityAOT.GetObjectAsyncOp<MultiplayerSession> read = MultiplayerServiceManager.GetCurrentSessionAsync(1, reference, null);
        while (!read.IsComplete)
        {
            System.Threading.Thread.Sleep(1);
        }
        if (!read.Success)
        {
            // X8 pads to eight hex digits, so E_FAIL prints as 0x80004005.
            Console.Error.WriteLine("reading the session failed: 0x" + read.ResultCode.ToString("X8"));
            return 1;
        }
        Console.WriteLine("change number: " + read.Result.ChangeNumber);
        for (int i = 0; i < read.Result.Members.Length; i++)
        {
            Console.WriteLine("member: " + read.Result.Members[i].XboxUserId);
        }
        Console.WriteLine("properties: " + read.Result.SessionProperties.SessionCustomPropertiesJson);
        return 0;
    }
}
