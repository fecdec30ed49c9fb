using System;

namespace Velnelix.Beans
{
    /// <summary>
    /// Result of an export. Every failure carries the ExtractFailed bit.
    /// </summary>
    [Flags]
    public enum ExportStatus
    {
        Successful = 0,
        ExtractFailed = 1,
        CommandNotFound = 2 | ExtractFailed,
        NotEnoughSpace = 4 | ExtractFailed,
        NotSupportedType = 8 | ExtractFailed,
        PathTooLong = 16 | ExtractFailed
    }
}
