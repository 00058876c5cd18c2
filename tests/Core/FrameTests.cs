/*
 * Checks the frame CRC and the handling of a reply. Crc.Add appends two check bytes and Crc.Check
 * verifies them. ReceivedFrameHandler takes a reply against the request's DataFrame and reports
 * whether it is still in progress, complete or a not-acknowledge, and whether it is correct. The
 * DataFrame's length argument is the reply's full length with the CRC included.
 */
using NorveLor.CommunicationHandlers;
using NorveLor.CommunicationHandlers.MessageHandlers;
using Xunit;

namespace Tests.Core
{
    public class FrameTests
    {
        [Fact]
        public void CrcAcceptsItsFrameAndRejectsADamagedOne()
        {
            // Three bytes go in and five come out: the CRC is two bytes appended at the end.
            byte[] frame = Crc.Add(new byte[] { 0x56, 0x01, 0x02 });
            Assert.Equal(5, frame.Length);
            Assert.True(Crc.Check(frame));
            // CRC-16/CCITT-FALSE of "123456789" is 0x29B1, appended low byte first.
            byte[] check = Crc.Add(System.Text.Encoding.ASCII.GetBytes("123456789"));
            Assert.Equal(new byte[] { 0xB1, 0x29 }, new[] { check[9], check[10] });
            // Flipping a single bit in the data is enough to make the check fail.
            frame[1] ^= 0x10;
            Assert.False(Crc.Check(frame));
        }

        /// <summary>
        /// Feeds the reply one byte at a time, as a link would, and stops at the first byte after
        /// which the handler leaves InProgress, so no byte after a complete or NACK reply is added.
        /// </summary>
        private static ReceivedFrameHandler Receive(DataFrame request, byte[] reply)
        {
            ReceivedFrameHandler received = new ReceivedFrameHandler(request);
            foreach (byte b in reply)
            {
                received.Add(b);
                if (received.Status != ReceivedFrameHandler.MessageStatus.InProgress)
                {
                    break;
                }
            }
            return received;
        }

        [Fact]
        public void ReplyChecks()
        {
            // 6 is the 4 data bytes plus the 2 CRC bytes of the good reply below.
            DataFrame request = new DataFrame(Crc.Add(new byte[] { 0x56 }), 6);
            ReceivedFrameHandler good = Receive(request, Crc.Add(new byte[] { 1, 2, 3, 4 }));
            Assert.Equal(ReceivedFrameHandler.MessageStatus.Complete, good.Status);
            Assert.True(good.IsFrameCorrect);

            // 0x21 with its CRC is recognised as a not-acknowledge even though it is shorter than
            // 6 bytes, and the frame counts as not correct.
            ReceivedFrameHandler nack = Receive(request, Crc.Add(new byte[] { 0x21 }));
            Assert.Equal(ReceivedFrameHandler.MessageStatus.NotAcknowledgeDetected, nack.Status);
            Assert.False(nack.IsFrameCorrect);

            byte[] damaged = Crc.Add(new byte[] { 1, 2, 3, 4 });
            // Byte 5 is the CRC's high byte: the length still completes the frame, but the check
            // fails.
            damaged[5] ^= 0xFF;
            ReceivedFrameHandler badCrc = Receive(request, damaged);
            Assert.Equal(ReceivedFrameHandler.MessageStatus.Complete, badCrc.Status);
            Assert.False(badCrc.IsFrameCorrect);

            // Only 4 of the 6 bytes arrive, so the handler keeps waiting and never reports the
            // frame complete.
            ReceivedFrameHandler shortReply = Receive(request, Crc.Add(new byte[] { 1, 2 }));
            Assert.Equal(ReceivedFrameHandler.MessageStatus.InProgress, shortReply.Status);
        }

        [Fact]
        public void CrcCheckCanBeSwitchedOffAndFixedLengthRepliesPassAsTheyCome()
        {
            // With the CRC check off, three bytes of the expected length count as correct exactly
            // as they arrive.
            DataFrame noCrc = new DataFrame(new byte[] { (byte)'s' }, 3);
            noCrc.IsCrcCheckEnabled = false;
            Assert.True(Receive(noCrc, new byte[] { 1, 2, 3 }).IsFrameCorrect);

            // This constructor is given the reply length directly, and AddBytes delivers the whole
            // reply at once.
            ReceivedFrameHandler received = new ReceivedFrameHandler(4, true);
            received.AddBytes(new byte[] { 9, 9, 9, 9 });
            Assert.True(received.IsFrameCorrect);
        }
    }
}
