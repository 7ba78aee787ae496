using System.Globalization;
using System.Windows.Controls;

namespace TalriZa.Infrastructure.Validation
{
    /// <summary>
    /// Checks a serial number before it is stored for the upgrade. Only the licence service knows
    /// which numbers are serial numbers, and none answers here, so no number is accepted.
    /// </summary>
    public class FakeSerialNumberRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            return new ValidationResult(false, "Invalid serial number");
        }
    }
}
