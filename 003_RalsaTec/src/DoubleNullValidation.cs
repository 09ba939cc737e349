/*
 * Accepts text only when it parses as a number in the invariant culture, with any comma rejected
 * up front so the user is told to use a decimal point.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;

namespace RalsaTec
{
    public class DoubleNullValidation : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value.Equals(string.Empty) == true)
            {
                return new ValidationResult(false, "Vul een getal in.");
            }
            else if (value.ToString().Contains(',') == true)
            {
                return new ValidationResult(false, "Vul een getal met een decimale punt in.");
            }
            else if (double.TryParse(value.ToString(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _) == true)
            {
                // NumberStyles.Any lets exponents and signs through, so "1e3" and "-2.5" both
                // reach this result.
                return new ValidationResult(true, null);
            }
            else
            {
                return new ValidationResult(false, "Vul een getal in.");
            }
        }
    }
}
