using System.Globalization;
using System.Windows;
using Utilities.Common;
using Utilities.Settings;

namespace Ellemex.Framework.Wpf
{
    /// <summary>
    /// The base of the Ellemex WPF programs: the running application with its name and the culture
    /// its user interface is shown in.
    /// </summary>
    public class EllemexApplication : Application
    {
        public EllemexApplication()
        {
            Name = StringConstant.DisplayedApplicationName;
        }

        /// <summary>
        /// The running application, when it is an Ellemex one.
        /// </summary>
        public static new EllemexApplication Current
        {
            get { return Application.Current as EllemexApplication; }
        }

        /// <summary>
        /// The product name, used as the caption of the program's messages.
        /// </summary>
        public string Name { get; protected set; }

        public CultureInfo UICulture
        {
            get { return LanguageSetting.GetAppCulture(); }
        }
    }
}
