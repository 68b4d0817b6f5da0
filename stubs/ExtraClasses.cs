// Stand-in for the terminal's framework RENBEMEX.Zeus.ExtraClasses, which the
// terminal ships and which cannot be had here: only the members AlertsSystem calls.
using System;
using System.Threading;

namespace RENBEMEX.Zeus.ExtraClasses
{
    public class clsEnum
    {
        public enum enumExpression { Equal }
    }

    public static class clsFilePath
    {
        // The Zest folder is ZEST_FOLDER where it is set, else the program's base directory.
        public static string GetZestFolderPath(string relativePath)
        {
            return (Environment.GetEnvironmentVariable("ZEST_FOLDER") ?? AppContext.BaseDirectory) + relativePath;
        }
    }

    public static class clsGlobalVariable
    {
        public static Thread MainThread;
    }
}
