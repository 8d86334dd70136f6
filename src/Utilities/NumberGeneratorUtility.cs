using System;
using System.Collections.Generic;


namespace Brimerel.TriPlusII.Utilities
{
    /// <summary>
    /// Utility to generate a series of numbers for volume, sample pull speed etc.
    /// </summary>
    public class NumberGeneratorUtility
    {
        /// <summary>
        /// These are public and writable, so changing one changes every list built afterwards.
        /// "##0.0" keeps one decimal; "##0" rounds to whole numbers.
        /// </summary>
        public static string SmallNumberFormat = "{0:##0.0}";
        public static string BigNumberFormat = "{0:##0}";
        public static string DoubleFormat = "{0:##0.0}";

        /// <summary>
        /// generate a series of volume
        /// </summary>
        /// <param name="maxVolume">max volume</param>
        /// <returns>series of volumes with specified formatting</returns>
        public static List<string> VolumeNumbers(double maxVolume)
        {
            return VolumeNumbers(maxVolume, true);
        }
        /// <summary>
        /// generate a series of volume
        /// </summary>
        /// <param name="maxVolume">max volume</param>
        /// <param name="AddZero">whether to add zero into the result</param>
        /// <returns></returns>
        public static List<string> VolumeNumbers(double maxVolume, bool AddZero)
        {
            List<string> volumeNumbers = new List<string>();
            string format;
            // Up to 100: one decimal, steps of 0.1 below 3 and 0.5 from 3. Max 5 gives 0.0, 0.1 …
            // 2.9, 3.0, 3.5, 4.0, 4.5, 5.0, which is 35 items.
            if (maxVolume <= 100)
            {
                format = SmallNumberFormat;
            }
            else
            {
                // Above 100: whole numbers, steps of 1 below 20, 5 from 20 and 10 from 50. Max 120
                // gives 0 to 19, then 20 to 45 by 5, then 50 to 120 by 10.
                format = BigNumberFormat;
            }

            Double itemIncrement;

            double incValue = 0; //start at 0


            // The last item is the largest step value not above maxVolume. A negative maxVolume
            // gives an empty list.
            while (incValue <= maxVolume)
            {
                // AddZero false drops only the leading 0.
                if (AddZero || incValue != 0)
                {
                    volumeNumbers.Add(String.Format(format, incValue));
                }
                if (maxVolume <= 100)
                {
                    if (incValue >= 3)
                    {
                        itemIncrement = .5; // increment by 0.5ul
                    }
                    else
                    {
                        itemIncrement = 0.1;//increment by 0.1ul below 3ul
                    }
                }
                else
                {
                    if (incValue >= 50)
                    {
                        itemIncrement = 10;
                    }
                    else
                        if (incValue >= 20)
                        {
                            itemIncrement = 5;
                        }
                        else
                        {
                            itemIncrement = 1;
                        }
                }
                incValue = incValue + itemIncrement;
                // Re-parsing the formatted value snaps the total to the shown precision, so
                // repeated 0.1 steps do not drift; 0.1 + 0.2 alone is 0.30000000000000004. Format
                // and parse both use the current culture, so the round trip holds.
                incValue = double.Parse(String.Format(format, incValue));//to remove the rounding error
            }
            return volumeNumbers;
        }

        /// <summary>
        /// format string for volume
        /// </summary>
        /// <param name="maxVolume"></param>
        /// <returns></returns>
        public static string VolumeNumberFormat(double maxVolume)
        {
            if (maxVolume <= 100)
            {
                return SmallNumberFormat;
            }
            else
            {
                return BigNumberFormat;
            }
        }
        /// <summary>
        /// generate a series of sample pull up speed numbers
        /// </summary>
        /// <param name="start">minimum sample pull up speed</param>
        /// <param name="stop">maximum sample pull up speed</param>
        /// <returns>series of sample pull up speeds</returns>
        public static List<string> SamplePullupSpeedNumbers(Double start, Double stop)
        {
            List<string> pullupSpeeds = new List<string>();
            string format;
            Double itemIncrement;


            Double incValue = start;
            while (incValue <= stop)
            {
                // The format is chosen per value. Start 0.5 and stop 3 give "0.5" … "0.9", then
                // "1", "2", "3".
                format = SamplePullupSpeedFormat(incValue);
                if (incValue < 1)
                {
                    //add from 0.1 milliseconds to 0.9 in 0.1 increments
                    pullupSpeeds.Add(String.Format(format, incValue));
                    itemIncrement = 0.1; //increment by 0.1
                }
                else // greater than 1 ms per uL
                {
                    pullupSpeeds.Add(String.Format(format, incValue));
                    if (incValue >= 50)
                    {
                        itemIncrement = 10;
                    }
                    else
                        if (incValue >= 20)
                        {
                            itemIncrement = 5;
                        }
                        else
                        {
                            itemIncrement = 1;
                        }
                }
                incValue = incValue + itemIncrement;
                incValue = double.Parse(String.Format(format, incValue));//to remove the rounding error
            }
            return pullupSpeeds;
        }
        /// <summary>
        /// format string for sample pull up speed numbers
        /// </summary>
        /// <param name="value">number to format</param>
        /// <returns>formatted number</returns>
        public static string SamplePullupSpeedFormat(Double value)
        {
            string format;
            if (value < 1)
            {
                format = SmallNumberFormat;//format with tenth's decimal place
            }
            else
            {
                format = BigNumberFormat;//format with 1's place value
            }
            return format;
        }
        /// <summary>
        /// return the list of numbers between from and to with step as a step
        /// </summary>
        /// <param name="from">start</param>
        /// <param name="to">end</param>
        /// <param name="step">increment</param>
        /// <returns>A List of numbers starting from "from" to "to" increment by step.</returns>
        public static List<string> IntNumbers(int from, int to, int step)
        {
            List<string> list = new List<string>();

            // step must be positive. A zero or negative step never ends when from is not above to.
            for (int num = from; num <= to; num += step)
            {
                list.Add(num.ToString());
            }

            return list;
        }

        /// <summary>
        /// return the list of numbers from all the specified start, ending, increment and number formatting.
        /// </summary>
        /// <param name="from">the starting number</param>
        /// <param name="to">the ending number</param>
        /// <param name="step">the increment of the number</param>
        /// <param name="format">the format used to format the string</param>
        /// <returns></returns>
        public static List<string> DoubleNumbers(double from, double to, double step, string format)
        {
            List<string> list = new List<string>();

            // Each value is snapped to the format after the step. A step too small to survive the
            // rounding never advances: step 0.04 with "{0:0.0}" rounds back to 0 forever.
            for (double num = from; num <= to; num += step, num = double.Parse(string.Format(format, num)))
            {
                list.Add(string.Format(format, num));
            }

            return list;
        }
    }
}
