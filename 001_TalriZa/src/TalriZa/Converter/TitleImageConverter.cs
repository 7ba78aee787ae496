/*
 * Two one-way WPF converters that choose the home logo image: one from a boolean flag and the
 * other from a licence version type. Both load images through ResourceProvider by resource key.
 * Both throw NotSupportedException from ConvertBack, so they can only be used on bindings that
 * never write back.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Utilities.Common;
using Infra = TalriZa.Infrastructure;

namespace TalriZa.Converter
{
    [ValueConversion(typeof(bool), typeof(ImageSource))]
    public class BIUTitleImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // False gives the plain home logo and true gives the Trail logo; the value is unboxed
            // directly, so it must be a bool.
            if ((bool)value == false)
            {
                return ResourceProvider.LoadImageSource("IMG_Logo_Home");
            }
            else
            {
                return ResourceProvider.LoadImageSource("IMG_Logo_Home_Trail");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    [ValueConversion(typeof(Infra.Limitation.LicenseVersionType), typeof(ImageSource))]
    public class BIUTitleImageConverterEx : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // UnsetValue arrives while a binding has no value yet; it and null both fall back to
            // the plain home logo.
            if (value == DependencyProperty.UnsetValue || value == null)
            {
                return ResourceProvider.LoadImageSource("IMG_Logo_Home");
            }

            var versionType = (Infra.Limitation.LicenseVersionType)value;
            switch (versionType)
            {
                case Infra.Limitation.LicenseVersionType.Free:
                    {
                        return ResourceProvider.LoadImageSource("IMG_Logo_Home_Free");
                    }
                case Infra.Limitation.LicenseVersionType.Professional:
                    {
                        return ResourceProvider.LoadImageSource("IMG_Logo_Home_Pro");
                    }
                case Infra.Limitation.LicenseVersionType.Trail:
                    {
                        return ResourceProvider.LoadImageSource("IMG_Logo_Home_Trail");
                    }
                // Premium, Home and Business share the plain home logo with the default branch, so
                // only Free, Professional and Trail get their own images; for example, Business
                // maps to IMG_Logo_Home and Professional to IMG_Logo_Home_Pro.
                case Infra.Limitation.LicenseVersionType.Premium:
                    {
                        return ResourceProvider.LoadImageSource("IMG_Logo_Home");
                    }
                case Infra.Limitation.LicenseVersionType.Home:
                    {
                        return ResourceProvider.LoadImageSource("IMG_Logo_Home");
                    }
                case Infra.Limitation.LicenseVersionType.Business:
                    {
                        return ResourceProvider.LoadImageSource("IMG_Logo_Home");
                    }

                default:
                    return ResourceProvider.LoadImageSource("IMG_Logo_Home");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
