// Stands in for the disc burning engine, which is not part of this program and has no disc
// recorder to work with here: its disc dialogs are not supported.
using System;

namespace Burn
{
    /// <summary>
    /// The disc tools of the burning engine: erasing a rewritable disc and showing what a disc
    /// holds.
    /// </summary>
    public class BurnAPIWrapper : IDisposable
    {
        private bool isDisposed;

        /// <summary>
        /// Throws NotSupportedException: there is no burning engine to erase a disc with.
        /// </summary>
        public void ShowEraseDiscDialog()
        {
            ThrowNotSupported("erase a disc");
        }

        /// <summary>
        /// Throws NotSupportedException: there is no burning engine to read a disc with.
        /// </summary>
        public void ShowDiscInfoDialog()
        {
            ThrowNotSupported("show disc information");
        }

        public void Dispose()
        {
            isDisposed = true;
        }

        private void ThrowNotSupported(string action)
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException("BurnAPIWrapper");
            }

            throw new NotSupportedException("No disc burning engine is installed to " + action + ".");
        }
    }
}
