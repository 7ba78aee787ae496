/*
 * Carries one feedback send off the UI thread. The caller fills Email, UserName, Description and
 * IsFilesAttached, then runs SendingProc on a worker thread. SendingProc can first build a
 * compressed .gz copy of the current log file in the temp folder. It then passes that path to
 * ZendeskHelper.SendFeedback, logs the outcome, and hands the ZendeskError to the callback given
 * at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalriZa.Infrastructure.Helper.ZendeskHelper;
using Utilities.Common;
using TalriZa.NLogger;
using Microsoft.Practices.ServiceLocation;
using TalriZa.Infrastructure;
using System.IO;

namespace TalriZa.Feedback.Thread
{
    /// <summary>
    /// This is the signature of the completion callback, which is invoked on the thread that runs
    /// SendingProc.
    /// </summary>
    public delegate void SendFeedbackCallBackDelegate(ZendeskError zendeskError);

    public class SendThreadWrapper
    {
        public string Email { get; set; }

        public string UserName { get; set; }

        public string Description { get; set; }

        public bool IsFilesAttached { get; set; }

        public string AttachmentPath { get; private set; }

        SendFeedbackCallBackDelegate callback;

        /// <summary>
        /// This constructor leaves callback null, so SendingProc needs an instance built with the
        /// other constructor.
        /// </summary>
        public SendThreadWrapper()
        {
        }

        public SendThreadWrapper(string email, string userName, string description, 
            bool isFilesAttached, SendFeedbackCallBackDelegate callbackDelegate)
        {
            Email = email;
            UserName = userName;
            Description = description;
            callback = callbackDelegate;
        }

        /// <summary>
        /// Sets IsFilesAttached, which decides in SendingProc whether an attachment is built.
        /// </summary>
        public void Update(string email, string userName, string description, bool isFilesAttached)
        {
            Email = email;
            UserName = userName;
            Description = description;
            IsFilesAttached = isFilesAttached;
        }

        /// <summary>
        /// Sending Feedback Thread procedure
        /// </summary>
        public void SendingProc()
        {
            if (IsFilesAttached)
            {
                AttachmentPath = this.CreateAttachment();
            }

            // AttachmentPath is empty when building the attachment fails, because CreateAttachment
            // returns an empty string in that case.
            ZendeskError sendResult = Infrastructure.Helper.ZendeskHelper.ZendeskHelper.SendFeedback(Email, UserName, Description, AttachmentPath);

            LogHelper.UILogger.DebugFormat("End of posting feedback, ErrorCode: {0}, ErrorMessage: {1}", sendResult.Type.ToString(), sendResult.Message);

            callback(sendResult);   
        }

        private string CreateAttachment()
        {
            LogHelper.UILogger.Error("<!----------Start to create feedback attachment---------->");

            // The empty string is the result on every failure path: no log path, no source file,
            // failed compression, or any swallowed exception.
            string sReturn = string.Empty;

            // log file path          
            string sourceLogFilePath = NLogger.LogHelper.LogFilePath;

            if(string.IsNullOrEmpty(sourceLogFilePath))
            {
                return sReturn;
            }


            // get log file name
            string sourceLogFileName = string.Empty;            
            sourceLogFileName = sourceLogFilePath.Remove(0, sourceLogFilePath.LastIndexOf("\\") + 1);            


            // get file name without extension
            string sourceFileName = string.Empty;
            if (sourceLogFileName.Contains("."))
            {
                // Cuts at the first dot, not the last, so ui.trace.log becomes ui and the archive
                // becomes ui.gz.
                sourceFileName = sourceLogFileName.Substring(0, sourceLogFileName.IndexOf("."));
            }
            else
            {
                sourceFileName = sourceLogFileName;
            }
            string destFileName = sourceFileName + ".gz";
                      

            // copy folder , source file and compressed file path & name
            string destFolder = FolderDefine.TempFolder;

            string destCopyFilePath = destFolder;
            destCopyFilePath = destCopyFilePath + "\\" + sourceLogFileName;

            string destCompressedFilePath = destFolder;
            destCompressedFilePath = destCompressedFilePath + "\\" + destFileName;
                        

            try
            {               
                // The old copy is removed first because File.Copy without an overwrite flag throws
                // if the destination exists.
                if (File.Exists(destCopyFilePath))
                {
                    File.Delete(destCopyFilePath);
                }

                // This check runs after the stale copy is deleted, so a missing source still
                // clears that leftover.
                if (File.Exists(sourceLogFilePath) == false)
                {
                    return sReturn;
                }

                File.Copy(sourceLogFilePath, Utilities.Common.FolderDefine.TempFolder + "\\" + sourceLogFileName);

                if (File.Exists(destCompressedFilePath))
                {
                    // Removing the old archive means the existence check below reflects only this
                    // compression.
                    File.Delete(destCompressedFilePath);
                }

                // Compression copy file
                if (Compress.CompressFile(destCopyFilePath, destCompressedFilePath))
                {
                    if (File.Exists(destCompressedFilePath))
                    {
                        sReturn = destCompressedFilePath;
                    }
                }                
            }
            catch
            {
            }

            return sReturn;
        }
    }
}
