/*
 * Checks that an entered level is a number no lower than a floor level worked out from the bound
 * Parameters: Niveau minus VochtBerging and Berging, each divided by 1000. The front checks match
 * the plain number rule (empty and comma rejected, invariant parsing). Parameters is a
 * DependencyObject so its three values can be set through data bindings on a rule that is not part
 * of the element tree.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace RalsaTec
{
    public class NiveauValidation : ValidationRule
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
            else if (double.TryParse(value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out double VochtNiveau1) == true)
            {
                double Niveau;
                // Parameter.Double is text here, parsed with the invariant culture; text that
                // fails to parse leaves 0.
                double.TryParse(Parameters.Niveau.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Niveau);

                // Either storage value may be unset; a missing one is simply not subtracted.
                if (Parameters.VochtBerging != null)
                {
                    double VochtBerging;

                    double.TryParse(Parameters.VochtBerging.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out VochtBerging);
                    VochtBerging /= 1000;
                    Niveau -= VochtBerging;
                }

                if (Parameters.Berging != null)
                {
                    double Berging;

                    double.TryParse(Parameters.Berging.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Berging);
                    Berging /= 1000;
                    Niveau -= Berging;
                }

                // Worked example: Niveau "2.5", VochtBerging "300" and Berging "200" give 2.5 -
                // 0.3 - 0.2 = 2.0, so "1.9" is rejected and "2.0" is accepted, since equality
                // counts as valid.
                if (VochtNiveau1 < Niveau)
                {
                    return new ValidationResult(false, "Vul een getal groter dan het bodemniveau in (" + Niveau.ToString() + " mNAP).");
                }
                else
                {
                    return new ValidationResult(true, null);
                }
            }
            else
            {
                return new ValidationResult(false, "Vul een getal in.");
            }
        }

        public Parameters Parameters { get; set; }
    }

    public class Parameters : DependencyObject
    {
        /// <summary>
        /// Registered with a null default, which is what the null checks in Validate test for.
        /// </summary>
        public static readonly DependencyProperty NiveauProperty = DependencyProperty.Register("Niveau", typeof(Parameter), typeof(Parameters), new FrameworkPropertyMetadata(null));
        public Parameter Niveau {
            get { return (Parameter)GetValue(NiveauProperty); }
            set { SetValue(NiveauProperty, value); }
        }

        public static readonly DependencyProperty VochtBergingProperty = DependencyProperty.Register("VochtBerging", typeof(Parameter), typeof(Parameters), new FrameworkPropertyMetadata(null));
        public Parameter VochtBerging
        {
            get { return (Parameter)GetValue(VochtBergingProperty); }
            set { SetValue(VochtBergingProperty, value); }
        }

        public static readonly DependencyProperty BergingProperty = DependencyProperty.Register("Berging", typeof(Parameter), typeof(Parameters), new FrameworkPropertyMetadata(null));
        public Parameter Berging
        {
            get { return (Parameter)GetValue(BergingProperty); }
            set { SetValue(BergingProperty, value); }
        }
    }
}
