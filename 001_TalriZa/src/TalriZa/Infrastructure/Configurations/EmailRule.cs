using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace TalriZa.Infrastructure.Configurations
{
    /// <summary>
    /// An e-mail address: a local part, '@', and a domain with at least one dot, no spaces
    /// (surrounding white space is ignored).
    /// </summary>
    public class EmailRule : ValidationRule
    {
        private static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s.]+$", RegexOptions.Compiled);

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string text = value == null ? string.Empty : value.ToString().Trim();
            if (!EmailPattern.IsMatch(text))
            {
                return new ValidationResult(false, "Invalid e-mail address");
            }

            return ValidationResult.ValidResult;
        }
    }
}
