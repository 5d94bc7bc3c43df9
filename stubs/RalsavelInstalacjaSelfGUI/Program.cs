// Stand-in for the maker's RalsavelInstalacjaSelfGUI.exe, not the real program: it installs nothing. It takes the
// app's three arguments (the server, the database, "False"), says what it was given on standard output and ends, so
// that the app goes on and asks the service to install, which hands over to WaproInstalacjaSelf.
using System;

namespace RalsavelInstalacjaSelfGUI
{
    static class Program
    {
        static int Main(string[] args)
        {
            Console.WriteLine("RalsavelInstalacjaSelfGUI (stand-in): " + string.Join(" | ", args));
            return 0;
        }
    }
}
