/*
 * View model for the options page, exposing a ProxyData whose IsEnabled flag can be bound. It
 * follows the dispose pattern, but Dispose only suppresses finalization and releases nothing.
 */
using System;

namespace TalriZa.ViewModels
{
    internal class PageOptionsViewModel : ViewModelBase, IDisposable
    {
        public ProxyData Proxy { get; private set; }

        public PageOptionsViewModel()
        {
        }

        ~PageOptionsViewModel()
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
        }
    }

    public class ProxyData : ViewModelBase
    {
        public bool IsEnabled { get; set; }

        public ProxyData()
        {
        }
    }
}
