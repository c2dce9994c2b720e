/*
 * Defines delegates that filter or format a LogRecord, plus integer severity levels.
 */
namespace Telsatix.GameLibrary
{
    public delegate bool LogFilter(LogRecord record);

    public delegate string LogFormatter(LogRecord record);

    public static class LogLevel
    {
        /// <summary>
        /// The constants rise in steps of ten, from notSet at 0 to critical at 50.
        /// </summary>
        public const int notSet = 0;
        public const int debug = 10;
        public const int info = 20;
        public const int warning = 30;
        public const int error = 40;
        public const int critical = 50;
    }
}
