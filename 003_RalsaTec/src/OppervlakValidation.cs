/*
 * Accepts an area only when it is a number in the invariant culture that is greater than zero;
 * empty text and any comma fail first with their own messages.
 */
using System.Globalization;
using System.Linq;
using System.Windows.Controls;

namespace RalsaTec
{
    public class OppervlakValidation : ValidationRule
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
            else if (double.TryParse(value.ToString(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double Oppervlak) == true)
            {
                // Zero and negative values are rejected here; every other parsed value
                // is accepted.
                if ((Oppervlak <= 0) == true)
                {
                    return new ValidationResult(false, "Vul een getal groter dan 0 in.");
                }
                else
                {
                    // Reached for any positive parse, including exponent forms: "1e-3" gives 0.001
                    // and is accepted.
                    return new ValidationResult(true, null);
                }
            }
            else
            {
                // Text such as "abc" ends here with the generic number message.
                return new ValidationResult(false, "Vul een getal in.");
            }
        }
    }
}
