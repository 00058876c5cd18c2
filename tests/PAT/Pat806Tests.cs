/*
 * Checks where a PAT-806 settings read puts each block, and that its settings write repeats byte
 * for byte. Settings answers each read command with a fixed reply that is all zeros except the
 * class II block of sequence 2, so any misplaced offset shows up in the asserted keys. The second
 * test acknowledges every write command, sends the read structure twice and compares the frames of
 * both sends.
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
    /// PAT-806 settings: every block the tester sends lands under the settings key its position
    /// gives (16 keys before the sequences, 39 a sequence, 13 a class).
    /// </summary>
    public class Pat806Tests
    {
        private static byte[] Sequence(int n)
        {
            // 206 bytes before the CRC: command, sequence number, then the class blocks, with
            // class II starting at 75.
            byte[] reply = new byte[206];
            reply[0] = (byte)'q';
            reply[1] = (byte)n;
            if (n == 2)
            {
                // Class II (block at 75), three-way insulation slot (at 12): limits 1.5, 2.5 and
                // 3.5 MΩ, 30 s, 250 V.
                new byte[] { 15, 0, 25, 0, 35, 0, 30, 0, 2 }.CopyTo(reply, 75 + 12);
            }
            return Crc.Add(reply);
        }

        private static byte[] Settings(byte[] r)
        {
            switch (r[0])
            {
                case 0x54: return Crc.Add(new byte[] { 44, 6, 15, 10, 30, 0 });
                case 0x47: return Crc.Add(new byte[] { 0x00 });
                case 0x52: return Crc.Add(new byte[256]);
                case 0x48: return Crc.Add(new byte[96]);
                case 0x51: return Sequence(r[1]);
            }
            return null;
        }

        [Fact]
        public void SettingsLandUnderTheKeysOfTheirPositions()
        {
            PAT806 meter = new PAT806();
            meter.SearchObject = new FakeSearchObject(new FakeLink(Settings));
            StructureReadEventArgs read = MeterRun.Until<StructureReadEventArgs>(meter, h => meter.StructureReadingFinished += h,
                h => meter.StructureReadingFinished -= h, () => meter.ReadStructure(new SettingsConfig(Meter.MeterModel.PAT806)));
            Dictionary<string, ResultSet> settings = ((SettingsStructure)read.Structure).Structure[0];
            // 16 keys before the sequences plus 39 for each of the 20 give 796.
            Assert.Equal(16 + 20 * 39, settings.Count);
            List<Result> riso3x = settings["Auto_2_ClassII_RISO3x"].Results;
            // Results[0] is skipped; the five values come from 15, 25, 35, 30 and 2 written at
            // offset 87.
            Assert.Equal(new[] { "1.5", "2.5", "3.5", "30", "250" }, riso3x.GetRange(1, 5).ConvertAll(x => x.Value));
            // Class I's block is all zeros in the reply, so its value must not pick up class II's
            // limits.
            Assert.Equal("1", settings["Auto_2_ClassI_RISO3x"].Results[1].Value);
        }

        [Fact]
        public void SettingsSentTwiceGoOutTheSameBothTimes()
        {
            // time, config, printer page, manual and sequence frames are acknowledged
            FakeLink link = new FakeLink(r => Array.IndexOf(new byte[] { 0x74, 0x67, 0x63, 0x68, 0x71 }, r[0]) >= 0 ? Crc.Add(new byte[] { 0x06 }) : Settings(r));
            PAT806 meter = new PAT806();
            meter.SearchObject = new FakeSearchObject(link);
            StructureReadEventArgs read = MeterRun.Until<StructureReadEventArgs>(meter, h => meter.StructureReadingFinished += h,
                h => meter.StructureReadingFinished -= h, () => meter.ReadStructure(new SettingsConfig(Meter.MeterModel.PAT806)));

            List<List<byte[]>> sent = new List<List<byte[]>>();
            for (int i = 0; i < 2; i++)
            {
                int before = link.Sent.Count;
                MeterRun.Until(meter, h => meter.SendingStructureFinished += h, h => meter.SendingStructureFinished -= h, () => meter.SendStructure(read.Structure));
                // Each send's frames are the ones appended to link.Sent during it.
                sent.Add(link.Sent.GetRange(before, link.Sent.Count - before));
            }
            Assert.Equal(9 + 20, sent[0].Count);
            // Equal frames show the first send leaves nothing behind that changes the second.
            Assert.Equal(sent[0], sent[1]);
        }
    }
}
