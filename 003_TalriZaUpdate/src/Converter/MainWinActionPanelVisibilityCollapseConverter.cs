/*
 * Turns the current UIState into the Visibility of one action panel. Each panel binds the same
 * state and passes its own wrapper name as the converter parameter, and a panel shows only when
 * the map links the state to that name. Conversion back is not supported.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows;
using System.Globalization;
using TalriZaUpdate.Model;

namespace TalriZaUpdate.Converter
{
    public class MainWinActionPanelVisibilityCollapseConverter : IValueConverter
    {
        #region IValueConverter Members 

        /// <summary>
        /// Maps each handled UIState to the name of the one panel that should be visible in that
        /// state.
        /// </summary>
        private IDictionary<UIState, String> uiMap = new Dictionary<UIState, string>() 
        {
            { UIState.NewVersionExist, "FoundVersionActionWrapper" },
            { UIState.Downloading, "DownloadingActionWrapper"},
            { UIState.DownloadFailed, "DownloadFailActionWrapper"},
            { UIState.Launch, "LaunchActionWrapper"},
            { UIState.TalriZaAppExist, "KillMainAppActionWrapper"},
            { UIState.UpToDate, "UpToDateWrapper"},
            { UIState.NetWorkError, "NetWorkErrorWrapper"},
        };

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility visible = System.Windows.Visibility.Collapsed;
            // The value must be a UIState and the parameter must be non-null. States missing from
            // the map collapse every panel. The name compare ignores case, so Downloading with
            // "downloadingactionwrapper" gives Visible.
            UIState uiState = (UIState)value;
            if (!uiMap.ContainsKey(uiState))
            {
                return System.Windows.Visibility.Collapsed;
            }
            String controlName = uiMap[uiState];
            String compare_string = parameter.ToString();
            if (String.Compare(controlName, compare_string, true) == 0)
            {
                visible = System.Windows.Visibility.Visible;
            }
            return visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
