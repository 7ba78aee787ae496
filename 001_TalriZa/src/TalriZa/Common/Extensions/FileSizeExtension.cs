
/*
 * Formats byte counts as readable strings using binary steps of 1024, and converts a byte count to
 * whole units. The double overload picks the largest unit whose quotient is above 1. The long
 * overload casts to double and delegates to it. The FileSizeType overload uses integer division,
 * so it truncates instead of rounding.
 */
namespace TalriZa.Common.Extensions
{
    public static class FileSizeExtension
    {
        public enum FileSizeType
        {
            GB = 0,
            MB,
            KB,
            B
        }

        public static string ToFileSize(this double size)
        {
            // The comparisons are strict: exactly 1024 bytes gives 1024/1024 = 1, which is not
            // above 1, so the result is "1024.00B". 1536 bytes gives "1.50KB".
            if (size / 1024 / 1024 / 1024 > 1)
            {
                double dK = size / 1024 / 1024 / 1024;

                return dK.ToString("0.00") + "GB";
            }
            else if (size / 1024 / 1024 > 1)
            {
                double dK = size / 1024 / 1024;
                return dK.ToString("0.00") + "MB";
            }
            else if (size / 1024 > 1)
            {
                return (size / 1024).ToString("0.00") + "KB";
            }
            else
            {
                return size.ToString("0.00") + "B";
            }
        }

        public static string ToFileSize(this long size)
        {
            return ((double)size).ToFileSize();
        }

        /// <summary>
        /// Returns only the number, with two decimals and no unit suffix; 1572864 gives "1.50".
        /// </summary>
        public static string ToFileSizeAsMB(this long size)
        {
            return (size / 1024.0 / 1024.0).ToString("0.00");
        }

        /// <summary>
        /// Integer division drops the fraction: 1572864 bytes with MB gives 1, and any value under
        /// 1024 with KB gives 0.
        /// </summary>
        public static long ToFileSize(this long size, FileSizeType sizeType)
        {
            switch (sizeType)
            {
                case FileSizeType.GB:
                    return size / 1024 / 1024 / 1024;
                case FileSizeType.MB:
                    return size / 1024 / 1024;
                case FileSizeType.KB:
                    return size / 1024;
                default:
                    return size;
            }
        }
    }
}
