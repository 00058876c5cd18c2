using NorveLor.MeterDetection;
using NorveLor.Meters;
using NorveLor.Structures.Base;
using Xunit;

namespace Tests.Core
{
    public class CatalogueTests
    {
        [Fact]
        public void CatalogueListsItsModelsAndSharedSettings()
        {
            // Every listed model must have its class (the search creates it by name), and the
            // family section markers must not break the listing.
            foreach (Meter.MeterModel model in new MeterDetector().MeterToSearch())
            {
                Assert.NotNull(typeof(Meter).Assembly.GetType("NorveLor.Meters." + model));
            }
            MetersXmlHandler catalogue = new MetersXmlHandler();
            Assert.Equal(9600, catalogue.RetrieveOR1Settings().BaudRate);
            Assert.Equal(4003, catalogue.RetrieverRemoteSocketSettings().TcpPort);
            // A model without a Socket section gets the default ports.
            Assert.Equal(4000, catalogue.RetrieverSocketSettings(Meter.MeterModel.UNKNOWN).UdpPort);
        }

        [Fact]
        public void EveryResultIdentifierHasAHeader()
        {
            MetersXmlHandler headers = new MetersXmlHandler("header");
            foreach (MemoryStructure.ResultIdentificator id in System.Enum.GetValues(typeof(MemoryStructure.ResultIdentificator)))
            {
                Assert.NotEqual("", headers.GetHeaderName(id.ToString()));
            }
            Assert.Equal(MemoryStructure.ResultIdentificator.PAT10_RCD_TIME_1, (MemoryStructure.ResultIdentificator)918);
        }
    }
}
