/*
 * Supplies the easing choices shared by the animation demos. GetEasings builds the list on its
 * first call: six EaseInOut easing functions (Quadratic, Cubic, Quartic, Quintic, Sine and
 * Elastic), each with a display name. It keeps that list in a static field. BindEasings sets a
 * picker's items to the list and preselects the first entry.
 */
using System.Collections.Generic;
using System.Windows.Media.Animation;
using Telerik.QSF.WP.Helpers;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP
{
    public class EasingsProvider
    {
        #region Data
        /// <summary>
        /// Stays null until the first GetEasings call. After that, every caller gets this same list
        /// and the same EasingInfo objects.
        /// </summary>
        static List<EasingInfo> Easings = null; 
        #endregion

        public static List<EasingInfo> GetEasings()
        {
            // Returns the cached list, so later calls skip building new easing objects.
            if (Easings != null)
            {
                return Easings;
            }
            Easings = new List<EasingInfo>();

            EasingFunctionBase easing = new QuadraticEase() { EasingMode = EasingMode.EaseInOut };
            EasingInfo easeInfo = new EasingInfo("Quadratic", easing);
            Easings.Add(easeInfo);

            easing = new CubicEase() { EasingMode = EasingMode.EaseInOut };
            easeInfo = new EasingInfo("Cubic", easing);
            Easings.Add(easeInfo);

            easing = new QuarticEase() { EasingMode = EasingMode.EaseInOut };
            easeInfo = new EasingInfo("Quartic", easing);
            Easings.Add(easeInfo);

            easing = new QuinticEase() { EasingMode = EasingMode.EaseInOut };
            easeInfo = new EasingInfo("Quintic", easing);
            Easings.Add(easeInfo);

            easing = new SineEase() { EasingMode = EasingMode.EaseInOut };
            easeInfo = new EasingInfo("Sine", easing);
            Easings.Add(easeInfo);

            easing = new ElasticEase() { EasingMode = EasingMode.EaseInOut };
            easeInfo = new EasingInfo("Elastic", easing);
            Easings.Add(easeInfo);
            
            return Easings;
        }

        public static void BindEasings(RadListPicker picker)
        {
            List<EasingInfo> easings = EasingsProvider.GetEasings();
            picker.ItemsSource = easings;
            // Index 0 always exists because the list holds six entries, so Quadratic is selected
            // first.
            picker.SelectedItem = easings[0];
        }
    }
}
