using System;
using System.Linq;
using System.Windows.Data;

namespace RalsaTec
{
    /// <summary>
    /// Multi-binding converter: values[0] is a flag, values[1] a project, values[2] a simulation
    /// mode, values[3] a fallback flag. Any path not matched below yields Collapsed.
    /// </summary>
    public class SimulatieVisibilityInverseConverter : IMultiValueConverter
    {
        /// <summary>
        /// Geeft de tegengestelde visibility. Als het ding visible moet zijn, dan wordt het collapsed.
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Collapsed is the default, so every unmatched or unparsable combination hides the
            // element.
            System.Windows.Visibility retVisibility = System.Windows.Visibility.Collapsed;
            //if invalid balk in question must be collapsed
            bool valueBool;
            // TryParse leaves valueBool false when the text is not "True"/"False", so an
            // unparsable flag also collapses.
            bool.TryParse(values[0].ToString(), out valueBool);

            if (valueBool)
            {
                //this is a project properties value
                Project huidigProject = values[1] as Project;
                if (huidigProject != null)
                {
                    //if project properties are there
                    if (values.Count().Equals(3))
                    {
                        //if in simulatie then ik maak het collapsed
                        //anders is het visible
                        int SimulatieModus;
                        // A mode that does not parse becomes 0, which counts as not simulating and
                        // shows the element.
                        int.TryParse(values[2].ToString(), out SimulatieModus);
                        // Any positive mode hides the element; zero or negative shows it.
                        if (SimulatieModus > 0)
                        {
                            retVisibility = System.Windows.Visibility.Collapsed;
                        }
                        else
                        {
                            retVisibility = System.Windows.Visibility.Visible;
                        }
                    }
                }
                else if (values.Count() > 3)
                {
                    bool valueBool4;
                    // If values[3] does not parse, the Collapsed default stays.
                    if (bool.TryParse(values[3].ToString(), out valueBool4))
                    {
                        if (valueBool4)
                        {
                            retVisibility = System.Windows.Visibility.Collapsed;
                        }
                        else
                        {
                            retVisibility = System.Windows.Visibility.Visible;
                        }
                    }
                }
            }

            return retVisibility;
        }


        /// <summary>
        /// wat gebeurt er bij het terugconverten. 
        /// dit wordt niet ondersteund, want heen retour ist unplausibel
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way converter; a two-way binding that writes back throws here.
            throw new NotSupportedException();
        }
    }
}
