using System;
using System.Windows.Forms;

namespace ST5540BackUpApp
{
    static class Program
    {
        /// <summary>
        /// Starts the main window.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new Main());
        }
    }
}
