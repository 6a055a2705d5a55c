/*
 * Base for message transport whose virtual connect, send and receive methods all return false
 * without acting, so callers get failure unless a subclass overrides them.
 */
using System;
using System.Net.Sockets;
using System.Windows.Forms;

namespace ST5540BackUpApp
{
    public class Communication
    {

        /// <summary>
        /// Starts empty; no code here assigns it.
        /// </summary>
        public string RcvMsg = "";


        public Communication()
        {
        }

        public virtual Boolean Connect(string portName)
        {

            return false;
        }

        public virtual Boolean Disconnect()
        {
            return false;
        }

        public virtual Boolean SendMsg(string msg)
        {
            return false;
        }

        public virtual Boolean ReceiveMsg(long timeout, bool NoTIMEOUT)
        {

            return false;
        }

        /// <summary>
        /// NoTIMEOUT defaults to false, so callers may omit it.
        /// </summary>
        public virtual Boolean SendQueryMsg(string msg, long timeout, bool NoTIMEOUT = false)
        {
            return false;
        }



    }
}
