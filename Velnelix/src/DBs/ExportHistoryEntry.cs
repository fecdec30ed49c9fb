/*
 * Holds one export record: its time, status, folder name, and source and target locations. The <
 * and > operators compare only ExportedTime, but == needs all five fields to match. So two entries
 * with the same time can be neither less nor greater and still be unequal.
 */
using System;
using Velnelix.Beans;

namespace Velnelix.DBs
{
    public struct ExportHistoryEntry
    {
        public DateTime ExportedTime;
        public ExportStatus Status;

        public string FolderName;
        public string SourceLocation;
        public string TargetLocation;
        public static bool operator > (ExportHistoryEntry entryA, ExportHistoryEntry entryB)
        {
            return entryA.ExportedTime > entryB.ExportedTime;
        }
        public static bool operator < (ExportHistoryEntry entryA, ExportHistoryEntry entryB)
        {
            return entryA.ExportedTime < entryB.ExportedTime;
        }
        /// <summary>
        /// Strings are compared by value here, through the string == operator.
        /// </summary>
        public static bool operator == (ExportHistoryEntry entryA, ExportHistoryEntry entryB)
        {
            return entryA.ExportedTime == entryB.ExportedTime &&
                entryA.Status == entryB.Status &&
                entryA.FolderName == entryB.FolderName &&
                entryA.SourceLocation == entryB.SourceLocation &&
                entryA.TargetLocation == entryB.TargetLocation;
        }
        public static bool operator !=(ExportHistoryEntry entryA, ExportHistoryEntry entryB)
        {
            return !(entryA == entryB);
        }
    }
}
