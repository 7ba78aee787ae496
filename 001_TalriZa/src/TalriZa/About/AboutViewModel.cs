/*
 * Supplies the About popup's binding data: a fixed application name and a trademark disclaimer.
 * The disclaimer is fetched once, in the constructor, for the current UI culture.
 */
using TalriZa.Infrastructure;
using System.Threading;
using Utilities.Common;
using TalriZa.Infrastructure.EllemexAPIWrapper;
using Utilities.Generation;

namespace TalriZa.About
{
    public class AboutViewModel : ViewModelBase
    {
        public string AppName
        { get { return StringConstant.DisplayedApplicationName; } }

        public string TrademarkDisclaimer
        {
            get { return trademarkDisclaimer; }
            set
            {
                trademarkDisclaimer = value;
                // Raises the change notification so a bound view shows the disclaimer assigned
                // after construction.
                this.RaisePropertyChanged("TrademarkDisclaimer");
            }
        }

        string trademarkDisclaimer = string.Empty;

        public AboutViewModel()
        {
            this.TrademarkDisclaimer = EllemexLicenseManager.Instance.GetTrademarkDisclaimer(Thread.CurrentThread.CurrentUICulture);
        }
    }
}
