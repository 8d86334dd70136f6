/*
 * Checks the generators that build lists of number strings: volumes, pull-up speeds and plain
 * integer or decimal ranges, where volumes and speeds use step sizes that grow with the value.
 */
namespace TriPlusII.Common.Tests
{
    using System.Linq;

    using Brimerel.TriPlusII.Utilities;
    using Xunit;

    public class NumberGeneratorUtilityTests
    {
        [Fact]
        public void SmallVolumesStepByATenthThenByAHalf()
        {
            var volumes = NumberGeneratorUtility.VolumeNumbers(5);
            // For a maximum of 5, 0.0 to 3.0 by 0.1 gives 31 entries, and 3.5, 4.0, 4.5 and 5.0
            // bring the total to 35.
            Assert.Equal(35, volumes.Count);
            Assert.Equal(new[] { "0.0", "0.1", "0.2" }, volumes.Take(3));
            Assert.Equal(new[] { "2.9", "3.0", "3.5", "4.0", "4.5", "5.0" }, volumes.Skip(29));
            // Passing false drops the zero entry, so the list starts at 0.1.
            Assert.Equal("0.1", NumberGeneratorUtility.VolumeNumbers(5, false)[0]);
            // A negative maximum gives an empty list, not an error.
            Assert.Empty(NumberGeneratorUtility.VolumeNumbers(-1));
        }

        [Fact]
        public void LargeVolumesAreWholeNumbersStepping1Then5Then10()
        {
            var volumes = NumberGeneratorUtility.VolumeNumbers(120, false);
            // 1 to 19 by 1, 20 to 50 by 5, then 60 to 120 by 10.
            Assert.Equal(Enumerable.Range(1, 19).Select(i => i.ToString())
                .Concat(new[] { "20", "25", "30", "35", "40", "45", "50", "60", "70", "80", "90", "100", "110", "120" }), volumes);
            // Above 100 the whole-number format is used; 100 itself still gets the small-number
            // format.
            Assert.Equal(NumberGeneratorUtility.BigNumberFormat, NumberGeneratorUtility.VolumeNumberFormat(120));
            Assert.Equal(NumberGeneratorUtility.SmallNumberFormat, NumberGeneratorUtility.VolumeNumberFormat(100));
        }

        [Fact]
        public void PullupSpeedsStepByATenthBelow1ThenByWholeNumbers()
        {
            // Below 1 the step is 0.1 with one decimal; from 1 upward the values are whole
            // numbers, so 1.0 prints as 1.
            Assert.Equal(new[] { "0.5", "0.6", "0.7", "0.8", "0.9", "1", "2", "3" }, NumberGeneratorUtility.SamplePullupSpeedNumbers(0.5, 3));
            // From 20 upward the step becomes 5.
            Assert.Equal(new[] { "18", "19", "20", "25", "30" }, NumberGeneratorUtility.SamplePullupSpeedNumbers(18, 30));
        }

        [Fact]
        public void IntAndDoubleNumbersStepFromStartToEnd()
        {
            Assert.Equal(new[] { "1", "4", "7", "10" }, NumberGeneratorUtility.IntNumbers(1, 10, 3));
            // A start above the end gives an empty list.
            Assert.Empty(NumberGeneratorUtility.IntNumbers(5, 1, 1));
            Assert.Equal(new[] { "0.00", "0.25", "0.50", "0.75", "1.00" }, NumberGeneratorUtility.DoubleNumbers(0, 1, 0.25, "{0:0.00}"));
            // The end is included only when a step lands on it: 0.9 plus 0.3 passes 1, so 1.0 is
            // absent.
            Assert.Equal(new[] { "0.0", "0.3", "0.6", "0.9" }, NumberGeneratorUtility.DoubleNumbers(0, 1, 0.3, "{0:0.0}"));
        }
    }
}
