/*
 * Deletes one file or directory beneath the device root held by the base operator, and reports I/O
 * failure as false rather than throwing.
 */
using System.IO;

namespace NBWcfRestLib.Files
{
    internal class DeleteFileOperator : FileOperator
    {
        public DeleteFileOperator(OnePathOpParams theParams)
            : base(theParams)
        {
            // The target path is fixed at construction, while CanPerform and PerformOperation
            // check the disk again on each call.
            DeletingFullPath = Path.Combine(DeviceRootFullPath, theParams.WorkingPath);
        }

        public string DeletingFullPath { get; private set; }
        public bool IsPathExist
        {
            get
            {
                return UtilityFunctions.PathExists(DeletingFullPath);
            }
        }

        public override bool CanPerform
        {
            get
            {
                return IsPathExist;
            }
        }

        public override bool PerformOperation()
        {
            if (!CanPerform)
            {
                return false;
            }
            try
            {
                if (UtilityFunctions.IsDir(DeletingFullPath))
                {
                    // Passing true removes the directory together with everything inside it.
                    Directory.Delete(DeletingFullPath,true);
                }
                else
                {
                    File.Delete(DeletingFullPath);
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }
    }
}
