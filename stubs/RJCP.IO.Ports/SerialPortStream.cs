// Stand-in for RJCP.IO.Ports (SerialPortStream), which no registry serves here.
// Only what SerialOperationStreamUtil uses; the work is handed on to System.IO.Ports.SerialPort.
using System.Text;

namespace RJCP.IO.Ports
{
    public enum StopBits { One, One5, Two }

    public enum Parity { None, Odd, Even, Mark, Space }

    public enum Handshake { None, XOn, Rts, RtsXOn }

    public class SerialDataReceivedEventArgs : EventArgs { }

    public class SerialErrorReceivedEventArgs : EventArgs { }

    public class SerialPinChangedEventArgs : EventArgs { }

    public class SerialPortStream : IDisposable
    {
        private readonly System.IO.Ports.SerialPort port = new();

        public event EventHandler<SerialDataReceivedEventArgs> DataReceived;
        public event EventHandler<SerialErrorReceivedEventArgs> ErrorReceived;
        public event EventHandler<SerialPinChangedEventArgs> PinChanged;

        public SerialPortStream()
        {
            // These event args carry no data, unlike the library's, which report the kind of data
            // received, error or pin change.
            port.DataReceived += (s, e) => DataReceived?.Invoke(this, new SerialDataReceivedEventArgs());
            port.ErrorReceived += (s, e) => ErrorReceived?.Invoke(this, new SerialErrorReceivedEventArgs());
            port.PinChanged += (s, e) => PinChanged?.Invoke(this, new SerialPinChangedEventArgs());
        }

        public string PortName { get => port.PortName; set => port.PortName = value; }
        public int BaudRate { get => port.BaudRate; set => port.BaudRate = value; }
        public int DataBits { get => port.DataBits; set => port.DataBits = value; }
        public int ReadTimeout { get => port.ReadTimeout; set => port.ReadTimeout = value; }
        public int ReadBufferSize => port.ReadBufferSize;
        public Encoding Encoding { get => port.Encoding; set => port.Encoding = value; }
        public bool IsOpen => port.IsOpen;

        public StopBits StopBits
        {
            get => (StopBits)((int)port.StopBits - 1);
            set => port.StopBits = value switch { StopBits.One5 => System.IO.Ports.StopBits.OnePointFive, StopBits.Two => System.IO.Ports.StopBits.Two, _ => System.IO.Ports.StopBits.One };
        }

        public Parity Parity { get => (Parity)(int)port.Parity; set => port.Parity = (System.IO.Ports.Parity)(int)value; }

        public Handshake Handshake
        {
            get => port.Handshake switch { System.IO.Ports.Handshake.XOnXOff => Handshake.XOn, System.IO.Ports.Handshake.RequestToSend => Handshake.Rts, System.IO.Ports.Handshake.RequestToSendXOnXOff => Handshake.RtsXOn, _ => Handshake.None };
            set => port.Handshake = value switch { Handshake.XOn => System.IO.Ports.Handshake.XOnXOff, Handshake.Rts => System.IO.Ports.Handshake.RequestToSend, Handshake.RtsXOn => System.IO.Ports.Handshake.RequestToSendXOnXOff, _ => System.IO.Ports.Handshake.None };
        }

        private bool rtsEnable;

        /// <summary>
        /// A port without modem lines (a pseudo-terminal) keeps the value without effect.
        /// </summary>
        public bool RtsEnable
        {
            get => rtsEnable;
            set
            {
                rtsEnable = value;
                try { port.RtsEnable = value; } catch (IOException) { }
            }
        }

        /// <summary>
        /// The system's serial ports and the links in /dev/serial/by-id/ (USB serial adapters on Linux).
        /// </summary>
        public string[] GetPortNames()
        {
            var names = new List<string>(System.IO.Ports.SerialPort.GetPortNames());
            if (Directory.Exists("/dev/serial/by-id"))
            {
                names.AddRange(Directory.GetFileSystemEntries("/dev/serial/by-id").OrderBy(n => n));
            }
            return names.Distinct().ToArray();
        }

        public void Open() => port.Open();

        public void Close() => port.Close();

        /// <summary>
        /// As a stream: when the read timeout passes with no data, 0 bytes are read.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            try
            {
                return port.Read(buffer, offset, count);
            }
            catch (TimeoutException)
            {
                return 0;
            }
        }

        public void Write(byte[] buffer, int offset, int count) => port.Write(buffer, offset, count);

        public void Dispose() => port.Dispose();
    }
}
