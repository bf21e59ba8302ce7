/*
 * Checks that LookupDataGuid.Merge, given a batch holding two versions of one item, keeps only the
 * later version in that item's place and leaves the other items untouched.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace SYTAREX.Application.BL.Tests
{
    public class LookupDataTests
    {
        [Fact]
        public void MergeReplacesAnItemChangedTwiceInOneBatchByItsLastVersion()
        {
            var list = new List<LookupData> { new LookupData(null, 1, "Old", ""), new LookupData(null, 2, "Other", "") };

            LookupDataGuid.Merge(list, new List<LookupData> { new LookupData(null, 1, "First", ""), new LookupData(null, 1, "Second", "") });

            Assert.Equal(new[] { "Second", "Other" }, list.Select(l => l.Name));
        }
    }
}
