/*
 * Supplies a fixed ten-day series of stock prices for the financial chart examples. The series is
 * built once from an in-code table, and every read returns that same list, so a change one caller
 * makes to it is seen by all later callers.
 */
using System;
using System.Collections.Generic;

namespace Telerik.Examples.WP.Chart
{
    /// <summary>One trading day of a stock: open, high, low and close prices.</summary>
    public class FinancialDataModel
    {
        private static List<FinancialDataModel> dailyData;

        public DateTime Date { get; set; }
        public double Open { get; set; }
        public double High { get; set; }
        public double Low { get; set; }
        public double Close { get; set; }

        /// <summary>Ten consecutive trading days, built on first use.</summary>
        public static List<FinancialDataModel> DailyData
        {
            get
            {
                if (dailyData == null)
                {
                    // Each row holds open, high, low and close in that order. Each row's open
                    // equals the previous row's close, so the days join without gaps.
                    double[,] prices =
                    {
                        { 30.2, 31.5, 29.8, 31.1 }, { 31.1, 31.9, 30.4, 30.6 }, { 30.6, 32.3, 30.5, 32.0 },
                        { 32.0, 32.8, 31.2, 31.4 }, { 31.4, 31.6, 29.9, 30.1 }, { 30.1, 31.8, 30.0, 31.7 },
                        { 31.7, 33.0, 31.5, 32.9 }, { 32.9, 33.4, 32.0, 32.2 }, { 32.2, 32.5, 31.1, 31.3 },
                        { 31.3, 32.7, 31.2, 32.5 }
                    };
                    dailyData = new List<FinancialDataModel>();
                    for (int i = 0; i < prices.GetLength(0); i++)
                    {
                        // Day i gets the first date plus i days, so the dates are consecutive
                        // calendar days.
                        dailyData.Add(new FinancialDataModel
                        {
                            Date = new DateTime(2012, 10, 1).AddDays(i),
                            Open = prices[i, 0],
                            High = prices[i, 1],
                            Low = prices[i, 2],
                            Close = prices[i, 3]
                        });
                    }
                }

                return dailyData;
            }
        }
    }
}
