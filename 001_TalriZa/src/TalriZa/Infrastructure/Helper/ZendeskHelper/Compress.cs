using System;
using System.IO;
using System.IO.Compression;
using TalriZa.NLogger;

namespace TalriZa.Infrastructure.Helper.ZendeskHelper
{
    public static class Compress
    {
        /// <summary>
        /// Writes the gzip of the source file to the destination (replacing it); false when either
        /// file cannot be used.
        /// </summary>
        public static bool CompressFile(string sourceFilePath, string destinationFilePath)
        {
            try
            {
                using (FileStream source = File.OpenRead(sourceFilePath))
                using (FileStream destination = File.Create(destinationFilePath))
                using (GZipStream gzip = new GZipStream(destination, CompressionMode.Compress))
                {
                    source.CopyTo(gzip);
                }

                return true;
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Debug("CompressFile " + sourceFilePath, ex);
                return false;
            }
        }
    }
}
