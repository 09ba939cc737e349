using System.Globalization;
using System.Windows.Controls;

namespace RalsaTec
{
    /// <summary>
    /// Accepts only a whole number, such as a percentage; an empty box, a decimal or other text
    /// fails.
    /// </summary>
    public class IntValidation : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string Tekst = value?.ToString() ?? string.Empty;

            if (Tekst.Equals(string.Empty) == true)
            {
                return new ValidationResult(false, "Vul een getal in.");
            }
            else if (int.TryParse(Tekst, NumberStyles.Integer, CultureInfo.InvariantCulture, out _) == true)
            {
                return new ValidationResult(true, null);
            }
            else
            {
                return new ValidationResult(false, "Vul een geheel getal in.");
            }
        }
    }
}
