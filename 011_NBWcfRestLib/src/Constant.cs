/*
 * Shared limits: 4 MiB chunk size, 1024-character message cap, sortable ("s") time format.
 */
namespace NBWcfRestLib
{
    /// <summary>
    /// 常量
    /// </summary>
    public static class Constant
    {
        public static int MaxChunkSize = 4194304;

        public static int MaxMessageSize = 1024;

        public static string TimeStringFormat = "s";
    }
}
