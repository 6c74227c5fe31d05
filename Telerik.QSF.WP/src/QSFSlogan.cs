/*
 * Holds a slogan as two settable text lines. The lines are filled through the two-argument
 * constructor or set one at a time through the properties.
 */
namespace Telerik.QSF.WP
{
    public class QSFSlogan
    {
        /// <summary>
        /// Leaves both lines null until they are assigned through Line1 and Line2.
        /// </summary>
        public QSFSlogan ()
        {
        }

        public QSFSlogan(string line1, string line2)
        {
            this.line1 = line1;
            this.line2 = line2;
        }

        private string line1;
        public string Line1 {
            get {
                return this.line1;
            }
            set {
                this.line1 = value;
            }
        }
        private string line2;
        public string Line2 {
            get {
                return this.line2;
            }
            set {
                this.line2 = value;
            }
        }
    }
}
