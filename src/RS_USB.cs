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

        public override Boolean Connect(string val1)
        {
            // A port that cannot be opened reports false, and Main shows "Connection failed."
            try
            {
                port.PortName = val1;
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

        public override Boolean SendMsg(string val1)
        {
            port.WriteLine(val1);

            return true;
        }

        public override Boolean ReceiveMsg(long val1, bool NoTIMEOUT)
        {
            // Reads one reply line without its terminator. With no reply within val1 ms, RcvMsg
            // becomes "TIMEOUT".
            if (NoTIMEOUT)
            {
                port.ReadTimeout = SerialPort.InfiniteTimeout;
            }
            else
            {
                port.ReadTimeout = (int)val1;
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

        public override Boolean SendQueryMsg(string val1, long Val2, bool NoTIMEOUT = false)
        {
            SendMsg(val1);

            return ReceiveMsg(Val2, NoTIMEOUT);
        }
    }
}
