/*
 * Stores a resumable upload on disk under the service temp folder. Each upload ID owns a data file
 * that chunks are appended to, plus a JSON state file holding its offset and expiry. An instance
 * serves one request: Init(uploadID, offset) must run before UploadChunk, and
 * Init(CommitChunkUploadParams) before Commit, because each Init sets the fields those calls read.
 * UploadChunk appends one chunk and rewrites the state file, and Commit moves the data file to its
 * destination and deletes the state. All progress lives in the two files, so a later request with
 * the same ID continues where the last one stopped.
 */
namespace NBWcfRestLib.Files
{
    using System;
    using System.IO;
    using System.Text;
    using LitJson;

    internal class ChunkUploader
    {
        private const string ChunkFileExtension = ".chunks";
        private const string ChunkInfoFileExtension = ".info";
        private ServiceInfo TheServiceInfo;
        private string TempFolderPath { get { return TheServiceInfo.TempPath; } }

        private ChunkUploadInfo CurrentChunkInfo;
        private CommitChunkUploadParams CommitParam;

        /// <summary>
        /// Creates the temp folder up front so the later chunk and state file writes have a
        /// directory to go into.
        /// </summary>
        public ChunkUploader(ServiceInfo serviceInfo)
        {
            TheServiceInfo = serviceInfo;
            if (!UtilityFunctions.IsDir(TempFolderPath))
            {
                UtilityFunctions.CreateDirectory(TempFolderPath);
            }
        }

        /// <summary>
        /// A blank uploadID starts a new upload whose offset is 0, so the caller must pass 0.
        /// Otherwise the saved state is loaded, and the caller's offset must equal the bytes
        /// already received: saved 8192 requires offset 8192. An expiry string that fails to parse
        /// is treated as not expired.
        /// </summary>
        public ErrorCode Init(string uploadID, long offset)
        {
            CurrentChunkInfo = CreateUploaderInfo(uploadID);
            if (null == CurrentChunkInfo)
            {
                return ErrorCode.InvalidId;
            }

            if (offset != CurrentChunkInfo.Offset)
            {
                return ErrorCode.InvalidOffest;
            }

            DateTime expire;
            bool parseResult = DateTime.TryParse(CurrentChunkInfo.ExpireTime, out expire);
            if (parseResult && DateTime.UtcNow > expire)
            {
                return ErrorCode.Expired;
            }

            return ErrorCode.OK;
        }

        /// <summary>
        /// Only loads existing state and never creates a new upload. It also stores the params that
        /// Commit later reads for the destination path.
        /// </summary>
        public ErrorCode Init(CommitChunkUploadParams commitParam)
        {
            if (null == commitParam)
            {
                return ErrorCode.InvalidParams;
            }

            CommitParam = commitParam;

            CurrentChunkInfo = LoadChunkState(commitParam.UploadID);
            if (null == CurrentChunkInfo)
            {
                return ErrorCode.InvalidId;
            }

            return ErrorCode.OK;
        }

        private ChunkUploadInfo CreateUploaderInfo(string uploaderId)
        {
            if (string.IsNullOrWhiteSpace(uploaderId))
            {
                return CreateNewUplodInfo();
            }

            return LoadChunkState(uploaderId);
        }

        /// <summary>
        /// New uploads expire 24 hours after creation, kept as a UTC string in
        /// Constant.TimeStringFormat. Nothing reaches disk until the first UploadChunk saves the
        /// state.
        /// </summary>
        private ChunkUploadInfo CreateNewUplodInfo()
        {
            ChunkUploadInfo info = new ChunkUploadInfo
                {
                    UploadID = Guid.NewGuid().ToString("N"),
                    ExpireTime = (DateTime.UtcNow + TimeSpan.FromHours(24)).ToString(Constant.TimeStringFormat),
                    Offset = 0,
                };

            return info;
        }

        public ChunkUploadInfo UploadChunk(Stream stream)
        {
            // Append mode creates the data file on the first chunk and adds to its end afterwards.
            // FileShare.None makes a second concurrent writer for the same ID fail to open it.
            using (FileStream chunkFile = new FileStream(
                GetChunkFileName(CurrentChunkInfo.UploadID, false),
                FileMode.Append,
                FileAccess.Write,
                FileShare.None))
            {
                byte[] content = new byte[TheServiceInfo.MaxChunkSize];
                int written = 0;
                int read;
                // Read may return fewer bytes than asked, so the loop keeps filling the buffer
                // until it holds MaxChunkSize bytes or the stream ends. Body bytes past
                // MaxChunkSize stay unread: MaxChunkSize 4096 and a 10000-byte body write 4096
                // bytes and advance Offset by 4096.
                while (written < TheServiceInfo.MaxChunkSize
                    && (read = stream.Read(content, written, TheServiceInfo.MaxChunkSize - written)) > 0)
                {
                    written += read;
                }

                chunkFile.Write(content, 0, written);

                CurrentChunkInfo.Offset += written;
            }

            // Saved after the data file is closed, so the recorded offset follows bytes that are
            // already written.
            SaveChunkState(CurrentChunkInfo);
            return CurrentChunkInfo;
        }

        public MetadataInfo Commit()
        {
            MetadataInfo metadata = new MetadataInfo();
            try
            {
                string targetFullpath = Path.Combine(CommitParam.DevicePath.LocalPath, CommitParam.WorkingPath);
                string targetDir = Path.GetDirectoryName(targetFullpath);
                UtilityFunctions.CreateDirectory(targetDir);

                // File.Move throws if the destination already exists; any exception is traced and
                // rethrown so the calling handler picks the response.
                File.Move(GetChunkFileName(CurrentChunkInfo.UploadID, false), targetFullpath);

                // Reached only after a successful move, so a failed commit keeps its state file.
                // The data file has already moved away, so in practice only the state file is
                // deleted here.
                CleanChunkState(CurrentChunkInfo.UploadID);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
                throw;
            }

            return metadata;
        }

        #region File storaged chunk state
        // Method to manage chunk state
        private string GetChunkFileName(string uploadId, bool isChunkInfo)
        {
            string ext = isChunkInfo ? ChunkInfoFileExtension : ChunkFileExtension;
            return Path.Combine(TempFolderPath, uploadId + ext);
        }

        private void SaveChunkState(ChunkUploadInfo chunkInfo)
        {
            string chunkInfoFile = GetChunkFileName(chunkInfo.UploadID, true);
            string info = JsonMapper.ToJson(chunkInfo);
            File.WriteAllText(chunkInfoFile, info, Encoding.UTF8);
        }

        /// <summary>
        /// Returns null when no state file exists for the ID, which both Init overloads turn into
        /// InvalidId.
        /// </summary>
        private ChunkUploadInfo LoadChunkState(string uploderId)
        {
            string chunkInfoFile = Path.Combine(TempFolderPath, uploderId + ChunkInfoFileExtension);
            if (!File.Exists(chunkInfoFile))
            {
                return null;
            }

            string info = File.ReadAllText(chunkInfoFile);
            JsonData json = JsonMapper.ToObject(info);

            // LitJson may hand the offset back as either int or long, so both are accepted; any
            // other JSON type leaves the offset at 0.
            long offset = 0;
            JsonData offsetData = json["Offset"];
            if (offsetData.IsLong)
            {
                offset = (long)offsetData;
            }
            else if (offsetData.IsInt)
            {
                offset = (int)offsetData;
            }

            ChunkUploadInfo chunkInfo = new ChunkUploadInfo
            {
                UploadID = (string)json["UploadID"],
                Offset = offset,
                ExpireTime = (string)json["ExpireTime"],
            };

            return chunkInfo;
        }

        private void CleanChunkState(string uploadId)
        {
            string chunkInfoFile = GetChunkFileName(uploadId, true);
            string chunkFile = GetChunkFileName(uploadId, false);
            if (File.Exists(chunkInfoFile))
            {
                File.Delete(chunkInfoFile);
            }

            if (File.Exists(chunkFile))
            {
                File.Delete(chunkFile);
            }
        }

        private void CleanExpiredChunks()
        {
        }
        #endregion
    }
}
