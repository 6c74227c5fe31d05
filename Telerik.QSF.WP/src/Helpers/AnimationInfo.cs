/*
 * Pairs a display name with a RadAnimation, so a list of animations can be shown by name and the
 * chosen one used directly.
 */
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using Telerik.Windows.Controls;
using System.Windows.Media.Animation;

namespace Telerik.QSF.WP.Helpers
{
    public class AnimationInfo
    {
        private string animationName;
        private RadAnimation animation;

        public AnimationInfo(string name, RadAnimation animation)
        {
            this.AnimationName = name;
            this.Animation = animation;
        }

        public string AnimationName
        {
            get { return this.animationName; }
            // Private setters leave both values fixed once the constructor has run.
            private set { this.animationName = value; }
        }

        public RadAnimation Animation
        {
            get { return this.animation; }
            private set { this.animation = value; }
        }

        public override string ToString()
        {
            // Returning the name lets a control with no item template show it as the entry's text.
            return this.AnimationName;
        }
    }
}
