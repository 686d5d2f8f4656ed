/*
 * Checks DeviceCmd framing in both directions. A request built from a command gets its header,
 * number and CRC. A received frame is checked for its CRC and for the sender's serial before its
 * parameters are read.
 */
using System.Text;
using CmdDevice;
using DeviceExceptions;
using Xunit;

namespace RadiationDoseTracker.Tests
{
    public class CmdDeviceTests
    {
        [Fact]
        public void BuildsAFrameWithItsCrc()
        {
            // CRC-16/X.25 of "PM1605 $0 id? CRC=" is 58011.
            var cmd = new DeviceCmd("new-device", "id?");
            Assert.Equal("PM1605 $0 id? CRC=58011\r\n", Encoding.ASCII.GetString(cmd.BinaryData));
        }

        [Fact]
        public void ParsesAReplyAndNumbersTheNextRequest()
        {
            // This frame carries number 5, and the next request built for the same serial is
            // numbered 6, so parsing a reply sets the count that the next request continues from.
            var reply = new DeviceCmd("00123", Encoding.ASCII.GetBytes("PM1605#00123 $5 id=GM CRC=13431\r\n"));
            reply.MakeParameters();
            Assert.Equal("GM", reply.GetParams("id"));
            Assert.Equal(5, reply.Number);
            Assert.Equal(6, new DeviceCmd("00123", "id?").Number);
        }

        [Fact]
        public void RejectsAReplyWithABadCrc()
        {
            // Only the last CRC digit differs from the frame that is accepted above.
            Assert.Throws<DeviceCrcException>(
                () => new DeviceCmd("00123", Encoding.ASCII.GetBytes("PM1605#00123 $5 id=GM CRC=13432\r\n")));
        }

        [Fact]
        public void RejectsAReplyFromAnotherDevice()
        {
            // The frame itself is valid, but it names serial 00123 where 00999 is expected.
            Assert.Throws<DeviceNumberException>(
                () => new DeviceCmd("00999", Encoding.ASCII.GetBytes("PM1605#00123 $5 id=GM CRC=13431\r\n")));
        }
    }
}
