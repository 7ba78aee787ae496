/*
 * Turns a job display status into a SolidColorBrush for a WPF binding, with the converter
 * parameter picking one of three palettes. "Progress" and "Hover", matched ignoring case, choose
 * the progress-bar and hover shades. Any other parameter, including null, chooses the text shade.
 * Each branch only picks a hex string, and the single return at the end parses it through
 * ColorConverter, so every value used here must be a string ColorConverter accepts.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace TalriZa.Common.Converters
{
    public class JobDisplayStatusToColorConverter : IValueConverter
    {
        // Colors used by Progress, Hover
        private static readonly string GreenProgress = "#08c855";
        private static readonly string OrangeProgress = "#f6a81f";
        private static readonly string RedProgress = "#ea786a";

        /// <summary>
        /// Text shades; GreenText is also the starting value in Convert, so the text palette shows
        /// it for every status other than RedError and OrangeWarning.
        /// </summary>
        private static readonly string GreenText = "#009933";
        private static readonly string OrangeText = "#f09b07";
        private static readonly string RedText = "#de5c4b";

        private static readonly string GreenHover = "#B5ECCB";
        private static readonly string OrangeHover = "#FEE6BC";
        private static readonly string RedHover = "#FADCDC";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null status yields a fixed blue brush before the parameter or the enum cast is
            // touched.
            if (value == null)
            {
                return Brushes.Blue;
            }

            string stringParam = (string)parameter;
            var status = (ViewModels.PageWelcomeViewModel.JobDisplayStatus)value;
            // This starting value only survives in the text palette, whose switch has no default;
            // the progress and hover switches overwrite it in every case.
            string fillColor = GreenText;

            if (String.Compare(stringParam, "Progress", true) == 0)
            {
                switch (status)
                {
                    case ViewModels.PageWelcomeViewModel.JobDisplayStatus.RedError:
                        fillColor = RedProgress;
                        break;

                    case ViewModels.PageWelcomeViewModel.JobDisplayStatus.OrangeWarning:
                        fillColor = OrangeProgress;
                        break;

                    // Running and cancelling jobs share a progress shade given inline rather than
                    // through a field, and statuses not named here use GreenProgress.
                    case ViewModels.PageWelcomeViewModel.JobDisplayStatus.GreenRunning:
                    case ViewModels.PageWelcomeViewModel.JobDisplayStatus.Cancelling:
                        fillColor = "#00ff66";
                        break;

                    default:
                        fillColor = GreenProgress;
                        break;
                }
            }
            else if (String.Compare(stringParam, "Hover", true) == 0)
            {
                switch (status)
                {
                    case ViewModels.PageWelcomeViewModel.JobDisplayStatus.RedError:
                        fillColor = RedHover;
                        break;
                    case ViewModels.PageWelcomeViewModel.JobDisplayStatus.OrangeWarning:
                        fillColor = OrangeHover;
                        break;
                    default:
                        fillColor = GreenHover;
                        break;
                }
            }
            else
            {
                switch (status)
                {
                    case ViewModels.PageWelcomeViewModel.JobDisplayStatus.RedError:
                        fillColor = RedText;
                        break;
                    case ViewModels.PageWelcomeViewModel.JobDisplayStatus.OrangeWarning:
                        fillColor = OrangeText;
                        break;
                }
            }

            // Example: OrangeWarning with parameter "hover" takes the Hover branch, so "#FEE6BC"
            // is parsed into a new brush.
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(fillColor));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
