/*
 * Shows Windows 10 toasts through a separately shipped notification library that is reached only
 * by reflection. The constructor loads the library from the application folder and looks up its
 * manager and builder types. It then registers an activator for the given AUMID and product type,
 * and hooks the manager's static activation event to OnActivedInternal. Any missing piece throws,
 * which NotificationCenter.Init catches to fall back to the conventional adapter. SendNotification
 * turns an XML string into a toast and shows it, and activations for other AUMIDs are filtered out
 * before OnActived is raised.
 */
using System;
using System.Reflection;

using TalriZa.NLogger;
using TalriZa.Infrastructure.EllemexAPIWrapper;
using Utilities.Common;
using Utilities.Extensions;
using Alphaleonis.Win32.Filesystem;

namespace TalriZa.Notification
{
    internal class Win10NotifierAdapter : INotifierAdapter
    {
        #region Constants
        private const string DLL_NAME_EllemexWindowsNotification = "EllemexWindowsNotification.dll";
        private const string TYPE_NAME_EllemexToastNotificationManager = "EllemexWindowsNotification.EllemexToastNotificationManager";
        private const string TYPE_NAME_ToastNotificationBuilder = "EllemexWindowsNotification.ToastNotificationBuilder";
        private const string METHOD_NAME_CreateAndRegisterActivator = "CreateAndRegisterActivator";
        private const string EVENT_CALLBACK_NAME = "OnActivated";
        private const string METHOD_NAME_Uninitialize = "Uninitialize";

        #endregion

        #region Win10 Toast support
        public event EventHandler<ToastActivedEventArgs> OnActived;
        #endregion

        private string win32Aumid;

        private Assembly DLL_Notification;
        private Type TYPE_EllemexToastNotificationManager;
        private Type TYPE_ToastNotificationBuilder;
        private MethodInfo METHOD_CreateAndRegisterActivator;
        private MethodInfo METHOD_Uninitialize;

        /// <summary>
        /// ApplicationId cast to int, passed along with the AUMID when the activator is registered.
        /// </summary>
        private int currentProductType = (int)EllemexLicenseManager.Instance.ApplicationId;

        internal Win10NotifierAdapter(string aumid)
        {
            this.win32Aumid = aumid;

            string filePath = Path.Combine(FolderDefine.AssemblyDirectory, DLL_NAME_EllemexWindowsNotification);
            // Existence is checked first, so a missing file surfaces as a DllNotFoundException
            // that names the library.
            if (!File.Exists(filePath))
            {
                throw new DllNotFoundException(DLL_NAME_EllemexWindowsNotification);
            }

            DLL_Notification = Assembly.LoadFile(filePath);
            if (null == DLL_Notification)
            {
                throw new DllNotFoundException(DLL_NAME_EllemexWindowsNotification);
            }

            TYPE_EllemexToastNotificationManager = DLL_Notification.GetType(TYPE_NAME_EllemexToastNotificationManager);
            if (null == TYPE_EllemexToastNotificationManager)
            {
                throw new TypeAccessException(TYPE_NAME_EllemexToastNotificationManager);
            }

            TYPE_ToastNotificationBuilder = DLL_Notification.GetType(TYPE_NAME_ToastNotificationBuilder);
            if (null == TYPE_ToastNotificationBuilder)
            {
                throw new TypeAccessException(TYPE_NAME_ToastNotificationBuilder);
            }

            METHOD_CreateAndRegisterActivator = TYPE_EllemexToastNotificationManager.GetMethod(METHOD_NAME_CreateAndRegisterActivator);
            if (null == METHOD_CreateAndRegisterActivator)
            {
                throw new MethodAccessException(METHOD_NAME_CreateAndRegisterActivator);
            }
            // The method is static, so Invoke receives a null target.
            METHOD_CreateAndRegisterActivator.Invoke(null, new object[] { win32Aumid, currentProductType });
            // GetMethod with only a name finds public members, which is why OnActivedInternal is
            // public.
            MethodInfo methodOnActived = this.GetType().GetMethod(nameof(OnActivedInternal));
            AddHandler(TYPE_EllemexToastNotificationManager, EVENT_CALLBACK_NAME, methodOnActived);
        }

        void AddHandler(Type staticInstance, string eventName, MethodInfo methodInfo)
        {
            // CreateDelegate binds this instance's method to the library's handler type; the event
            // is static, so the Type passed as the target to AddEventHandler is ignored.
            EventInfo ei = staticInstance.GetEvent(eventName);
            Delegate @delegate = Delegate.CreateDelegate(ei.EventHandlerType, this, methodInfo);
            ei.AddEventHandler(staticInstance, @delegate);
        }

        /// <summary>
        /// Takes object so it can bind to the library's one-argument handler type without
        /// referencing its argument type; both properties are then read by name.
        /// </summary>
        public void OnActivedInternal(object e)
        {
            Type type = e.GetType();
            object aumidResult = type.GetProperty("AppUserModelId").GetValue(e, null);

            if (aumidResult.IsNull()) return;

            // Activations whose AUMID differs from the one given to the constructor are ignored.
            if (string.Compare(aumidResult.ToString(), this.win32Aumid) != 0) return;

            object argumentResult = type.GetProperty("Argument").GetValue(e, null);

            OnActived?.Invoke(this, new ToastActivedEventArgs() { AppUserModelId = aumidResult.ToString(), Argument = argumentResult.ToString() });
        }

        /// <summary>
        /// The title is not used, because on this path the content is the full toast XML and the
        /// Windows 10 templates fill in the title there.
        /// </summary>
        public void SendNotification(string title, string content)
        {
            try
            {
                // FromString parses the XML content, and the ToastNotification property of its
                // result is what the notifier shows; any failure is logged and swallowed so the
                // caller never sees it.
                MethodInfo methodFromString = TYPE_ToastNotificationBuilder.GetMethod("FromString");
                object[] paraString = new object[] { content };
                object resultFromString = methodFromString.Invoke(null, paraString);

                object resultToastNotificationManager = TYPE_EllemexToastNotificationManager.GetMethod("CreateToastNotifier").Invoke(null, null);

                object ToastNotificationString = resultFromString.GetType().GetProperty("ToastNotification").GetValue(resultFromString);
                resultToastNotificationManager.GetType().GetMethod("Show").Invoke(resultToastNotificationManager, new object[] { ToastNotificationString });
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Debug(ex);
            }
        }

        public void Uninitialize()
        {
        }
    }
}
