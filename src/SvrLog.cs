/*
 * Sends a message to Unity's log only while the shared Level is at or below Log.
 */
namespace Svr
{
    public class SvrLog
    {
        public static SvrLogLevel Level = SvrLogLevel.All;

        public static void Log(string message)
        {
            if (Level <= SvrLogLevel.Log)
                UnityEngine.Debug.Log(message);
        }
    }
}
