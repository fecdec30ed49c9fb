using System;

namespace Velnelix.Engine
{
    /// <summary>
    /// The engine that runs the program's tasks.
    /// </summary>
    public class Engine
    {
        /// <summary>
        /// Starts a new copy of the program with the same arguments; the caller then exits.
        /// </summary>
        public static void RestartApplication()
        {
            string[] args = Environment.GetCommandLineArgs();
            System.Diagnostics.Process.Start(System.Windows.Forms.Application.ExecutablePath, string.Join(" ", args, 1, args.Length - 1));
        }
    }
}
