using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Utilities.Generation
{
    /// <summary>
    /// Tells which way the running copy of the product was delivered. A copy installed from the
    /// Windows Store runs as a packaged application; one set up by the product's installer does not.
    /// </summary>
    public sealed class GenerationManager
    {
        private const int ERROR_INSUFFICIENT_BUFFER = 122;

        private static readonly GenerationManager instance = new GenerationManager();
        private readonly Lazy<bool> isWindowsStoreStrategy = new Lazy<bool>(IsRunningAsPackage);

        private GenerationManager()
        {
        }

        public static GenerationManager Instance
        {
            get { return instance; }
        }

        public bool IsWindowsStoreStrategy
        {
            get { return isWindowsStoreStrategy.Value; }
        }

        /// <summary>
        /// Windows before 8 has no packages (the function is missing there), nor has a system other
        /// than Windows.
        /// </summary>
        private static bool IsRunningAsPackage()
        {
            try
            {
                // A packaged process is told its name does not fit the empty buffer; any other
                // process gets APPMODEL_ERROR_NO_PACKAGE.
                int length = 0;
                return GetCurrentPackageFullName(ref length, null) == ERROR_INSUFFICIENT_BUFFER;
            }
            catch (EntryPointNotFoundException)
            {
                return false;
            }
            catch (DllNotFoundException)
            {
                return false;
            }
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetCurrentPackageFullName(ref int packageFullNameLength, StringBuilder packageFullName);
    }
}
