/*
 * Passes messages to Serilog's static Log, so where they go depends on how Log.Logger is
 * configured.
 */
using Serilog;

namespace ZenveRel.Utils
{
    public class LogsUtil
    {
        public static void Info(string msg)
        {
            Log.Information(msg);
        }
        public static void Error(string msg)
        {
            Log.Error(msg);
        }
    }
}
