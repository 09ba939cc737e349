using System.Globalization;
using System.Linq;
using System.Windows.Controls;

namespace RalsaTec
{
    /// <summary>
    /// Checks a number typed as text, as DoubleNullValidation does, but lets an empty box pass: an
    /// unfilled parameter is left for the error check (FoutControle) to report.
    /// </summary>
    public class DoubleValidation : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string Tekst = value?.ToString() ?? string.Empty;

            if (Tekst.Equals(string.Empty) == true)
            {
                return new ValidationResult(true, null);
            }
            else if (Tekst.Contains(',') == true)
            {
                // A comma would be read as a thousands separator, as in DoubleNullValidation.
                return new ValidationResult(false, "Vul een getal met een decimale punt in.");
            }
            else if (double.TryParse(Tekst, NumberStyles.Any, CultureInfo.InvariantCulture, out _) == true)
            {
                return new ValidationResult(true, null);
            }
            else
            {
                return new ValidationResult(false, "Vul een getal in.");
            }
        }
    }
}
