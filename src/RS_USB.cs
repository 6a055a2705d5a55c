using System;
using System.IO.Ports;

namespace ST5540BackUpApp
{
    /// <summary>
    /// Serial link over RS-232C or a USB virtual COM port: 9600 baud, 8 data bits, no parity,
    /// 1 stop bit. Every message and reply ends with CR LF.
    /// </summary>
    public class RS_USB : Communication
    {
        SerialPort port = new SerialPort();

        public RS_USB()
        {
            port.BaudRate = 9600;
            port.DataBits = 8;
            port.Parity = Parity.None;
            port.StopBits = StopBits.One;
            port.NewLine = "\r\n";
        }

        public override Boolean Connect(string portName)
        {
            // A port that cannot be opened reports false, and Main shows "Connection failed."
            try
            {
                port.PortName = portName;
                port.Open();
            }
            catch
            {
                return false;
            }

            return true;
        }

        public override Boolean Disconnect()
        {
            if (port.IsOpen)
            {
                port.Close();
            }

            return true;
        }

        public override Boolean SendMsg(string msg)
        {
            port.WriteLine(msg);

            return true;
        }

        public override Boolean ReceiveMsg(long timeout, bool NoTIMEOUT)
        {
            // Reads one reply line without its terminator. With no reply within timeout ms, RcvMsg
            // becomes "TIMEOUT".
            if (NoTIMEOUT)
            {
                port.ReadTimeout = SerialPort.InfiniteTimeout;
            }
            else
            {
                port.ReadTimeout = (int)timeout;
            }

            try
            {
                RcvMsg = port.ReadLine();
            }
            catch (TimeoutException)
            {
                RcvMsg = "TIMEOUT";
                return false;
            }

            return true;
        }

        public override Boolean SendQueryMsg(string msg, long timeout, bool NoTIMEOUT = false)
        {
            SendMsg(msg);

            return ReceiveMsg(timeout, NoTIMEOUT);
        }
    }
}
