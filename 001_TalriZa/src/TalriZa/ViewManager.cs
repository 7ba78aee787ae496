/*
 * Keeps one shared set of UI state values that a test engine reads through read-only properties.
 * Other code pushes values in by calling EvaluateVariablesForTestEngine with an integer flag and a
 * value, which writes the matching field of the Instance object. Nothing is stored until a
 * ViewManager has been constructed, because only the constructor sets the static started flag.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Automation.Peers;
using UIEventArgs = System.Windows.Automation.AutomationEventArgs;
using System.Xml.XPath;

namespace TalriZa
{
    public class ViewManager
    {
        /// <summary>
        /// Static so that EvaluateVariablesForTestEngine can check it without creating the
        /// instance; nothing sets it back to false.
        /// </summary>
        private static bool _isTestEngineStarted = false;
        private static ViewManager instance = null;

        private bool _isMainWindowVisible = false;
        private bool _isOnlineStatusVisible=false;
        private bool _isTreeLoaded = false;
        private bool _isAutoOptionLoaded = false;
        private Wizard.PageWizardHost _wizardHost = null;
        /// <summary>
        /// Starts true, unlike the other flags, so it reads as visible until a value is pushed.
        /// </summary>
        private bool _isSyncWaitingVisible = true;
        private string _textBlockBackupStatus = "";
        private bool _localBackupTargetSelectionLoaded =false;
        private bool _isDriveListLoaded = false;
        public ViewManager()
        {
            // Any construction, including the first access to Instance, lets
            // EvaluateVariablesForTestEngine start storing values.
            _isTestEngineStarted = true;
        }
        public static bool IsTestEngineStarted
        {
            get { return ViewManager._isTestEngineStarted; }
        }
        public static ViewManager Instance
        {
            get{
                // Created on first access and reused afterwards.
                if(instance==null)
                    {instance = new ViewManager();
                }
                return instance;
            }

        }
        public bool IsMainWindowVisible
        {
            get { return _isMainWindowVisible; }
            
        }
        public bool IsSyncWaitingVisible
        {
            get { return _isSyncWaitingVisible; }
        }
        public bool IsOnlineStatusVisible
        {
            get { return _isOnlineStatusVisible; }

        }
        public bool IsTreeLoaded
        {
            get { return _isTreeLoaded; }
        }
        public bool IsAutoOptionLoaded
        {
            get { return _isAutoOptionLoaded; }
        }
        public Wizard.PageWizardHost WizardHost
        {
            get { return _wizardHost; }
        }
        public string TextBlockBackupStatus
        {
            get { return _textBlockBackupStatus; }
        }
        public bool LocalBackupTargetSelectionLoaded
        {
            get { return _localBackupTargetSelectionLoaded; }
        }
        public bool IsDriveListLoaded
        {
            get { return _isDriveListLoaded; }
        }
        public static void EvaluateVariablesForTestEngine(int flag,object source)
        {
             // Values sent before any ViewManager exists are dropped, not queued.
             if (!_isTestEngineStarted)
                return;
            switch(flag)
            {
                // Unboxing casts like this throw if source is null or not a bool.
                case 0:   ViewManager.Instance._isMainWindowVisible=(bool)source;
                    break;
                case 1:   ViewManager.Instance._isSyncWaitingVisible=(bool)source;
                    break;
                case 2: ViewManager.Instance._isOnlineStatusVisible = (bool)source;
                    break;
                case 3: ViewManager.Instance._isTreeLoaded = (bool)source;
                    break;
                case 4: ViewManager.Instance._isAutoOptionLoaded = (bool)source;
                    break;
                // Uses as, so a source of another type stores null instead of throwing.
                case 5: ViewManager.Instance._wizardHost = source as Wizard.PageWizardHost;
                    break;
                // A null source is accepted here and stored as null.
                case 6: ViewManager.Instance._textBlockBackupStatus = (string)source;
                    break;
                case 7: ViewManager.Instance._localBackupTargetSelectionLoaded = (bool)source;
                    break;
                // Flags outside 0 to 8 match no case and change nothing.
                case 8: ViewManager.Instance._isDriveListLoaded = (bool)source;
                    break;
            }
        }
    }
}
