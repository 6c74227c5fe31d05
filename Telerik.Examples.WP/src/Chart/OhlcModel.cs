using System;

namespace Telerik.Examples.WP.Chart
{
    /// <summary>The prices of one trading day, shifted by an offset, as a financial series reads them.</summary>
    public class OhlcModel
    {
        public OhlcModel(FinancialDataModel data, double offset)
        {
            this.Date = data.Date;
            this.Open = data.Open + offset;
            this.High = data.High + offset;
            this.Low = data.Low + offset;
            this.Close = data.Close + offset;
        }

        public DateTime Date { get; private set; }
        public double Open { get; private set; }
        public double High { get; private set; }
        public double Low { get; private set; }
        public double Close { get; private set; }
    }
}
