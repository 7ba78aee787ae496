using System;
#if HOME_PAGE_UI
using System.Windows;
#endif
using TalriZa.Common;

namespace TalriZa.Properties
{
    /// <summary>
    /// We should handle all the expcetion when load Settings.
    /// We can not directly modify Settings.Designer.cs, every code will be auto generated when we save a setting. 
    /// </summary>
    public sealed class SafeSettings
    {
        public event EventExceptionHappenedHandler ExceptionHappened;
        
        public bool EnableSubscriptionLimitation
        {
            get
            {
                bool retval = true;
                try
                {
                    retval = Properties.Settings.Default.EnableSubscriptionLimitation;
                }
                catch (Exception ex)
                {
                    RaiseExceptionHappenedEvent(ex);
                }

                return retval;
            }
        }

        public string CloudWebUrl
        {
            get
            {
                string retval = null;
                try
                {
                    retval = Properties.Settings.Default.CloudWebUrl;
                    if (retval.Length > 0 && retval[retval.Length - 1] != '/')
                    {
                        retval += '/';
                    }
                }
                catch (Exception ex)
                {
                    RaiseExceptionHappenedEvent(ex);
                }

                return retval;
            }
        }

        public string CloudServiceUrl
        {
            get
            {
                string retval = null;
                try
                {
                    retval = Properties.Settings.Default.CloudServiceUrl;
                }
                catch (Exception ex)
                {
                    RaiseExceptionHappenedEvent(ex);
                }

                return retval;
            }
        } 

        private void RaiseExceptionHappenedEvent(Exception ex)
        {
            if (this.ExceptionHappened != null)
            {
                this.ExceptionHappened(this, ex);
            }
            else
            {
                App.RaiseExceptionIgnoredEvent(ex);
            }
        }
    }
}
