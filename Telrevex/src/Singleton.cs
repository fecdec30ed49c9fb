using System;
using System.Threading;

namespace Telrevex
{
    public class Singleton
    {
        private static Mutex m;
        /// <summary>
        /// Determines if the process passed as a parameter is the first running in the system.
        /// </summary>
        /// <param name="processName">The process name.</param>
        /// <returns>True if the process is the first running, otherwise false.</returns>
        public static bool AmIFirst(string processName)
        {
            bool first;
            // The named mutex is created unowned. first is true only if no mutex with this name
            // existed yet. The static field keeps the mutex alive so later starts still see it.
            m = new Mutex(false, processName, out first);

            if (!first)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Disposes the singleton resources
        /// </summary>
        public static void Dispose()
        {
            try
            {
                // Referencing m here keeps the mutex from being collected before this point.
                GC.KeepAlive(m);
            }
            catch (Exception) { }
        }

        public static void ReleaseMutex()
        {
            if (m != null)
            {
                // The mutex is acquired first because ReleaseMutex throws when the calling thread
                // does not own it.
                m.WaitOne();
                m.ReleaseMutex();
                m = null;
            }
        }


        /// <summary>
        /// Test
        /// </summary>
        public static void Main()
        {
            AmIFirst("Tvsu");
        }

    }
}
