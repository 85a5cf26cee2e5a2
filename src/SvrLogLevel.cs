/*
 * Ranks log levels by number, from All at 0 to None at 4.
 */
namespace Svr
{
    public enum SvrLogLevel
    {
        All = 0,
        Log = 1,
        Warning = 2,
        Error = 3,
        None = 4
    }
}
