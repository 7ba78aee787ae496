using System;
using System.Diagnostics;
using System.Threading.Tasks;
using BIUCore.Models;
using TalriZa.NLogger;

namespace BIUCore.Core
{
    public static class CommonUtility
    {
        public static class WindowsStoreHelper
        {
            /// <summary>
            /// Opens the product's page in the Microsoft Store app; the package family name is used
            /// when no product id is given. A store that cannot be opened is logged.
            /// </summary>
            public static Task OpenAppInStoreAsync(string packageFamilyName, string productId)
            {
                string uri = string.IsNullOrEmpty(productId)
                    ? "ms-windows-store://pdp/?PFN=" + Uri.EscapeDataString(packageFamilyName ?? string.Empty)
                    : "ms-windows-store://pdp/?ProductId=" + Uri.EscapeDataString(productId);
                return Task.Run(() =>
                {
                    try
                    {
                        Process.Start(new ProcessStartInfo(uri));
                    }
                    catch (Exception ex)
                    {
                        LogHelper.UILogger.Error("OpenAppInStoreAsync " + uri, ex);
                    }
                });
            }
        }

        public static class JobUtility
        {
            /// <summary>
            /// The live guide's numbers for cancelling a job of this kind: operation, sub-operation,
            /// target and option. Backup is operation 2 and sync operation 4, beside the header's
            /// 1 for its tools and 3 for restore; sub-operation 0 is the cancel.
            /// </summary>
            public static Tuple<int, int, int, int> JobTypeToEllemexGuideCancelOperation(JobType jobType)
            {
                int operation = jobType == JobType.SyncFolders ? 4 : 2;
                return Tuple.Create(operation, 0, 0, 0);
            }
        }
    }
}
