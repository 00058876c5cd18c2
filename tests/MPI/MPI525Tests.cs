using System;
using System.Linq;
using System.Text;
using NorveLor.CommunicationHandlers;
using NorveLor.Meters;
using NorveLor.Structures;
using Tests.MIC;
using Tests.Support;
using Xunit;
using static NorveLor.Structures.Base.MemoryStructure;

namespace Tests.MPI
{
    /// <summary>
    /// The MPI-525 over the serial link double: 'V' version, 0x11 serial file, 'Kl' last cell of a
    /// bank, 'KH' file read (header reply 0x53, status, size, chunk count; 'T' fetches the chunks).
    /// </summary>
    public class MPI525Tests
    {
        [Fact]
        public void ErrorStatusToTheResultsFileReadIsReportedAsTransferError()
        {
            FakeLink link = new FakeLink(request =>
            {
                if (request[1] == 'V')
                    return Crc.Add(Encoding.ASCII.GetBytes("MPI525 1.00 0000"));
                if (request[0] == 0x11)
                    return Crc.Add(Encoding.ASCII.GetBytes("    123456").Concat(new byte[126]).ToArray());
                if (request[1] == 'K' && request[2] == 'l')
                    return Crc.Add((byte)(request[3] == 1 ? 1 : 0));
                switch ((char)request[3])
                {
                    case 'I': return new byte[] { 0x53, 0x00, 132, 0, 0, 0, 1, 0, 0, 0 }; // metadata: one chunk
                    case 'T': return new byte[139 + 3];
                    case 's': return new byte[] { 0x53, 0x03, 0, 0, 0, 0, 0, 0, 0, 0 }; // results file: not found
                }
                return null;
            });
            MPI525 meter = new MPI525();

            Assert.True(MeterRun.Search(meter, link));
            Assert.Equal("123456", meter.BasicInformation.SerialNumber);
            BanksAndCellsConfig cells = (BanksAndCellsConfig)MicReadTests.Config(meter, MemoryType.BANKSANDCELLS);

            InvalidOperationException error = Assert.Throws<InvalidOperationException>(() => MicReadTests.Read(meter, cells));
            Assert.Equal("OperationError: TransferError", error.Message);
        }
    }
}
