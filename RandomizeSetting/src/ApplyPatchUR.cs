/*
 * Shared state of the partial class: the log writer, the registry key paths, and the day and hour
 * that the other parts fill and read.
 */
using System.IO;
using Microsoft.Win32;

namespace RandomizeSetting
{
    public partial class ApplyPatchUR
    {
        #region define variable and constant
        /// <summary>
        /// Opened at construction, relative to the working directory, and it replaces any earlier
        /// log.
        /// </summary>
        StreamWriter sw = new StreamWriter("SetSchedulerUR.txt");
        private readonly string schedulerTask = @"SOFTWARE\Evritra\Scheduler\Tasks\Update Retriever";
        private readonly string systemUpdate = @"SOFTWARE\Evritra\Update Retriever";
        private readonly string scheduler = @"SOFTWARE\Evritra\Update Retriever\Preferences\UserSettings\Scheduler";
        private int day = 1;
        private int hour = 11;
        string installDir = string.Empty;
        #endregion	//define variable and constant
    }
}
