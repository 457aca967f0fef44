using Elnenor.QuickCut.Core;
using Elnenor.QuickCut.Utils;
using Xunit;

namespace Elnenor.QuickCut.Tests
{
    public class TimeCodeTests
    {
        [Fact]
        public void SecondsToTimeCodeAndBackAtAWholeRate()
        {
            var tc = TimeCode.FromSeconds(3723.48, 25);
            Assert.Equal(new TimeCode(1, 2, 3, 12), tc);
            Assert.Equal(3723.48, tc.TotalSeconds(25), 6);
            Assert.InRange(tc.ToDSTime(25), 37234799999L, 37234800000L);
            Assert.Equal(tc, TimeCode.FromDSTime(37234800000L, 25));
        }

        [Fact]
        public void DropFrameSkipsTwoFrameNumbersEachMinuteButTheTenth()
        {
            // 1800 frames at 29.97 is one minute in: with drop frame 00:01:00;02, without 00:01:00;00
            var seconds = 1800 / 29.97;
            Assert.Equal(new TimeCode(0, 1, 0, 2), TimeCode.FromSeconds(seconds, 29.97, true));
            Assert.Equal(new TimeCode(0, 1, 0, 0), TimeCode.FromSeconds(seconds, 29.97, false));
            Assert.Equal(seconds, new TimeCode(0, 1, 0, 2).TotalSeconds(29.97, true), 6);

            // the tenth minute keeps its frame numbers
            Assert.Equal(new TimeCode(0, 10, 0, 0), TimeCode.FromSeconds(17982 / 29.97, 29.97, true));

            // a frame back from 00:01:00;02 skips the dropped numbers to 00:00:59;29
            int h = 0, m = 1, s = 0, f = 2;
            new CasTimeCalculator { FrameRate = 29.97, IsDropFrame = true }.AddFrames(ref h, ref m, ref s, ref f, -1);
            Assert.Equal(new TimeCode(0, 0, 59, 29), new TimeCode(h, m, s, f));
        }

        [Fact]
        public void TimeStringsAndTheNtscRule()
        {
            var calc = new CasTimeCalculator { FrameRate = 29.97, IsDropFrame = true };
            Assert.Equal("00:01:00;02", calc.ConvertToTimeString(1800 / 29.97));
            Assert.True(CasTimeCalculator.IsNTSCFrameRate(29.97));
            Assert.False(CasTimeCalculator.IsNTSCFrameRate(25));
            Assert.False(calc.IsValidTC(0, 1, 0, 1));
            Assert.True(calc.IsValidTC(0, 10, 0, 1));
        }
    }
}
