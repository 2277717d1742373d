/*
 * Checks that a stub cache fed two stub files answers field lookups from both files together,
 * matching category and field names exactly.
 */
using System.IO;
using Me.Micr.Company;
using Micr.BatchProcessing.Classes;
using Xunit;
using ZalvarioPE;

namespace Program.Tests
{
    public class MicrTests
    {
        [Fact]
        public void StubCacheKeepsTheCategoryFieldNamesOfEachStub()
        {
            var checkStub = Path.GetTempFileName();
            // Each line is read as Category:Field. The test expects a line with no colon ("Logo")
            // or with a second colon ("Payment:Date:Short") to produce no lookup hit.
            File.WriteAllLines(checkStub, new[] { "Vendor:Vendor ID", "Payment:Check Number", "Logo", "Payment:Date:Short" });
            var overflowStub = Path.GetTempFileName();
            File.WriteAllLines(overflowStub, new[] { "Vendor:Payment Address" });

            var cache = new StubCache(new ElravioMain(), QueueType.PmBatch);
            cache.AddStubFields(checkStub);
            cache.AddStubFields(overflowStub);

            Assert.True(cache.HasField("Vendor", "Vendor ID"));
            Assert.True(cache.HasField("Vendor", "Payment Address"));
            Assert.True(cache.HasField("Payment", "Check Number"));
            // The lookup is case-sensitive: the field was added as "Vendor ID".
            Assert.False(cache.HasField("Vendor", "vendor id"));
            Assert.False(cache.HasField("Payment", "Date"));
            Assert.False(cache.HasField("Logo", null));
            // A category that appears in neither file gives false even for a field name that
            // exists under another category.
            Assert.False(cache.HasField("Voucher", "Vendor ID"));
        }
    }
}
