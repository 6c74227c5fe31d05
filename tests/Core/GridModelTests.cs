using SydeMex.CyriTia.WPF;
using SydeMex.CyriTia.WPF.Common;
using Xunit;

namespace Tests.Core
{
    // Grid-side model code that loads on Mono: methods naming TCustomOLAPGrid (a WPF control) do not JIT there.
    public class GridModelTests
    {
        [Fact]
        public void MeasureFilterBoundsAreInclusiveAndTextIsCaseInsensitive()
        {
            var between = new TMeasureFilter(null, TOLAPFilterCondition.fcBetween, "2", "5");
            Assert.True(Info.MeetsMeasureFilter(5, typeof(int), between));
            Assert.False(Info.MeetsMeasureFilter(5.5, typeof(double), between));
            Assert.False(Info.MeetsMeasureFilter(null, typeof(int), between));
            var starts = new TMeasureFilter(null, TOLAPFilterCondition.fcStartsWith, "ap", null);
            Assert.True(Info.MeetsMeasureFilter("Apples", typeof(string), starts));
        }
    }
}
