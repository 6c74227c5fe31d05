/*
 * Pairs a display name with an easing function, so a picker can list easings by name and hand back
 * the function itself.
 */
using System.Xml.Serialization;
using Telerik.Windows.Controls;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Telerik.Windows.Data;
using Telerik.Windows;

namespace Telerik.QSF.WP.Helpers
{
    public class EasingInfo
    {
        private string easingName;
        private IEasingFunction easing;

        public EasingInfo(string name, IEasingFunction fun)
        {
            this.EasingName = name;
            this.Easing = fun;
        }

        public string EasingName
        {
            get { return this.easingName; }
            // Set only in the constructor; neither the name nor the function changes afterwards.
            private set { this.easingName = value; }
        }

        public IEasingFunction Easing
        {
            get { return this.easing; }
            private set { this.easing = value; }
        }

        public override string ToString()
        {
            // The name serves as the display text wherever the item is shown through ToString.
            return this.EasingName;
        }
    }
}
