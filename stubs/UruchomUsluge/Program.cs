// Stand-in for the maker's UruchomUsluge.exe, not the real program: it does not start the service (ServiceController
// does not work under Mono); it reports that it was run, on standard output and in UruchomUsluge.log beside itself.
using System;
using System.IO;

namespace UruchomUsluge
{
    static class Program
    {
        static int Main(string[] args)
        {
            string tekst = DateTime.Now.ToString("s") + " UruchomUsluge (stand-in): start the service RalsavelUpdateUsluga as the README says.";
            Console.WriteLine(tekst);
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UruchomUsluge.log"), tekst + Environment.NewLine);
            return 0;
        }
    }
}
