using System.Xml.Serialization;

namespace Telerik.Examples.WP.Chart.Features
{
    /// <summary>
    /// Represents data, containing one value that is binded to a property.
    /// </summary>
    public class GdpValue
    {
        string year;
        int value;

        /// <summary>
        /// A property that the chart series uses to get its data
        /// </summary>
        public string Year
        {
            get
            {
                return year;
            }
            set
            {
                year = value;
            }
        }

        /// <summary>
        /// A property that the chart series uses to get its data
        /// </summary>
        public int Value
        {
            get
            {
                // A getter has no incoming argument, so value here is the field.
                return value;
            }
            set
            {
                // In a setter, value names the incoming argument, so this. is needed to reach the
                // field with the same name.
                this.value = value;
            }
        }
    }
}
