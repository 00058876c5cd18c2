/*
 * Checks that a PAT-10 settings write stops when the tester rejects a page. The FakeLink answers
 * the page read with a 164-byte page and the page write with 0x15. The test expects the
 * ConnectionLost error and exactly two frames sent, the read and the rejected write.
 */
using System;
using System.Collections.Generic;
using NorveLor.CommunicationHandlers;
using NorveLor.Meters;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using Tests.Support;
using Xunit;

namespace Tests.PAT
{
    /// <summary>
    /// PAT-10: settings are written page by page (read, merge, write); only 0x06 accepts a page.
    /// </summary>
    public class Pat10Tests
    {
        [Fact]
        public void APageTheTesterRejectsEndsTheWriteWithAnError()
        {
            FakeLink link = new FakeLink(r =>
            {
                switch ((char)r[0])
                {
                    case 'T':
                        byte[] page = new byte[164];
                        page[2] = 0x01;   // manual mode
                        return Crc.Add(page);
                    // The write is answered with 0x15 instead of 0x06, the only byte that accepts
                    // a page.
                    case 't': return Crc.Add(new byte[] { 0x15 });
                }
                return null;
            });
            PAT10 meter = new PAT10();
            meter.SearchObject = new FakeSearchObject(link);
            SettingsStructure settings = new SettingsStructure(new SettingsConfig(Meter.MeterModel.PAT10));
            // One empty MANUAL entry is enough to start the read, merge and write of the page.
            settings.Structure.Add(new Dictionary<string, ResultSet> { { "MANUAL", new ResultSet() } });

            InvalidOperationException error = Assert.Throws<InvalidOperationException>(() => MeterRun.Until(meter,
                h => meter.SendingStructureFinished += h, h => meter.SendingStructureFinished -= h, () => meter.SendStructure(settings)));
            Assert.Equal("OperationError: ConnectionLost", error.Message);
            Assert.Equal(2, link.Sent.Count);
        }
    }
}
