/*
 * Contracts for fish-eye items and their options. An item has a title, a description and an
 * observable list of options. Each option has an ID, title, tooltip and license-limited flag, plus
 * settable checked and enabled states.
 */
using System.Collections.ObjectModel;

namespace TalriZa.Common.Controls.FishEyeControl
{
    public interface IFishEyeItem
    {
        string Title
        {
            get;
        }

        string Description
        {
            get;
        }

        ObservableCollection<IFishEyeItemOption> FishEyeOptionItems
        {
            get;
        }
    }

    public interface IFishEyeItemOption
    {
        object ID
        {
            get;
        }

        bool IsLicenseLimited
        {
            get;
        }

        bool IsChecked
        {
            get;
            set;
        }

        bool IsEnabled
        {
            get;
            set;
        }

        string Title
        {
            get;
        }

        string Tooltip
        {
            get;
        }
    }
}
