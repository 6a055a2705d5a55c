using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ST5540BackUpApp.Tests
{
    /// <summary>
    /// The program's main window on a link to the instrument stand-in from stubs/. Click runs a
    /// handler as a button or menu would, answering its message boxes (Yes) and file dialogs (the
    /// next path given) from a timer, as Mono shows them as forms.
    /// </summary>
    sealed class AppSession : IDisposable
    {
        public static readonly string Stubs = Path.GetFullPath("../../../../../stubs");

        public readonly Main Form = new Main();
        public readonly List<string> Messages = new List<string>();
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "st5540test-" + Guid.NewGuid().ToString("N"));
        public string Link;
        readonly Queue<string> paths = new Queue<string>();
        readonly Timer timer = new Timer();
        readonly List<string> processes = new List<string>();

        public AppSession()
        {
            Directory.CreateDirectory(Folder);
            // Mono's file dialogs open in the folder last used, kept in ~/.mono/mwf_config. Where it
            // is gone, they open on a virtual folder whose button ignores the path set below; where
            // it holds pictures, their thumbnail thread can deadlock the button. So they open here.
            typeof(Form).Assembly.GetType("System.Windows.Forms.MWFConfig").GetMethod("SetValue")
                .Invoke(null, new object[] { "FileDialog", "LastFolder", Folder });
            timer.Interval = 100;
            timer.Tick += Answer;
            timer.Start();
        }

        /// <summary>
        /// Starts the stand-in for model on a link of its own, and chooses that link as the port.
        /// </summary>
        public void StartInstrument(string model, string state = null, string link = null)
        {
            Link = link ?? Path.Combine(Folder, "ttyUSB");
            processes.Add(Run(Path.Combine(Stubs, "start-instrument"), model + " " + Link + " " + (state ?? "")));
            Choose(Link);
        }

        /// <summary>
        /// A pseudo-terminal link with nothing on the other end.
        /// </summary>
        public string StartSilentLink()
        {
            string link = Path.Combine(Folder, "ttyUSB-silent");
            processes.Add(Run("sh", "-c \"setsid socat PTY,link=" + link + ",rawer PTY,rawer </dev/null >/dev/null 2>&1 & " +
                "while [ ! -e " + link + " ]; do sleep 0.1; done; echo $!\""));
            return link;
        }

        public void Choose(string port)
        {
            ComboBox ports = Get<ComboBox>("Cbx_Port");
            ports.Items.Add(port);
            ports.SelectedItem = port;
        }

        public void Click(string handler, params string[] files)
        {
            foreach (string file in files)
            {
                paths.Enqueue(file);
            }
            typeof(Main).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Form, new object[] { null, EventArgs.Empty });
        }

        public T Get<T>(string field)
        {
            return (T)typeof(Main).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Form);
        }

        /// <summary>
        /// Asks the stand-in through the program's own link.
        /// </summary>
        public string Query(string command)
        {
            Communication comm = Get<Communication>("comm");
            comm.SendQueryMsg(command, 3000, false);
            return comm.RcvMsg;
        }

        public string Write(string name, string text)
        {
            string path = Path.Combine(Folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// Whether this process holds the pseudo-terminal behind the link open.
        /// </summary>
        public bool LinkOpen()
        {
            string target = Run("readlink", "-f " + Link).Trim();
            return Run("ls", "-l /proc/" + Process.GetCurrentProcess().Id + "/fd").Contains("-> " + target + "\n");
        }

        static string Run(string file, string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo(file, arguments);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        void Answer(object sender, EventArgs e)
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList())
            {
                if (form.GetType().Name == "MessageBoxForm")
                {
                    Messages.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form));
                    form.DialogResult = DialogResult.Yes;
                }
                else if (form.GetType().Name == "DialogForm" && paths.Count > 0)
                {
                    List<Control> controls = All(form).ToList();
                    controls.Last(c => c.GetType() == typeof(ComboBox)).Text = paths.Dequeue();
                    // Clicked after this tick, so that a prompt the click raises is answered too.
                    form.BeginInvoke((Action)controls.OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick);
                }
            }
        }

        static IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandchild in All(child))
                {
                    yield return grandchild;
                }
            }
        }

        public void Dispose()
        {
            timer.Stop();
            Form.Dispose();
            foreach (string process in processes)
            {
                Run("kill", process.Trim());
            }
            Directory.Delete(Folder, true);
        }
    }
}
