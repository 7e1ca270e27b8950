// Sends a text to a printer through DllLoad and prints the response: dotnet run --project example -- <printer name> <text>
using System;
using System.Text;
using CommunicationUtility;
using CommunicationUtility.Properties;

// Exits with code 2 when the argument count is wrong, so text containing spaces has to be quoted
// to stay one argument.
if (args.Length != 2)
{
    Console.WriteLine("usage: dotnet run --project example -- <printer name> <text>");
    return 2;
}
// MpOpenW fills session, needed receives the number of response bytes and status is filled by
// MpGetStatus.
uint session = 0, needed = 0, status = 0;
// Only the first native call is guarded, because a DllNotFoundException would surface when the
// library is first loaded.
try
{
    int opened = DllLoad.MpOpenW(args[0], ref session);
    if (opened != 0)
    {
        Console.WriteLine($"{Resources.ERR_MSG_OPENPRINTER}: {opened}");
        return 1;
    }
}
catch (DllNotFoundException e)
{
    Console.WriteLine($"{Resources.ERR_MSG_OPENPRINTER}: {e.Message}");
    return 1;
}
DllLoad.MpSetResponseTimeout(session, 3000);
byte[] command = Encoding.ASCII.GetBytes(args[1]);
byte[] response = new byte[4096];
int written;
unsafe
{
    // fixed pins both arrays so the native call gets addresses the garbage collector can't move
    // while it runs.
    fixed (byte* cmd = command, data = response)
        written = DllLoad.MpWriteAndWaitResponse(session, (IntPtr)cmd, (uint)command.Length, (IntPtr)data, (uint)response.Length, ref needed, true, false);
}
// Zero means success, and only the first needed bytes of the response are decoded.
if (written == 0)
    Console.WriteLine(string.Format(Resources.ERR_MSG_WRITESUCCESS, command.Length) + Environment.NewLine + Encoding.ASCII.GetString(response, 0, (int)needed));
else
    Console.WriteLine(Resources.ERR_MSG_WRITEFAILED);
// The status is read and the session closed whether or not the write succeeded.
DllLoad.MpGetStatus(session, ref status);
Console.WriteLine($"Status: {status}");
DllLoad.MpClose(session);
return written == 0 ? 0 : 1;
