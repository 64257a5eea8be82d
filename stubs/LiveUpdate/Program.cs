// Stand-in for the updater OOLiveUpdate.exe that MIVADOR.ViewModel.LiveUpdate starts from the
// working folder: it tells what it was asked and knows of no update.
using System;
using System.IO;

namespace LiveUpdate
{
    public static class Program
    {
        /// <summary>
        /// Prints the arguments on one line, adds the line to OOLiveUpdate.log in the working
        /// folder, and exits with 0 (SUCCESS: no update, no upgrade).
        /// </summary>
        public static int Main(string[] args)
        {
            string line = "OOLiveUpdate " + string.Join(" ", args);
            Console.WriteLine(line);
            File.AppendAllText("OOLiveUpdate.log", line + Environment.NewLine);
            return 0;
        }
    }
}
