/*
 * Exercises the native printer calls through DllLoad against a printer named PRN1: open, timeout,
 * write-and-wait, status and close. The tests expect the written bytes to come back as the
 * response. They also check how the two boolean flags of MpWriteAndWaitResponse change what lands
 * in the buffer and when it arrives.
 */
using System;
using System.Text;
using Xunit;

namespace CommunicationUtility.Tests
{
    public unsafe class DllLoadTests
    {
        [Fact]
        public void PrinterCallsReachTheNativeLibrary()
        {
            // status starts at 1, so the later check for 0 proves MpGetStatus wrote it.
            uint session = 0, needed = 0, status = 1;
            Assert.Equal(0, DllLoad.MpOpenW("PRN1", ref session));
            Assert.Equal(0, DllLoad.MpSetResponseTimeout(session, 3000));

            byte[] command = Encoding.ASCII.GetBytes("Hello");
            byte[] response = new byte[16];
            fixed (byte* cmd = command, data = response)
                Assert.Equal(0, DllLoad.MpWriteAndWaitResponse(session, (IntPtr)cmd, (uint)command.Length, (IntPtr)data, (uint)response.Length, ref needed, true, false));
            Assert.Equal("Hello", Encoding.ASCII.GetString(response, 0, (int)needed));

            Assert.Equal(0, DllLoad.MpGetStatus(session, ref status));
            Assert.Equal(0u, status);
            Assert.Equal(0, DllLoad.MpClose(session));
            // Once closed, the session value is no longer usable, so MpGetStatus must return
            // nonzero.
            Assert.NotEqual(0, DllLoad.MpGetStatus(session, ref status));
        }

        [Fact]
        public void ReadFlagLeavesTheEchoForMpReadAndAsbDataComesFirst()
        {
            // needed starts at 99, so the 0u check proves the call reset it.
            uint session = 0, needed = 99;
            Assert.Equal(0, DllLoad.MpOpenW("PRN1", ref session));
            byte[] command = { 0x1B, 0x40, 0x41 };
            byte[] response = new byte[16];
            fixed (byte* cmd = command, data = response)
            {
                // With the first flag false nothing is copied back, and the echo stays pending
                // until MpRead returns the three command bytes.
                Assert.Equal(0, DllLoad.MpWriteAndWaitResponse(session, (IntPtr)cmd, 3, (IntPtr)data, 16, ref needed, false, true));
                Assert.Equal(0u, needed);
                Assert.Equal(0, DllLoad.MpRead(session, (IntPtr)data, 16, ref needed));
                Assert.Equal(command, response[..(int)needed]);

                // The 0xFF marker shows the buffer is overwritten: with both flags true, four zero
                // ASB bytes precede the echo, giving needed 7.
                response[0] = 0xFF;
                Assert.Equal(0, DllLoad.MpWriteAndWaitResponse(session, (IntPtr)cmd, 3, (IntPtr)data, 16, ref needed, true, true));
                Assert.Equal(new byte[] { 0, 0, 0, 0, 0x1B, 0x40, 0x41 }, response[..(int)needed]);
            }
            DllLoad.MpClose(session);
        }
    }
}
