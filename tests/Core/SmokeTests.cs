using NorveLor.CommunicationHandlers.MessageHandlers;
using Xunit;

namespace Tests.Core
{
    public class SmokeTests
    {
        [Fact]
        public void DataFrameKeepsItsBytes()
        {
            var frame = new DataFrame(new byte[] { 1, 2, 3 });
            Assert.Equal(3, frame.Data.Length);
        }
    }
}
