/*
 * Pins down what DataHeader matches: a 2A marker, a 24-character body and a closing 2A, found even
 * after false starts.
 */
using Xunit;

namespace ICardServerCode.DataCard {
    public class DataHeaderTests {
        [Fact]
        public void MatchesFindsEachHeaderAfterAFalseStart() {
            // Each header is 2A, 24 characters, 2A, so 28 long. The 2A pairs at 0 and 2 start no
            // match, the first header runs from 4 to 31, and xx at 32 is skipped before the second
            // header at 34.
            var found = new DataHeader().Matches("2A2A2AABCDEFGHIJKLMNOPQRSTUVWX2Axx2A0123456789abcdefghijklmn2A");
            Assert.Equal(2, found.Count);
            Assert.Equal(4, found[0].Index);
            Assert.Equal("2AABCDEFGHIJKLMNOPQRSTUVWX2A", found[0].Value);
            Assert.Equal(34, found[1].Index);
            Assert.Equal("2A0123456789abcdefghijklmn2A", found[1].Value);
        }

        /// <summary>
        /// Each case breaks one part: a hyphen in the body, a cut-off closing marker, or no input
        /// at all.
        /// </summary>
        [Theory]
        [InlineData("2AABCDEFGHIJKLMNOPQRSTUVW-2A")]
        [InlineData("2AABCDEFGHIJKLMNOPQRSTUVWX2")]
        [InlineData("")]
        public void RejectedDataHasNoHeader(string data) {
            Assert.DoesNotMatch(new DataHeader(), data);
        }
    }
}
