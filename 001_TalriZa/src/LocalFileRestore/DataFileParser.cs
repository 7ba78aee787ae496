// Part of the stand-in for the backup core: the readers of the backup file formats belong to the
// core, which is not part of this program, so no backup file is read here.
using System.IO;
using BIUCore.Error;

namespace LocalFileRestore
{
    /// <summary>
    /// Picks the reader for a backup file.
    /// </summary>
    public static class DataFileParser
    {
        /// <summary>
        /// The reader for the file's format; null when the file cannot be read.
        /// </summary>
        public static BaseNbiFileParser CreateParser(string filePath)
        {
            return null;
        }

        /// <summary>
        /// Why a file got no reader: SourceAssetNotAvailable when it is not there, ParserError when
        /// it cannot be read.
        /// </summary>
        public static ErrorCode CheckHeadForBackupFile(string filePath)
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return ErrorCode.SourceAssetNotAvailable;
            }

            return ErrorCode.ParserError;
        }
    }
}
