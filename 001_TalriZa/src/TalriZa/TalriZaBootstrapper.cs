/*
 * Starts the WPF application through Prism's MEF bootstrapper. It supplies the logger and builds
 * the MEF catalog from the app assembly, the infrastructure assembly and four module assemblies.
 * It then resolves the shell window from the container and decides whether to show it. Failures
 * while building the catalog or registering default types are logged rather than rethrown, so
 * startup goes on with whatever parts were added. The hide flag given to the constructor is read
 * only when the shell is initialized.
 */
using TalriZa.Infrastructure.PrismLogger;
using TalriZa.Modules.Backup;
using TalriZa.NLogger;
using Microsoft.Practices.Prism.MefExtensions;
using Microsoft.Practices.Prism.Regions;
using System;
using System.ComponentModel.Composition.Hosting;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace TalriZa
{
    internal class TalriZaBootstrapper : MefBootstrapper
    {
        /// <summary>
        /// When true, the shell starts hidden and is shown only if the update check in
        /// InitializeShell calls for it.
        /// </summary>
        private bool _isHideMainWin;

        public TalriZaBootstrapper(bool isHide)
        {
            _isHideMainWin = isHide;
        }

        protected override Microsoft.Practices.Prism.Logging.ILoggerFacade CreateLogger()
		{
			return new LoggerFacadeImpl();
		}

        protected override void ConfigureAggregateCatalog()
        {
            try
            {
                base.ConfigureAggregateCatalog();
                // If any of these Add calls throws, the remaining Adds in this try block are
                // skipped, and the catalog holds only the assemblies added so far.
                this.AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(TalriZaBootstrapper).Assembly));
                this.AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(TalriZa.Infrastructure.TalriZaCommands).Assembly));
                this.AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(TalriZa.Modules.Home.HomeModule).Assembly));
                this.AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(TalriZa.Modules.Backup.BackupModule).Assembly));
                this.AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(TalriZa.Modules.Restore.RestoreModule).Assembly));
                this.AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(TalriZa.Modules.Sync.SyncModule).Assembly));
            }
            catch(ReflectionTypeLoadException reflectionEx)
            {
                // LoaderExceptions carries the individual type-load failures, and each one is
                // logged on its own so the root causes are not hidden behind the wrapper
                // exception.
                foreach (Exception ex in reflectionEx.LoaderExceptions)
                {
                    LogHelper.UILogger.Error("ConfigureAggregateCatalog ReflectionTypeLoadException ", ex);
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("ConfigureAggregateCatalog exception", ex);
            }
        }

        public override void RegisterDefaultTypesIfMissing()
        {
            try
            {
                base.RegisterDefaultTypesIfMissing();
            }
            catch (ReflectionTypeLoadException reflectionEx)
            {
                foreach (Exception ex in reflectionEx.LoaderExceptions)
                {
                    LogHelper.UILogger.Error("RegisterDefaultTypesIfMissing ReflectionTypeLoadException ", ex);
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("RegisterDefaultTypesIfMissing exception", ex);
            }
        }

        protected override DependencyObject CreateShell()
        {
            // Prism assigns this result to this.Shell before it calls InitializeShell, which casts
            // it back to Shell.
            return this.Container.GetExportedValue<Shell>();
        }

        protected override void InitializeShell()
        {
            LogHelper.UILogger.Debug("InitializeShell start");
           
            System.Windows.Application.Current.MainWindow = (Shell)this.Shell;
            try
            {
                if (!_isHideMainWin)
                {
                    System.Windows.Application.Current.MainWindow.Show();
                }
                else
                {
                    string serverVersion;
                    string url;
                    bool newVersionFound = false;

                    var found = Helper.HasNewAppVersion(out serverVersion, out url, ref newVersionFound);
					// The window is shown only when an update is found and either a day has passed
					// since LastTimeToTryUpgrade or newVersionFound was set. For example, with
					// found true and newVersionFound false, a last try 20 hours ago keeps it
					// hidden, while 25 hours ago shows it.
					if (found && (DateTime.Now - Helper.LastTimeToTryUpgrade >= TimeSpan.FromDays(1) || newVersionFound))
					{
						System.Windows.Application.Current.MainWindow.Show();
					}
                }

                // This runs after both branches, so AppName is set whether or not the window was
                // shown.
                NotifyIconViewModel.Instance.AppName = TalriZa.Infrastructure.CommonUtility.ApplicationUtility.GetDisplaiedAppNameByLicense();

            }
            catch (Exception ex)
            {
                // Any failure here, including one from the update check, is logged at Debug level
                // and is not rethrown, so startup continues.
                LogHelper.UILogger.Debug("Show Shell exception:", ex);
            }
        }

    }
}
