// Stand-in for the TD157/TD186/TD037 devices, which cannot be had here; it plays one device on the far end of a socat pseudo-terminal pair.
// Usage: DeviceStandIn <TD157|TD186|TD037> <system id 0..65535> <path of the device's end of the pty>
using System.Runtime.InteropServices;

if (args.Length != 3 || args[0] is not ("TD157" or "TD186" or "TD037") || !ushort.TryParse(args[1], out var systemId))
{
    Console.Error.WriteLine("usage: DeviceStandIn <TD157|TD186|TD037> <system id 0..65535> <pty path>");
    return 2;
}

bool td037 = args[0] == "TD037";
byte idHi = (byte)(systemId >> 8), idLo = (byte)systemId;

// The TD037's 80 settings bytes: all 0 except [1], the response time in seconds.
var settings = new byte[80];
settings[1] = 30;

// Separate unbuffered streams for reading and writing, so the reply and heartbeat threads never share a buffer.
var input = new FileStream(args[2], FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 0);
var output = new FileStream(args[2], FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 0);
var writeLock = new object();

// Ctrl+C and SIGTERM end the process.
using var onInt = PosixSignalRegistration.Create(PosixSignal.SIGINT, _ => Environment.Exit(0));
using var onTerm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, _ => Environment.Exit(0));

Log($"{args[0]} system ID {systemId} on {args[2]}");

// Heartbeat every second.
new Thread(() =>
{
    while (true)
    {
        Send(Status(0x55));
        Thread.Sleep(1000);
    }
}) { IsBackground = true }.Start();

// Reply loop: split each chunk read into frames at every FE 9A.
var buffer = new byte[4096];
while (true)
{
    int count;
    try { count = input.Read(buffer, 0, buffer.Length); }
    catch (IOException) { break; }
    if (count <= 0)
        break;

    var starts = new List<int>();
    for (int i = 0; i + 1 < count; i++)
        if (buffer[i] == 0xFE && buffer[i + 1] == 0x9A)
            starts.Add(i);
    for (int k = 0; k < starts.Count; k++)
        Handle(buffer[starts[k]..(k + 1 < starts.Count ? starts[k + 1] : count)]);
}
Log("port closed");
return 0;

// Answers one frame received from the program.
void Handle(byte[] frame)
{
    Log("recv " + Hex(frame));
    int n = frame.Length;
    if (!td037)
    {
        // TD157 / TD186: CK covers the length byte through the last data byte.
        bool ok = n >= 5 && frame[n - 1] == 0x69 && frame[n - 2] == Sum(frame, 2, n - 3);
        Send(Status(ok ? (byte)0xAA : (byte)0xEE));
        return;
    }
    // TD037: the program's own answer to our frames needs no reply.
    if (n >= 4 && frame[2] == 0x03 && frame[3] == 0x16)
        return;
    // CK covers the data after the length and command bytes.
    if (n < 6 || frame[n - 1] != 0x69 || frame[n - 2] != Sum(frame, 4, n - 3))
    {
        Send(Status(0xEE));
        return;
    }
    if (frame[3] == 0x19)
    {
        Send(SettingsFrame());
        return;
    }
    if (frame[3] == 0x17 && n - 2 >= 4 + 15)
        settings[1] = frame[4 + 14];
    Send(Status(0xAA));
}

// Heartbeat (55), acknowledge (AA) or error (EE) frame; CK covers index 3 through the byte before it.
byte[] Status(byte fill)
{
    byte[] f = td037
        ? [0xFE, 0x9A, 0x07, 0x06, idHi, idLo, fill, fill, fill, fill, 0, 0x69]
        : [0xFE, 0x9A, 0x05, idHi, idLo, fill, fill, fill, 0, 0x69];
    f[^2] = Sum(f, 3, f.Length - 3);
    return f;
}

// TD037 settings frame: FE 9A 50, the 80 settings bytes, their CK, 69.
byte[] SettingsFrame()
{
    var f = new byte[85];
    f[0] = 0xFE; f[1] = 0x9A; f[2] = 0x50;
    settings.CopyTo(f, 3);
    f[83] = Sum(f, 3, 82);
    f[84] = 0x69;
    return f;
}

// Writes one frame; the lock keeps heartbeat and reply frames whole.
void Send(byte[] frame)
{
    lock (writeLock)
    {
        try
        {
            output.Write(frame, 0, frame.Length);
            output.Flush();
        }
        catch (IOException)
        {
            Log("port closed");
            Environment.Exit(0);
        }
        Log("sent " + Hex(frame));
    }
}

// Sum of frame[from..to] (inclusive) modulo 256.
static byte Sum(byte[] frame, int from, int to)
{
    int sum = 0;
    for (int i = from; i <= to; i++)
        sum += frame[i];
    return (byte)(sum % 256);
}

static string Hex(byte[] bytes) => string.Join(" ", bytes.Select(b => b.ToString("X2")));

static void Log(string line)
{
    Console.WriteLine(line);
    Console.Out.Flush();
}
