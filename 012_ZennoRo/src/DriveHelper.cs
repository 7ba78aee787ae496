/*
 * Polls the machine's drives once a second on a background thread and raises DriveChanged with the
 * names of drives that became ready or stopped being ready. Start records a baseline list of ready
 * drive names and then launches Scan. Each Scan pass compares the current list with that baseline,
 * raises the event for insertions (true) and removals (false), and then makes the current list the
 * new baseline. Stop sets a flag that the loop checks and also aborts the thread.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Collections.Generic;

namespace ZennoRo
{
    /// <summary>
    /// watch the drive for U disk plug or unplug
    /// </summary>
    public class DriveHelper
    {
        public event DriveChangedEventhandler DriveChanged;

        #region public method

        public void Start()
        {
            // With no subscriber nothing is watched, so handlers must be attached before Start is
            // called.
            if (this.DriveChanged == null)
            {
                return;
            }

            try
            {
                // Baseline of ready drive names; if reading it throws, the error is logged and no
                // watch thread is started.
                this._drivesNow = from o in DriveInfo.GetDrives()
                                  where o.IsReady
                                  select o.Name;
            }
            catch (Exception e)
            {
                LogHelper.Log(e);
                return;
            }
            this._thread = new Thread(new ThreadStart(this.Scan));
            // Background, so the watcher does not keep the process alive on exit.
            this._thread.IsBackground = true;
            this._thread.Name = "Drive watch  ";
            this._thread.Start();
        }

        public void Stop()
        {
            this._isStop = true;
            try
            {
                if (this._thread != null && this._thread.IsAlive)
                {
                    this._thread.Abort();
                }
            }
            catch
            {
            }
        }
        #endregion

        #region Private member


        private IEnumerable<string> _drivesNow;
        private bool _isStop;
        private Thread _thread;

        private void Scan()
        {
            while (true)
            {
                if (this._isStop)
                {
                    return;
                }
                try
                {
                    List<string> toplevel = (from o in DriveInfo.GetDrives()
                                             where o.IsReady
                                             select o.Name).ToList<string>();
                    // Example: baseline [C:\] and current [C:\, E:\] give inserted [E:\], and the
                    // reverse comparison below reports nothing removed. Handlers run on the watch
                    // thread, not on the caller's thread.
                    IEnumerable<string> driversInsert = toplevel.Except(this._drivesNow);
                    if (CommonProvider.IsNotNull(driversInsert) && this.DriveChanged != null)
                    {
                        this.DriveChanged(driversInsert.ToList<string>(), true);
                    }
                    IEnumerable<string> driversRemove = this._drivesNow.Except(toplevel);
                    if (CommonProvider.IsNotNull(driversRemove) && this.DriveChanged != null)
                    {
                        this.DriveChanged(driversRemove.ToList<string>(), false);
                    }
                    // Without replacing the baseline, the same change would be reported again
                    // every second.
                    this._drivesNow = toplevel;
                }
                catch (Exception e)
                {
                    // A failed pass is logged, and polling goes on after the sleep.
                    LogHelper.Log(e);
                }
                Thread.Sleep(1000);
            }
        }
        #endregion
    }
}
