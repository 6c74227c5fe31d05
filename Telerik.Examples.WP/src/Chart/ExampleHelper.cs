using System;

namespace Telerik.Examples.WP.Chart
{
    public static class ExampleHelper
    {
        private static readonly Random random = new Random();

        /// <summary>Returns count random whole values from min up to (not including) max.</summary>
        public static double[] GenerateValues(int count, int min, int max)
        {
            double[] values = new double[count];
            for (int i = 0; i < count; i++)
            {
                values[i] = random.Next(min, max);
            }

            return values;
        }
    }
}
