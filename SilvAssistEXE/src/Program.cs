using System;
using System.Diagnostics;

namespace SilvAssistEXE
{
    class Program
    {
        [STAThread] static void Main(string[] args)
        {
            //ArcGIS Desktop application name
            string processName = "ArcMap";

            // Matches by process name without the ".exe" extension, so every running ArcMap
            // instance is returned.
            Process[] processes = Process.GetProcessesByName(processName);
            // With no ArcMap running there is nothing to wait for, so the program quits with code
            // 0 at once.
            if (processes.Length == 0)
            {
                Environment.Exit(0);
            }
            // When several instances run, only the first one returned is watched.
            Process process = processes[0];
            // Blocks the main thread until that ArcMap process ends.
            process.WaitForExit();
            Environment.Exit(0);
        }
        static void _process_Exited(object sender, EventArgs e)
        {
            Environment.Exit(0);
        }
    }
}
