using System.Globalization;
using System.Windows.Controls;

namespace TalriZa.Infrastructure.Configurations
{
    /// <summary>
    /// Input that is missing, empty or only white space is invalid.
    /// </summary>
    public class EmptyInputRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value == null || string.IsNullOrWhiteSpace(value.ToString()))
            {
                return new ValidationResult(false, "Empty input");
            }

            return ValidationResult.ValidResult;
        }
    }
}
