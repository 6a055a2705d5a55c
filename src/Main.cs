/*
 * A Windows Forms tool that talks to an instrument over a serial port through a Communication
 * object and copies the instrument's settings to and from text files. The connect handler opens
 * the port, checks the *IDN? reply for one of two model strings and keeps the match in g_Model,
 * which the save and load handlers recheck and write into every file. Each save handler queries a
 * setting and appends it as the matching set command with the reply as its argument, writing a
 * line of 0 where a field does not apply. The load handlers replay every line other than 0 back to
 * the instrument, with a pause after each. Panel files (.bakp) cover up to 30 stored slots,
 * network files (.bakn) cover the modes of the selected network, and the misjudge check reads
 * either kind offline and lists modes whose comparator limits fall inside a window set by current
 * kind and range while their lower setting is OFF.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace ST5540BackUpApp
{
    /// <summary>
    /// Main form holding the one open connection in comm and the detected model in g_Model. The
    /// four transfer buttons stay disabled until a connect succeeds, and every transfer handler
    /// assumes comm is connected and answering.
    /// </summary>
    public class Main : Form
    {
        /// <summary>
        /// Outcome of the two connect phases: FAIL_EMPTYPORT and FAIL_CONNECT come from opening the
        /// port, while FAIL_RESPOND and FAIL_ST5540 come from the identity query. The handler uses
        /// the value only to choose the message and the cleanup.
        /// </summary>
        private enum CONNECT_RESULT
        {
            SUCCESS = 0,
            FAIL_EMPTYPORT,
            FAIL_CONNECT,
            FAIL_RESPOND,
            FAIL_ST5540
        }
        /// <summary>
        /// Stays null until the first connect attempt, and is replaced by a new RS_USB object on
        /// each attempt. SendQueryMsg leaves the reply in RcvMsg, and every handler reads RcvMsg
        /// right after its query because the next query overwrites it.
        /// </summary>
        Communication comm;
        /// <summary>
        /// Set only after the identity check passes. It is the model string compared against *IDN?
        /// before each transfer, written as a file's model line, and used to pick which
        /// model-specific settings are saved.
        /// </summary>
        string g_Model;

        /// <summary>
        /// Pause passed to Thread.Sleep, so it counts in milliseconds. It follows each replayed
        /// line and each saved mode.
        /// </summary>
        const int g_Delay = 500;
        const string g_AppVer = "V1.02";

        private System.ComponentModel.IContainer components = null;
        private Button Btn_Save;
        private Button Btn_Load;
        private Label Label_SerialNo;
        private Button Btn_Refresh;
        private Button Btn_Connect;
        private Button Btn_Disconnect;
        private ComboBox Cbx_Port;
        private Label Lab_Port;
        private ProgressBar progressBar;
        private MenuStrip MenuStrip;
        private ToolStripMenuItem Menu_Manual;
        private ToolStripMenuItem Menu_Version;
        private Button Btn_Curr_Save;
        private Button Btn_Curr_Load;
        private ToolStripMenuItem Menu_MisjudgeCheck;

        /// <summary>
        /// InitializeComponent must run first because it creates the controls that the following
        /// lines disable and fill. The transfer and disconnect buttons start disabled so no handler
        /// can touch comm before a connection exists.
        /// </summary>
        public Main()
        {
            InitializeComponent();

            MaximizeBox = false;

            Btn_Disconnect.Enabled = false;
            Btn_Save.Enabled = false;
            Btn_Load.Enabled = false;
            Btn_Curr_Save.Enabled = false;
            Btn_Curr_Load.Enabled = false;
            // Setting comm to null lets the closing handler tell whether any connect was ever
            // tried.
            comm = null;
            GetPortName();
        } 

        private void Menu_Manual_Click(object sender, EventArgs e)
        {
            // The path is built from the folder of the executable named in the message, whatever
            // the working directory. Any failure to start the file shows that message.
            string fname = Application.StartupPath;
            fname += "//Manual_ST5540_ST5541.txt";

            try
            {
                System.Diagnostics.Process.Start(fname);
            }
            catch
            {
                MessageBox.Show("Fail to open manual file.\r\nCheck [Manual_ST5540_ST5541.txt] file in the path of [ST5540BackUpApp.exe] file.");
            }
        }

        /// <summary>
        /// Only g_AppVer changes in this text. The model names shown are fixed strings and are not
        /// taken from the checks in the connect handler.
        /// </summary>
        private void Menu_Version_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Application version : " + g_AppVer + "\r\nAvailable model : ST5540, ST5541\r\n\r\n© 2023 BRILAVEL E.E. CORPORATION", "Version Info");
        }

        /// <summary>
        /// Appends the names that SerialPort reports to the combo box without clearing it first, so
        /// the refresh handler clears the box before calling this. Selecting index 0 gives
        /// Cbx_Port.Text a value whenever at least one port exists, which the connect handler
        /// relies on.
        /// </summary>
        private void GetPortName()
        {
            string[] port = SerialPort.GetPortNames();

            foreach (string p in port)
            {
                Cbx_Port.Items.Add(p);
            }

            if (Cbx_Port.Items.Count > 0)
            {
                Cbx_Port.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Rebuilds the port list. The button is disabled during the scan so a second click cannot
        /// queue another rebuild while the first is still running.
        /// </summary>
        private void Btn_Refresh_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            Btn_Refresh.Enabled = false;

            Cbx_Port.Items.Clear();
            GetPortName();

            Btn_Refresh.Enabled = true;
            Btn_Refresh.Focus();

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Connects in two phases. First it opens the port. Then it sends *IDN? and accepts the
        /// device only if the reply names one of the two supported models. A failure in either
        /// phase shows a message, re-enables Connect and returns. Only after both pass are the
        /// transfer buttons enabled and the port controls locked.
        /// </summary>
        private void Btn_Connect_Click(object sender, EventArgs e)
        {
            CONNECT_RESULT result = CONNECT_RESULT.SUCCESS;

            Btn_Connect.Enabled = false;
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                // Cbx_Port uses the DropDownList style, so its Text is empty only when no item is
                // selected, for example when no ports were found.
                if (Cbx_Port.Text == "")
                {
                    result = CONNECT_RESULT.FAIL_EMPTYPORT;
                }
                else
                {
                    // A new RS_USB object is created on every attempt, so an object from an
                    // earlier failed attempt is simply replaced.
                    comm = new RS_USB();
                    if (comm.Connect(Cbx_Port.Text) == false)
                    {
                        result = CONNECT_RESULT.FAIL_CONNECT;
                    }
                }
            }
            //エラー発生時
            catch (Exception ex)
            {
                // An exception while opening is shown with its own message and then also reported
                // as FAIL_CONNECT, so the user sees two dialogs.
                MessageBox.Show(ex.Message);
                result = CONNECT_RESULT.FAIL_CONNECT;
            }

            // Phase-one failures return before any query, so comm is never queried when the port
            // did not open.
            if (result != CONNECT_RESULT.SUCCESS)
            {
                if (result == CONNECT_RESULT.FAIL_EMPTYPORT)
                {
                    MessageBox.Show("Port is empty.");
                }
                else
                {
                    MessageBox.Show("Connection failed.");
                }

                Btn_Connect.Enabled = true;
                Cursor.Current = Cursors.Default;
                return;
            }

            try
            {
                //Communication Check
                if (comm.SendQueryMsg("*IDN?", 3000, false) == false)
                {
                    result = CONNECT_RESULT.FAIL_RESPOND;
                }
                //Wrong Model Check
                else if (!comm.RcvMsg.Contains("ST5540") && !comm.RcvMsg.Contains("ST5541"))
                {
                    result = CONNECT_RESULT.FAIL_ST5540;
                }
            }
            //エラー発生時
            catch (Exception ex)
            {
                // An exception during the identity query is shown and then treated the same as a
                // false return from SendQueryMsg.
                MessageBox.Show(ex.Message);
                result = CONNECT_RESULT.FAIL_RESPOND;
            }

            if (result != CONNECT_RESULT.SUCCESS)
            {
                if (result == CONNECT_RESULT.FAIL_RESPOND)
                {
                    MessageBox.Show("Communication failed.");
                }
                else
                {
                    MessageBox.Show("This applicaion is for ST5540 and ST5541 only.");
                }

                Btn_Connect.Enabled = true;
                Cursor.Current = Cursors.Default;

                // After a phase-two failure the port was open, so it is closed here. comm itself
                // stays set and is not reset to null.
                comm.Disconnect();
                return;
            }

            // Appends the raw *IDN? reply to the label's fixed prefix. The disconnect handler
            // resets the label to that prefix, so the reply is not added twice.
            Label_SerialNo.Text += comm.RcvMsg;
            Btn_Disconnect.Enabled = true;
            Btn_Save.Enabled = true;
            Btn_Load.Enabled = true;
            Btn_Curr_Save.Enabled = true;
            Btn_Curr_Load.Enabled = true;

            // The port list and refresh are locked while connected, so the selected port cannot
            // change under an open comm.
            Cbx_Port.Enabled = false;
            Btn_Refresh.Enabled = false;
            Cursor.Current = Cursors.Default;

            // Reaching this point means the reply contains at least one of the two model strings.
            // The one tested here is preferred, and any other passing reply is taken as the second
            // model.
            if (comm.RcvMsg.Contains("ST5540"))
            {
                g_Model = "ST5540";
                return;
            }
            g_Model = "ST5541";
        }

        /// <summary>
        /// Reverses the enabling done by a successful connect. It is reachable only while
        /// connected, because its button is enabled only after both connect phases pass.
        /// </summary>
        private void Btn_Disconnect_Click(object sender, EventArgs e)
        {
            comm.Disconnect();

            Label_SerialNo.Text = "Serial No. : ";
            Btn_Disconnect.Enabled = false;
            Btn_Connect.Enabled = true;
            Btn_Save.Enabled = false;
            Btn_Load.Enabled = false;
            Btn_Curr_Save.Enabled = false;
            Btn_Curr_Load.Enabled = false;

            Cbx_Port.Enabled = true;
            Btn_Refresh.Enabled = true;
        }

        /// <summary>
        /// Closes the port on exit if any connect was tried. Disconnect is called even when the
        /// last attempt failed and had already disconnected.
        /// </summary>
        private void Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (comm != null)
            {
                comm.Disconnect();
            }
        }

        /// <summary>
        /// Backs up all 30 stored slots. After instrument-state checks, a confirmation and a file
        /// choice, it loads each non-empty slot with :SYSTem:LOAD and records that slot's network,
        /// equipment, mode and per-mode settings in the order the load handler will replay them.
        /// Each slot ends with :SYSTem:SAVE and :MODE OFF. An *ESR? after each slot collects errors
        /// into result_false.
        /// </summary>
        private void Btn_Save_Click(object sender, EventArgs e)
        {
            // Becomes true if any slot's closing *ESR? reply is nonzero. It is never reset, so one
            // bad slot marks the whole backup as failed.
            bool result_false = false;

            //Header Check
            comm.SendQueryMsg(":HEADer?", 3000, false);
            // Uses exact comparison, so any reply other than the bare OFF, including a timeout,
            // stops the save. Later code also builds commands from raw replies, which works only
            // when replies come without a header.
            if (comm.RcvMsg != "OFF")
            {
                MessageBox.Show("Header setting is ON.\r\nPlease set Header to OFF.");
                return;
            }

            //Model Check
            comm.SendQueryMsg("*IDN?", 3000, false);
            // Rechecks the model against g_Model in case a different device is now answering on
            // the same port.
            if (comm.RcvMsg.Contains(g_Model) == false)
            {
                MessageBox.Show("Incorrect connection.\r\nPlease reconnect.");
                return;
            }

            //Network Mode Check
            comm.SendQueryMsg(":MODE?", 3000, false);
            // The save refuses to run unless the current mode reply contains OFF. The same check
            // guards both load handlers.
            if (comm.RcvMsg.Contains("OFF") == false)
            {
                MessageBox.Show("Mode is selected.\r\nPlease set mode off.");
                return;
            }

            //Polarity Setting Check
            comm.SendQueryMsg(":SYSTem:POLarity?", 3000, false);
            // Only a reply containing PREVIOUS lets the save continue. Any other reply gets the
            // message about the Nointerrupt setting.
            if (comm.RcvMsg.Contains("PREVIOUS") == false)
            {
                MessageBox.Show("Polarity switching is set to Nointerrupt.\r\nPlease set polarity switching Previous.");
                return;
            }

            //System Mode Check
            comm.SendQueryMsg(":SYSTem:MODE?", 3000, false);
            // The reply must contain LC, so any system mode whose reply lacks those letters is
            // refused.
            if (comm.RcvMsg.Contains("LC") == false)
            {
                MessageBox.Show("System mode is wrong.\r\nLeakage current tester mode only.");
                return;
            }

            // The warning appears because the loop below runs :SYSTem:LOAD for each slot, which
            // replaces whatever settings are active on the instrument.
            if(MessageBox.Show("Are you sure want to save Panel data?\r\nCurrent configuration of equipment will be lost.", "", MessageBoxButtons.YesNo) != 
                DialogResult.Yes)
            {
                return;
            }

            //Save Dialog
            SaveFileDialog sfd = new SaveFileDialog();
            DateTime dt = DateTime.Now;

            sfd.InitialDirectory = @"C:/";
            sfd.Title = "Panel data backup";
            sfd.Filter = "bakp files|*.bakp|all files|*.*";
            sfd.DefaultExt = "bakp";
            // Default name is g_Model, then _Panel data_, then the time as HHmmss. At 09:30:15
            // that gives g_Model + "_Panel data_093015", and AddExtension adds .bakp.
            sfd.FileName = g_Model + "_" + "Panel data" + "_" + dt.ToString("HHmmss");
            sfd.AddExtension = true;
            if (sfd.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // This check is case-sensitive, so a name typed as .BAKP is refused here, even though
            // the load handler accepts it.
            if (sfd.FileName.EndsWith(".bakp") == false)
            {
                MessageBox.Show("Wrong format.");
                return;
            }

            //Backup Start
            Cursor.Current = Cursors.WaitCursor;
            Button_Enabled(false);

            Init_ProgressBar("PANEL");

            // Reading *ESR? clears the standard event status register under IEEE 488.2, so the
            // per-slot reads below report only errors raised during this backup.
            comm.SendQueryMsg("*ESR?", 3000, false);

            //File save initialize
            try
            {
                // Creates or empties the file so that the later appends start from nothing. Only
                // this first write is inside a try. A failure here restores the buttons and cursor
                // before returning.
                File.WriteAllText(sfd.FileName, "", Encoding.Default);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Cursor.Current = Cursors.Default;
                Button_Enabled(true);
                return;
            }

            //Model
            File.AppendAllText(sfd.FileName, g_Model + "\r\n", Encoding.Default);

            //Frequency
            if (g_Model == "ST5540")
            {
                // The frequency is queried only for the model named in the test. For the other
                // model the line becomes 0, so line two is a frequency command or a placeholder in
                // both cases.
                comm.SendQueryMsg(":SYSTem:FREQuency?", 3000, false);
                File.AppendAllText(sfd.FileName, ":SYSTem:FREQuency " + comm.RcvMsg + "\r\n", Encoding.Default);
            }
            else
            {
                // A 0 line is skipped by both load handlers and by the misjudge check, so it keeps
                // the file layout fixed without sending anything.
                File.AppendAllText(sfd.FileName, "0" + "\r\n", Encoding.Default);
            }

            //FILE No.1-30
            for (int i = 1; i <= 30; i++)
            {
                // The step runs before the empty-slot test, so the bar advances once per slot
                // number, 30 times in all, matching the PANEL maximum.
                progressBar.PerformStep();
                comm.SendQueryMsg(":SYSTem:FILE? " + i.ToString(), 3000, false);
                // A reply of 0 means the slot is skipped and writes nothing. Any other reply is
                // treated as a stored slot.
                if (comm.RcvMsg != "0")
                {
                    // equip_type starts empty because only networks B1 and B2 query it.
                    string network, equip, equip_type = "";

                    // Clears the event register before the load, so the *ESR? at the end of this
                    // slot reflects only this slot's commands.
                    comm.SendQueryMsg("*ESR?", 3000, false);

                    // Loading slot i makes its settings the active ones, which is what every query
                    // until :SYSTem:SAVE reads back.
                    comm.SendMsg(":SYSTem:LOAD " + i.ToString());

                    //Get Setting
                    comm.SendQueryMsg(":NETWork?", 3000, false);
                    network = comm.RcvMsg;
                    comm.SendQueryMsg(":EQUipment?", 3000, false);
                    equip = comm.RcvMsg;
                    // Only B1 and B2 have an equipment type to read. Other networks write a 0
                    // placeholder in the type's place further down.
                    if (network == "B1" || network == "B2")
                    {
                        comm.SendQueryMsg(":EQUipment:TYPE?", 3000, false);
                        equip_type = comm.RcvMsg;
                    }
                    comm.SendQueryMsg(":EQUipment:IDENtity?", 3000, false);

                    //Equipment Identifier Address change
                    if (comm.RcvMsg.StartsWith(","))
                    {
                        // An empty first or last field is padded with five dashes, so the identity
                        // line sent back on restore has text on both sides of the comma. For
                        // example a reply of a lone comma becomes -----,-----.
                        comm.RcvMsg = "-----" + comm.RcvMsg;
                    }
                    if (comm.RcvMsg.EndsWith(","))
                    {
                        comm.RcvMsg = comm.RcvMsg + "-----";
                    }

                    //Save Setting
                    File.AppendAllText(sfd.FileName, ":EQUipment:IDENtity " + comm.RcvMsg + "\r\n", Encoding.Default);
                    // The order identity, network, equipment, type, mode is the order of replay,
                    // so the network and equipment are set before the mode that depends on them.
                    File.AppendAllText(sfd.FileName, ":NETWork " + network + "\r\n", Encoding.Default);
                    File.AppendAllText(sfd.FileName, ":EQUipment " + equip + "\r\n", Encoding.Default);
                    if (network == "B1" || network == "B2")
                    {
                        File.AppendAllText(sfd.FileName, ":EQUipment:TYPE " + equip_type + "\r\n", Encoding.Default);
                    }
                    else
                    {
                        File.AppendAllText(sfd.FileName, "0" + "\r\n", Encoding.Default);
                    }

                    // The slot's own mode decides which settings belong to it, and the :MODE line
                    // is written before them so restore switches mode first.
                    comm.SendQueryMsg(":MODE?", 3000, false);
                    string mode = comm.RcvMsg;

                    File.AppendAllText(sfd.FileName, ":MODE " + mode + "\r\n", Encoding.Default);

                    // Networks without a case here, such as OFF, write no per-mode settings. The
                    // slot still gets its SAVE, name and MODE OFF lines.
                    switch (network)
                    {
                        case "A":
                        case "D":
                        case "E":
                        case "F":
                            Save_ADEF_Mode(sfd.FileName, network, equip, mode);
                            break;
                        case "B2":
                            Save_B2_Mode(sfd.FileName, equip, mode);
                            break;
                        case "C":
                        case "G":
                            Save_CG_Mode(sfd.FileName, network, equip, mode);
                            break;
                        case "B1":
                            Save_B1_Mode(sfd.FileName, equip, mode);
                            break;
                    }

                    // On restore this line stores the settings replayed so far into slot i. The
                    // load handler advances its bar on it, and the misjudge check uses it to
                    // number a reported slot.
                    File.AppendAllText(sfd.FileName, ":SYSTem:SAVE " + i.ToString() + "\r\n", Encoding.Default);

                    comm.SendQueryMsg(":SYSTem:FILE:NAME? " + i.ToString(), 3000, false);
                    // A reply containing a space writes a 0 placeholder instead, so that slot's
                    // name is not restored. For example, a name with no spaces gives
                    // :SYSTem:FILE:NAME 4,name for slot 4.
                    if (comm.RcvMsg.Contains(" ") == false)
                    {
                        File.AppendAllText(sfd.FileName, ":SYSTem:FILE:NAME " + i.ToString() + "," + comm.RcvMsg + "\r\n", Encoding.Default);
                    }
                    else
                    {
                        File.AppendAllText(sfd.FileName, "0" + "\r\n", Encoding.Default);
                    }

                    // Leaves the instrument in mode OFF before the next slot is loaded. The same
                    // line in the file does this on restore.
                    comm.SendMsg(":MODE OFF");
                    File.AppendAllText(sfd.FileName, ":MODE OFF", Encoding.Default);
                    // The newline is left off only when slot 30 itself was written. ReadLine reads
                    // a final line the same way with or without it.
                    if (i != 30)
                    {
                        File.AppendAllText(sfd.FileName, "\r\n", Encoding.Default);
                    }

                    comm.SendQueryMsg("*ESR?", 3000, false);
                    if (comm.RcvMsg != "0")
                    {
                        result_false = true;
                    }
                }
            }

            // The bar is filled and then cleared after the message, so it reads full while the
            // result is shown.
            progressBar.Value = progressBar.Maximum;
            Cursor.Current = Cursors.Default;

            if (result_false)
            {
                MessageBox.Show("Backup failed.\r\nThere was a communication error.");
            }
            else
            {
                MessageBox.Show("Backup successful.");
            }

            progressBar.Value = 0;

            Button_Enabled(true);
        }

        /// <summary>
        /// Restores a .bakp file. It runs the same instrument-state checks as the save handler,
        /// takes one file whose first line must equal g_Model, and then sends every remaining line
        /// except 0 placeholders, one at a time with a g_Delay pause. Success is judged only by the
        /// single *ESR? read at the end.
        /// </summary>
        private void Btn_Load_Click(object sender, EventArgs e)
        {
            string FileSource = "";
            string model;

            //Header Check
            comm.SendQueryMsg(":HEADer?", 3000, false);
            // These five checks match the save handler's. The replayed file sets modes and
            // networks itself, so it starts from mode OFF.
            if (comm.RcvMsg != "OFF")
            {
                MessageBox.Show("Header setting is ON.\r\nPlease set Header to OFF.");
                return;
            }

            //Model Check
            comm.SendQueryMsg("*IDN?", 3000, false);
            if (comm.RcvMsg.Contains(g_Model) == false)
            {
                MessageBox.Show("Incorrect connection.\r\nPlease reconnect.");
                return;
            }

            //Network Mode Check
            comm.SendQueryMsg(":MODE?", 3000, false);
            if (comm.RcvMsg.Contains("OFF") == false)
            {
                MessageBox.Show("Mode is selected.\r\nPlease set mode off.");
                return;
            }

            //Polarity Setting Check
            comm.SendQueryMsg(":SYSTem:POLarity?", 3000, false);
            if (comm.RcvMsg.Contains("PREVIOUS") == false)
            {
                MessageBox.Show("Polarity switching is set to Nointerrupt.\r\nPlease set polarity switching Previous.");
                return;
            }

            //System Mode Check
            comm.SendQueryMsg(":SYSTem:MODE?", 3000, false);
            if (comm.RcvMsg.Contains("LC") == false)
            {
                MessageBox.Show("System mode is wrong.\r\nLeakage current tester mode only.");
                return;
            }

            //Select Restore Data
            OpenFileDialog ofd = new OpenFileDialog();

            ofd.InitialDirectory = @"C:/";
            ofd.Title = "Panel data restore";
            ofd.DefaultExt = "bakp";
            ofd.Filter = "bakp files|*.bakp|all files|*.*";
            // The dialog result is not checked. A cancel leaves FileNames empty, which reaches the
            // silent return below.
            ofd.ShowDialog();

            if (ofd.FileNames.Length != 0)
            {
                // More than one selected name is refused. The loop that follows then sees exactly
                // one name.
                if (ofd.FileNames.Length != 1)
                {
                    MessageBox.Show("Invalid access.");
                    return;
                }

                foreach (string filename in ofd.FileNames)
                {
                    // ToUpper makes the extension check case-insensitive, so .bakp and .BAKP are
                    // both accepted.
                    if (filename.ToUpper().EndsWith(".BAKP") == false)
                    {
                        MessageBox.Show("Incorrect format.\r\nPlease choose .bakp file.");
                        return;
                    }
                    FileSource = filename;
                }
            }
            else
            {
                return;
            }

            // Guards the case where the loop set nothing. After the checks above this needs an
            // empty file name.
            if (FileSource == "")
            {
                MessageBox.Show("Invalid access.");
                return;
            }

            // The full path is shown so the user can confirm which file will overwrite the
            // instrument's slots.
            if (MessageBox.Show(FileSource + "\r\n\r\nAre you sure want to restore Panel data?\r\nCurrent configuration of equipment will be lost.", "", MessageBoxButtons.YesNo) != 
                DialogResult.Yes)
            {
                return;
            }

            //Read File
            StreamReader sr = new StreamReader(FileSource);

            //Model Check
            model = sr.ReadLine();
            // The first line of a panel file is the model it was saved from. A file from the other
            // model is refused before anything is sent.
            if (model != g_Model)
            {
                MessageBox.Show("Mismatch model.");
                sr.Close();
                return;
            }

            //Restore Start
            comm.SendQueryMsg("*ESR?", 3000, false);
            Cursor.Current = Cursors.WaitCursor;
            Button_Enabled(false);

            // The PANEL maximum of 30 is the count of :SYSTem:SAVE lines a full backup holds. A
            // backup with fewer slots jumps to full after the loop.
            Init_ProgressBar("PANEL");

            //Read 30 mode
            string line;
            // Each line sent takes at least g_Delay, so a file with 200 non-placeholder lines
            // takes 200 × 500 ms = 100 s or more.
            while (true)
            {
                line = sr.ReadLine();

                if (line == null)
                {
                    break;
                }

                // Placeholder lines keep the saved layout but have no command to send.
                if (line != "0")
                {
                    if (line.StartsWith(":SYSTem:SAVE "))
                    {
                        progressBar.PerformStep();
                    }

                    // Lines are sent without waiting for a reply. DoEvents keeps the window
                    // painting between sends, and the sleep gives the instrument time to apply
                    // each command.
                    comm.SendMsg(line);
                    DoEvents();
                    Thread.Sleep(g_Delay);
                }
            }

            progressBar.Value = progressBar.Maximum;
            Cursor.Current = Cursors.Default;

            // The reader is closed only at this point. The early return after the model mismatch
            // closes it itself.
            sr.Close();

            // The *ESR? sent before the loop cleared the register, so a nonzero reply here means
            // an error occurred somewhere during the replay.
            comm.SendQueryMsg("*ESR?", 3000, false);
            if (comm.RcvMsg != "0")
            {
                MessageBox.Show("Restore failed.\r\nThere was a communication error.");
            }
            else
            {
                MessageBox.Show("Restore successful.");
            }

            progressBar.Value = 0;
            
            Button_Enabled(true);
        }

        //Backup Network
        private void Btn_Curr_Save_Click(object sender, EventArgs e)
        {
            //Header Check
            comm.SendQueryMsg(":HEADer?", 3000, false);
            // The network save checks header, model and system mode but not the current mode,
            // because it records that mode and restores it at the end. Apart from the mode, it
            // does not check that the polarity reply contains PREVIOUS.
            if (comm.RcvMsg != "OFF")
            {
                MessageBox.Show("Header setting is ON.\r\nPlease set Header to OFF.");
                return;
            }

            //Model check
            comm.SendQueryMsg("*IDN?", 3000, false);
            if (comm.RcvMsg.Contains(g_Model) == false)
            {
                MessageBox.Show("Incorrect connection.\r\nPlease reconnect.");
                return;
            }

            //System Mode Check
            comm.SendQueryMsg(":SYSTem:MODE?", 3000, false);
            if (!comm.RcvMsg.Contains("LC"))
            {
                MessageBox.Show("System mode is wrong.\r\nLeakage current tester mode only.");
                return;
            }

            //Query Network
            comm.SendQueryMsg(":NETWork?", 3000, false);
            // TIMEOUT is compared as reply text, so a timed-out query shows up in RcvMsg as that
            // word.
            if (comm.RcvMsg == "TIMEOUT")
            {
                MessageBox.Show("Communication failed.");
                return;
            }
            // With network OFF there are no modes to walk, so the save stops.
            if (comm.RcvMsg == "OFF")
            {
                MessageBox.Show("Network is OFF.\r\nPlease select Network.");
                return;
            }
            // The network name chooses the file name, the progress maximum, which modes are
            // visited, and the first line of the file.
            string network = comm.RcvMsg;

            if (MessageBox.Show("Selected Network : " + network + "\r\nAre you sure want to save this Network?", "", MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                return;
            }

            //Save Dialog
            SaveFileDialog sfd = new SaveFileDialog();
            DateTime dt = DateTime.Now;
            sfd.InitialDirectory = @"C:/";
            sfd.Title = "Network backup";
            sfd.Filter = "bakn files|*.bakn|all files|*.*";
            sfd.DefaultExt = "bakn";
            // At 09:30:15 on network B2 the default name is g_Model + "_Network B2_093015", and
            // AddExtension adds .bakn.
            sfd.FileName = g_Model + "_" + "Network " + network + "_" + dt.ToString("HHmmss");
            sfd.AddExtension = true;
            if (sfd.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // Case-sensitive, the same as the panel save's extension test.
            if (sfd.FileName.EndsWith(".bakn") == false)
            {
                MessageBox.Show("Wrong format.");
                return;
            }

            //Backup Start
            Cursor.Current = Cursors.WaitCursor;
            Button_Enabled(false);

            // The maximum depends on the network, so the PerformStep calls in the matching
            // Save_Network_ method fill the bar.
            Init_ProgressBar(network);

            // Clears the event register so the final *ESR? covers only this save.
            comm.SendQueryMsg("*ESR?", 3000, false);

            //File save initialize
            try
            {
                // The only guarded write. On failure the buttons and cursor are restored before
                // returning.
                File.WriteAllText(sfd.FileName, "", Encoding.Default);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Cursor.Current = Cursors.Default;
                Button_Enabled(true);
                return;
            }

            // The network name is written before the model, so the network load and misjudge check
            // can reject a file that does not start with a known network.
            File.AppendAllText(sfd.FileName, network + "\r\n", Encoding.Default);      //Network

            File.AppendAllText(sfd.FileName, g_Model + "\r\n", Encoding.Default);   //Model

            // The frequency is saved only for the model named in the test. Otherwise a 0 keeps the
            // frequency at line three.
            if (g_Model == "ST5540")    //Frequency
            {
                comm.SendQueryMsg(":SYSTem:FREQuency?", 3000, false);
                File.AppendAllText(sfd.FileName, ":SYSTem:FREQuency " + comm.RcvMsg + "\r\n", Encoding.Default);
            }
            else
            {
                File.AppendAllText(sfd.FileName, "0" + "\r\n", Encoding.Default);
            }

            // The same padding as in the panel save. An empty first or last field is filled with
            // five dashes before the line is written.
            comm.SendQueryMsg(":EQUipment:IDENtity?", 3000, false); //Equipment Identifier
            //Equipment Identifier Address change
            if (comm.RcvMsg.StartsWith(","))
            {
                comm.RcvMsg = "-----" + comm.RcvMsg;
            }
            if (comm.RcvMsg.EndsWith(","))
            {
                comm.RcvMsg = comm.RcvMsg + "-----";
            }
            File.AppendAllText(sfd.FileName, ":EQUipment:IDENtity " + comm.RcvMsg + "\r\n", Encoding.Default);

            // The :NETWork command is replayed before the equipment and mode lines, so they apply
            // to the right network.
            File.AppendAllText(sfd.FileName, ":NETWork " + network + "\r\n", Encoding.Default);       //Network

            comm.SendQueryMsg(":EQUipment?", 3000, false);  //Applied Part
            string equip = comm.RcvMsg;
            File.AppendAllText(sfd.FileName, ":EQUipment " + equip + "\r\n", Encoding.Default);

            // equip_type stays empty for networks other than B1 and B2, and Save_Network_B2 and
            // Save_Network_B1 branch on it.
            string equip_type = "";
            if (network == "B1" || network == "B2") //Applied Part Detail
            {
                comm.SendQueryMsg(":EQUipment:TYPE?", 3000, false);
                equip_type = comm.RcvMsg;
                File.AppendAllText(sfd.FileName, ":EQUipment:TYPE " + equip_type + "\r\n", Encoding.Default);
            }
            else
            {
                File.AppendAllText(sfd.FileName, "0" + "\r\n", Encoding.Default);
            }

            // The current mode is read before the walk below switches through other modes, so it
            // can be put back afterwards.
            comm.SendQueryMsg(":MODE?", 3000, false);   //Network Mode
            string mode = comm.RcvMsg;

            //Save Current Settings
            switch (network)
            {
                // Each Save_Network_ method switches the instrument through that network's modes,
                // writing a :MODE line and then that mode's settings for each.
                case "A":
                case "D":
                case "E":
                case "F":
                    Save_Network_ADEF(sfd.FileName, network, equip);
                    break;
                case "B2":
                    Save_Network_B2(sfd.FileName, equip, equip_type);
                    break;
                case "C":
                case "G":
                    Save_Network_CG(sfd.FileName, network, equip);
                    break;
                case "B1":
                    Save_Network_B1(sfd.FileName, equip, equip_type);
                    break;
            }

            // Sends the recorded mode back to the instrument and writes it as the last line,
            // without a newline, so a restore ends in the same mode.
            comm.SendMsg(":MODE " + mode);      //Recover Network Mode
            File.AppendAllText(sfd.FileName, ":MODE " + mode, Encoding.Default);

            Cursor.Current = Cursors.Default;

            // A nonzero reply reports the backup as failed, though the file has already been
            // written in full.
            comm.SendQueryMsg("*ESR?", 3000, false);
            if (comm.RcvMsg != "0")
            {
                MessageBox.Show("Backup failed.\r\nThere was a communication error.");
            }
            else
            {
                MessageBox.Show("Backup successful.");
            }

            // Unlike the panel save, the bar is not forced to full before the message and is only
            // cleared afterwards.
            progressBar.Value = 0;

            Button_Enabled(true);
        }

        //Button enable change method
        private void Button_Enabled(bool enabled)
        {
            // Connect, Refresh and the port box are left alone because they are already disabled
            // while connected. The misjudge menu stays usable during a transfer.
            Btn_Disconnect.Enabled = enabled;
            Btn_Save.Enabled = enabled;
            Btn_Load.Enabled = enabled;
            Btn_Curr_Save.Enabled = enabled;
            Btn_Curr_Load.Enabled = enabled;
            Menu_Manual.Enabled = enabled;
            Menu_Version.Enabled = enabled;
        }

        /// <summary>
        /// Runs Application.DoEvents but keeps the wait cursor. Message processing can reset
        /// Cursor.Current, so the cursor is put back only if it was the wait cursor beforehand.
        /// </summary>
        private void DoEvents()
        { 
            bool wait = false;
            if (Cursor.Current == Cursors.WaitCursor)
            {
                wait = true;
            }
            Application.DoEvents();
            if (wait)
            {
                Cursor.Current = Cursors.WaitCursor;
            }
        }

        private void Init_ProgressBar(string Type)
        {
            // The PANEL maximum matches the 30 slots. For A, B1, B2, C and G the maximum equals
            // the PerformStep calls in their Save_Network_ method: 5, 8, 13, 4 and 4. An unknown
            // name leaves the previous maximum unchanged.
            switch (Type)
            {
                case "PANEL":
                    progressBar.Maximum = 30;
                    break;
                case "A":
                    progressBar.Maximum = 5;
                    break;
                case "B1":
                    progressBar.Maximum = 8;
                    break;
                case "B2":
                    progressBar.Maximum = 13;
                    break;
                case "C":
                    progressBar.Maximum = 4;
                    break;
                case "D":
                    progressBar.Maximum = 4;
                    break;
                case "E":
                    progressBar.Maximum = 4;
                    break;
                case "F":
                    progressBar.Maximum = 4;
                    break;
                case "G":
                    progressBar.Maximum = 4;
                    break;
                default:
                    break;
            }
        }

        //A/D/E/F Panel Save
        private void Save_ADEF_Mode(string filename, string Network, string Class, string Mode)
        {
            // IsMeasAuto runs before any setting is saved, because MeasAuto and MeasManual switch
            // :CONFigure:AUTO on and off while reading.
            bool meas_auto = IsMeasAuto(Class);

            // Mode is a :MODE? reply in the panel save or a fixed upper-case name from
            // Save_Network_ADEF. A mode not listed here, such as OFF, saves nothing but still
            // waits.
            switch (Mode)
            {
                case "EARTH":
                    Save_Setting_Comparator_Common(filename);
                    // Only network A saves a filter line. D, E and F run the same steps without
                    // it.
                    if(Network == "A")
                    {
                        Save_Setting_Filter(filename);
                    }
                    Save_Setting_Current(filename);
                    Save_Setting_Range(filename);
                    Save_Setting_MeasAuto(filename, Class);
                    Save_Setting_MeasManual(filename, Class, true, true, false, false, false, false);
                    break;

                case "ENCLOSURE1":
                    Save_Setting_Comparator_Common(filename);
                    if (Network == "A")
                    {
                        Save_Setting_Filter(filename);
                    }
                    Save_Setting_Current(filename);
                    Save_Setting_Range(filename);
                    Save_Setting_MeasAuto(filename, Class);
                    Save_Setting_MeasManual(filename, Class, true, true, false, false, false, false);
                    break;

                case "ENCLOSURE2":
                    Save_Setting_Comparator_Common(filename);
                    if (Network == "A")
                    {
                        Save_Setting_Filter(filename);
                    }
                    Save_Setting_Current(filename);
                    Save_Setting_Range(filename);
                    Save_Setting_MeasAuto(filename, Class);
                    Save_Setting_MeasManual(filename, Class, true, true, false, false, false, false);
                    break;

                case "ENCLOSURE3":
                    Save_Setting_Comparator_Common(filename);
                    if (Network == "A")
                    {
                        Save_Setting_Filter(filename);
                    }
                    Save_Setting_Current(filename);
                    Save_Setting_Range(filename);
                    // ENCLOSURE3 passes line as true to MeasAuto, which switches an external line
                    // to internal while reading, and to MeasManual, which saves the :LINE setting.
                    // Its manual polarity flag is false.
                    Save_Setting_MeasAuto(filename, Class, true);
                    Save_Setting_MeasManual(filename, Class, true, false, true, false, false, false);
                    break;

                // FREE saves no automatic-measurement settings, only the manual ones.
                case "FREE":
                    Save_Setting_Comparator_Common(filename);
                    if (Network == "A")
                    {
                        Save_Setting_Filter(filename);
                    }
                    Save_Setting_Current(filename);
                    Save_Setting_Range(filename);
                    Save_Setting_MeasManual(filename, Class, true, true, false, false, false, false);
                    break;

                default:
                    break;
            }

            //Restore Meas Auto to keep error
            if (meas_auto)
            {
                // Saving the manual settings leaves automatic measurement OFF. If it was on
                // before, both the instrument and the file turn it back ON so a restore ends in
                // the same state.
                Restore_Measmode_Auto(filename);
            }

            // The pause lets the instrument settle before the caller switches to the next mode.
            DoEvents();
            Thread.Sleep(g_Delay);  //wait for stable
        }

        /// <summary>
        /// Walks the enclosure-style modes for A, D, E and F. For each mode it sets it on the
        /// instrument, writes the same :MODE line, and then saves that mode's settings. The walk
        /// calls PerformStep five times whatever the class, so the count does not depend on which
        /// modes are skipped.
        /// </summary>
        private void Save_Network_ADEF(string filename, string Network, string Class)
        {
            progressBar.PerformStep();

            if (Class == "CLASS1")
            {
                // The mode is switched on the instrument before the settings are read, so the
                // queries return that mode's values. The written line replays that switch first on
                // restore.
                comm.SendMsg(":MODE EARTh");
                File.AppendAllText(filename, ":MODE EARTh\r\n", Encoding.Default);

                Save_ADEF_Mode(filename, Network, Class, "EARTH");
            }

            progressBar.PerformStep();
            comm.SendMsg(":MODE ENCLosure1");
            File.AppendAllText(filename, ":MODE ENCLosure1\r\n", Encoding.Default);

            Save_ADEF_Mode(filename, Network, Class, "ENCLOSURE1");

            progressBar.PerformStep();
            comm.SendMsg(":MODE ENCLosure2");
            File.AppendAllText(filename, ":MODE ENCLosure2\r\n", Encoding.Default);

            Save_ADEF_Mode(filename, Network, Class, "ENCLOSURE2");

            progressBar.PerformStep();
            // ENCLOSURE3 is saved only for CLASS1 and CLASS2, and EARTH only for CLASS1.
            if (Class == "CLASS1" || Class == "CLASS2")
            {
                comm.SendMsg(":MODE ENCLosure3");
                File.AppendAllText(filename, ":MODE ENCLosure3\r\n", Encoding.Default);

                Save_ADEF_Mode(filename, Network, Class, "ENCLOSURE3");
            }

            progressBar.PerformStep();
            // FREE is visited only on network A.
            if (Network == "A")
            {
                comm.SendMsg(":MODE FREE");
                File.AppendAllText(filename, ":MODE FREE\r\n", Encoding.Default);

                Save_ADEF_Mode(filename, Network, Class, "FREE");
            }
        }

        //B2 Panel Save
        private void Save_B2_Mode(string filename, string Class, string Mode)
        {
            // IsMeasAuto reads the automatic state before the case branch switches it.
            bool meas_auto = IsMeasAuto(Class);

            switch (Mode)
            {
                // EARTH, TOUCH1 and TOUCH2 use the shared comparator and save no current line. The
                // patient cases below mix that with the AC/DC comparator.
                case "EARTH":
                    Save_Setting_Comparator_Common(filename);
                    Save_Setting_Filter(filename);
                    Save_Setting_Range(filename);
                    Save_Setting_MeasAuto(filename, Class);
                    Save_Setting_MeasManual(filename, Class, true, true, false, false, false, false);
                    Save_Setting_Switch(filename, Class);
                    break;

                case "TOUCH1":
                    Save_Setting_Comparator_Common(filename);
                    Save_Setting_Filter(filename);
                    Save_Setting_Range(filename);
                    Save_Setting_MeasAuto(filename, Class);
                    Save_Setting_MeasManual(filename, Class, true, true, false, true, false, false);
                    Save_Setting_Switch(filename, Class);
                    break;

                case "TOUCH2":
                    Save_Setting_Comparator_Common(filename);
                    Save_Setting_Filter(filename);
                    Save_Setting_Range(filename);
                    Save_Setting_MeasAuto(filename, Class);
                    Save_Setting_MeasManual(filename, Class, true, true, false, true, false, false);
                    Save_Setting_Switch(filename, Class);
                    break;

                // P2E uses the AC/DC comparator pair and saves the current. Its terminal flag is
                // true only for class INTERNAL, and MeasManual acts on that flag only for the
                // model it tests for.
                case "PATIENTP2E":
                    Save_Setting_Comparator_ACDC(filename);
                    Save_Setting_Filter(filename);
                    Save_Setting_Current(filename);
                    Save_Setting_Range(filename);
                    Save_Setting_MeasAuto(filename, Class);
                    Save_Setting_MeasManual(filename, Class, true, true, false, false, false, Class == "INTERNAL");
                    Save_Setting_Switch(filename, Class);
                    break;

                case "PATIENTSIPSOP":
                    Save_Setting_Comparator_ACDC(filename);
                    Save_Setting_Filter(filename);
                    Save_Setting_Current(filename);
                    Save_Setting_Range(filename);
                    Save_Setting_MeasAuto(filename, Class);
                    Save_Setting_MeasManual(filename, Class, true, true, false, true, false, false);
                    Save_Setting_Switch(filename, Class);
                    break;

                // The F-type and MP cases skip the condition query, because status is false, but
                // ask for the special setting, which only one model saves.
                case "PATIENTFTYPE":
                    Save_Setting_Comparator_Common(filename);
                    Save_Setting_Filter(filename);
                    Save_Setting_Range(filename);
                    Save_Setting_MeasAuto(filename, Class);
                    Save_Setting_MeasManual(filename, Class, false, true, false, false, true, false);
                    Save_Setting_Switch(filename, Class);
                    break;

                case "PATIENTMP":
                    Save_Setting_Comparator_Common(filename);
                    Save_Setting_Filter(filename);
                    Save_Setting_Range(filename);
                    Save_Setting_MeasAuto(filename, Class);
                    Save_Setting_MeasManual(filename, Class, false, true, false, false, true, false);
                    Save_Setting_Switch(filename, Class);
                    break;

                case "TPATIENTP2E":
                    Save_Setting_Comparator_ACDC(filename);
                    Save_Setting_Filter(filename);
                    Save_Setting_Current(filename);
                    Save_Setting_Range(filename);
                    Save_Setting_MeasAuto(filename, Class);
                    Save_Setting_MeasManual(filename, Class, true, true, false, false, false, Class == "INTERNAL");
                    Save_Setting_Switch(filename, Class);
                    break;

                case "TPATIENTSIPSOP":
                    Save_Setting_Comparator_ACDC(filename);
                    Save_Setting_Filter(filename);
                    Save_Setting_Current(filename);
                    Save_Setting_Range(filename);
                    Save_Setting_MeasAuto(filename, Class);
                    Save_Setting_MeasManual(filename, Class, true, true, false, true, false, false);
                    Save_Setting_Switch(filename, Class);
                    break;

                case "TPATIENTFTYPE":
                    Save_Setting_Comparator_Common(filename);
                    Save_Setting_Filter(filename);
                    Save_Setting_Range(filename);
                    Save_Setting_MeasAuto(filename, Class);
                    Save_Setting_MeasManual(filename, Class, false, true, false, false, true, false);
                    Save_Setting_Switch(filename, Class);
                    break;

                case "TPATIENTMP":
                    Save_Setting_Comparator_Common(filename);
                    Save_Setting_Filter(filename);
                    Save_Setting_Range(filename);
                    Save_Setting_MeasAuto(filename, Class);
                    Save_Setting_MeasManual(filename, Class, false, true, false, false, true, false);
                    Save_Setting_Switch(filename, Class);
                    break;

                case "PAUXILIARY":
                    Save_Setting_Comparator_ACDC(filename);
                    Save_Setting_Filter(filename);
                    Save_Setting_Current(filename);
                    Save_Setting_Range(filename);
                    Save_Setting_MeasAuto(filename, Class);
                    Save_Setting_MeasManual(filename, Class, true, true, false, false, false, false);
                    Save_Setting_Switch(filename, Class);
                    break;

                // The FREE case saves no automatic-measurement settings, like the other networks'
                // FREE case.
                case "FREE":
                    Save_Setting_Comparator_Common(filename);
                    Save_Setting_Filter(filename);
                    Save_Setting_Current(filename);
                    Save_Setting_Range(filename);
                    Save_Setting_MeasManual(filename, Class, true, true, false, true, false, false);
                    Save_Setting_Switch(filename, Class);
                    break;

                default:
                    break;
            }

            //Restore Meas Auto to keep error
            if (meas_auto)
            {
                Restore_Measmode_Auto(filename);
            }

            DoEvents();
            Thread.Sleep(g_Delay);  //wait for stable
        }

        /// <summary>
        /// Walks network B2's modes. Class decides EARTH, and the equipment type decides the F-type
        /// and MP modes. There are thirteen PerformStep calls, one per possible mode, matching the
        /// B2 maximum.
        /// </summary>
        private void Save_Network_B2(string filename, string Class, string Type)
        {
            progressBar.PerformStep();

            if (Class == "CLASS1")
            {
                comm.SendMsg(":MODE EARTh");
                File.AppendAllText(filename, ":MODE EARTh\r\n", Encoding.Default);

                Save_B2_Mode(filename, Class, "EARTH");
            }

            progressBar.PerformStep();
            comm.SendMsg(":MODE TOUCh1");
            File.AppendAllText(filename, ":MODE TOUCh1\r\n", Encoding.Default);

            Save_B2_Mode(filename, Class, "TOUCH1");

            progressBar.PerformStep();
            comm.SendMsg(":MODE TOUCh2");
            File.AppendAllText(filename, ":MODE TOUCh2\r\n", Encoding.Default);

            Save_B2_Mode(filename, Class, "TOUCH2");

            progressBar.PerformStep();
            comm.SendMsg(":MODE PATientP2E");
            File.AppendAllText(filename, ":MODE PATientP2E\r\n", Encoding.Default);

            Save_B2_Mode(filename, Class, "PATIENTP2E");

            progressBar.PerformStep();
            comm.SendMsg(":MODE PATientSIPSOP");
            File.AppendAllText(filename, ":MODE PATientSIPSOP\r\n", Encoding.Default);

            Save_B2_Mode(filename, Class, "PATIENTSIPSOP");

            progressBar.PerformStep();
            // Type BF gets both F-type and MP modes, CF gets only F-type, B gets only MP, and any
            // other type gets neither.
            if (Type == "BF" || Type == "CF")
            {
                comm.SendMsg(":MODE PATientFTYPE");
                File.AppendAllText(filename, ":MODE PATientFTYPE\r\n", Encoding.Default);

                Save_B2_Mode(filename, Class, "PATIENTFTYPE");
            }

            progressBar.PerformStep();
            if (Type == "B" || Type == "BF")
            {
                comm.SendMsg(":MODE PATientMP");
                File.AppendAllText(filename, ":MODE PATientMP\r\n", Encoding.Default);

                Save_B2_Mode(filename, Class, "PATIENTMP");
            }

            // The T-prefixed patient modes follow the same type rules as the plain ones above.
            progressBar.PerformStep();
            comm.SendMsg(":MODE TPATientP2E");
            File.AppendAllText(filename, ":MODE TPATientP2E\r\n", Encoding.Default);

            Save_B2_Mode(filename, Class, "TPATIENTP2E");

            progressBar.PerformStep();
            comm.SendMsg(":MODE TPATientSIPSOP");
            File.AppendAllText(filename, ":MODE TPATientSIPSOP\r\n", Encoding.Default);

            Save_B2_Mode(filename, Class, "TPATIENTSIPSOP");

            progressBar.PerformStep();
            if (Type == "BF" || Type == "CF")
            {
                comm.SendMsg(":MODE TPATientFTYPE");
                File.AppendAllText(filename, ":MODE TPATientFTYPE\r\n", Encoding.Default);

                Save_B2_Mode(filename, Class, "TPATIENTFTYPE");
            }

            progressBar.PerformStep();
            if (Type == "B" || Type == "BF")
            {
                comm.SendMsg(":MODE TPATientMP");
                File.AppendAllText(filename, ":MODE TPATientMP\r\n", Encoding.Default);

                Save_B2_Mode(filename, Class, "TPATIENTMP");
            }

            progressBar.PerformStep();
            comm.SendMsg(":MODE PAUXiliary");
            File.AppendAllText(filename, ":MODE PAUXiliary\r\n", Encoding.Default);

            Save_B2_Mode(filename, Class, "PAUXILIARY");

            progressBar.PerformStep();
            comm.SendMsg(":MODE FREE");
            File.AppendAllText(filename, ":MODE FREE\r\n", Encoding.Default);

            Save_B2_Mode(filename, Class, "FREE");
        }

        //C/G Panel Save
        private void Save_CG_Mode(string filename, string Network, string Class, string Mode)
        {
            // Captured before the branch below turns automatic measurement off.
            bool meas_auto = IsMeasAuto(Class);

            switch (Mode)
            {
                case "EARTH":
                    Save_Setting_Comparator_Common(filename);
                    // Only network C saves a filter line. G runs the same steps without it.
                    if(Network == "C")
                    {
                        Save_Setting_Filter(filename);
                    }
                    Save_Setting_Current(filename);
                    Save_Setting_Range(filename);
                    Save_Setting_MeasAuto(filename, Class);
                    Save_Setting_MeasManual(filename, Class, true, true, false, false, false, false);
                    break;

                case "TOUCH1":
                    Save_Setting_Comparator_Common(filename);
                    if (Network == "C")
                    {
                        Save_Setting_Filter(filename);
                    }
                    Save_Setting_Current(filename);
                    Save_Setting_Range(filename);
                    Save_Setting_MeasAuto(filename, Class);
                    Save_Setting_MeasManual(filename, Class, true, true, false, false, false, false);
                    break;

                case "TOUCH2":
                    Save_Setting_Comparator_Common(filename);
                    if (Network == "C")
                    {
                        Save_Setting_Filter(filename);
                    }
                    Save_Setting_Current(filename);
                    Save_Setting_Range(filename);
                    Save_Setting_MeasAuto(filename, Class);
                    Save_Setting_MeasManual(filename, Class, true, true, false, false, false, false);
                    break;

                // TOUCH3 passes line as true to MeasAuto and MeasManual. This is the counterpart
                // of ENCLOSURE3 on the A, D, E and F networks.
                case "TOUCH3":
                    Save_Setting_Comparator_Common(filename);
                    if (Network == "C")
                    {
                        Save_Setting_Filter(filename);
                    }
                    Save_Setting_Current(filename);
                    Save_Setting_Range(filename);
                    Save_Setting_MeasAuto(filename, Class, true);
                    Save_Setting_MeasManual(filename, Class, true, false, true, false, false, false);
                    break;

                default:
                    break;
            }

            //Restore Meas Auto to keep error
            if (meas_auto)
            {
                Restore_Measmode_Auto(filename);
            }

            DoEvents();
            Thread.Sleep(g_Delay);  //wait for stable
        }

        /// <summary>
        /// Walks the touch modes for C and G with four PerformStep calls, matching their maximum:
        /// EARTH for CLASS1 only, TOUCH1 and TOUCH2 always, and TOUCH3 for CLASS1 and CLASS2.
        /// </summary>
        private void Save_Network_CG(string filename, string Network, string Class)
        {
            progressBar.PerformStep();
            if (Class == "CLASS1")
            {
                comm.SendMsg(":MODE EARTh");
                File.AppendAllText(filename, ":MODE EARTh\r\n", Encoding.Default);

                Save_CG_Mode(filename, Network, Class, "EARTH");
            }

            progressBar.PerformStep();
            comm.SendMsg(":MODE TOUCh1");
            File.AppendAllText(filename, ":MODE TOUCh1\r\n", Encoding.Default);

            Save_CG_Mode(filename, Network, Class, "TOUCH1");

            progressBar.PerformStep();
            comm.SendMsg(":MODE TOUCh2");
            File.AppendAllText(filename, ":MODE TOUCh2\r\n", Encoding.Default);

            Save_CG_Mode(filename, Network, Class, "TOUCH2");

            progressBar.PerformStep();
            if (Class == "CLASS1" || Class == "CLASS2")
            {
                comm.SendMsg(":MODE TOUCh3");
                File.AppendAllText(filename, ":MODE TOUCh3\r\n", Encoding.Default);

                Save_CG_Mode(filename, Network, Class, "TOUCH3");
            }
        }

        //B1 Panel Save
        private void Save_B1_Mode(string filename, string Class, string Mode)
        {
            // Read before any setting is saved, as in the other per-mode savers.
            bool meas_auto = IsMeasAuto(Class);

            switch (Mode)
            {
                case "EARTH":
                    Save_Setting_Comparator_Common(filename);
                    Save_Setting_Filter(filename);
                    Save_Setting_Range(filename);
                    Save_Setting_MeasAuto(filename, Class);
                    Save_Setting_MeasManual(filename, Class, true, true, false, false, false, false);
                    Save_Setting_Switch(filename, Class);
                    break;

                case "ENCLOSURE1":
                    Save_Setting_Comparator_Common(filename);
                    Save_Setting_Filter(filename);
                    Save_Setting_Range(filename);
                    Save_Setting_MeasAuto(filename, Class);
                    Save_Setting_MeasManual(filename, Class, true, true, false, false, false, false);
                    Save_Setting_Switch(filename, Class);
                    break;

                case "ENCLOSURE2":
                    Save_Setting_Comparator_Common(filename);
                    Save_Setting_Filter(filename);
                    Save_Setting_Range(filename);
                    Save_Setting_MeasAuto(filename, Class);
                    Save_Setting_MeasManual(filename, Class, true, true, false, false, false, false);
                    Save_Setting_Switch(filename, Class);
                    break;

                // PATIENT1 and PAUXILIARY use the AC/DC comparator and save a current line. The
                // other B1 modes use the shared comparator and save none, apart from FREE.
                case "PATIENT1":
                    Save_Setting_Comparator_ACDC(filename);
                    Save_Setting_Filter(filename);
                    Save_Setting_Current(filename);
                    Save_Setting_Range(filename);
                    Save_Setting_MeasAuto(filename, Class);
                    Save_Setting_MeasManual(filename, Class, true, true, false, false, false, false);
                    Save_Setting_Switch(filename, Class);
                    break;

                case "PATIENT2":
                    Save_Setting_Comparator_Common(filename);
                    Save_Setting_Filter(filename);
                    Save_Setting_Range(filename);
                    Save_Setting_MeasAuto(filename, Class);
                    Save_Setting_MeasManual(filename, Class, true, true, false, false, false, false);
                    Save_Setting_Switch(filename, Class);
                    break;

                case "PATIENT3":
                    Save_Setting_Comparator_Common(filename);
                    Save_Setting_Filter(filename);
                    Save_Setting_Range(filename);
                    Save_Setting_MeasAuto(filename, Class);
                    Save_Setting_MeasManual(filename, Class, true, true, false, false, false, false);
                    Save_Setting_Switch(filename, Class);
                    break;

                case "PAUXILIARY":
                    Save_Setting_Comparator_ACDC(filename);
                    Save_Setting_Filter(filename);
                    Save_Setting_Current(filename);
                    Save_Setting_Range(filename);
                    Save_Setting_MeasAuto(filename, Class);
                    Save_Setting_MeasManual(filename, Class, true, true, false, false, false, false);
                    Save_Setting_Switch(filename, Class);
                    break;

                case "FREE":
                    Save_Setting_Comparator_Common(filename);
                    Save_Setting_Filter(filename);
                    Save_Setting_Current(filename);
                    Save_Setting_Range(filename);
                    Save_Setting_MeasManual(filename, Class, true, true, false, false, false, false);
                    Save_Setting_Switch(filename, Class);
                    break;

                default:
                    break;
            }

            //Restore Meas Auto to keep error
            if (meas_auto)
            {
                Restore_Measmode_Auto(filename);
            }

            DoEvents();
            Thread.Sleep(g_Delay);  //wait for stable
        }

        /// <summary>
        /// Walks network B1's modes with eight PerformStep calls, matching its maximum. Type
        /// decides between PATIENT2 and PATIENT3.
        /// </summary>
        private void Save_Network_B1(string filename, string Class, string Type)
        {
            progressBar.PerformStep();
            if (Class == "CLASS1")
            {
                comm.SendMsg(":MODE EARTh");
                File.AppendAllText(filename, ":MODE EARTh\r\n", Encoding.Default);

                Save_B1_Mode(filename, Class, "EARTH");
            }

            progressBar.PerformStep();
            comm.SendMsg(":MODE ENCLosure1");
            File.AppendAllText(filename, ":MODE ENCLosure1\r\n", Encoding.Default);

            Save_B1_Mode(filename, Class, "ENCLOSURE1");

            progressBar.PerformStep();
            comm.SendMsg(":MODE ENCLosure2");
            File.AppendAllText(filename, ":MODE ENCLosure2\r\n", Encoding.Default);

            Save_B1_Mode(filename, Class, "ENCLOSURE2");

            progressBar.PerformStep();
            comm.SendMsg(":MODE PATient1");
            File.AppendAllText(filename, ":MODE PATient1\r\n", Encoding.Default);

            Save_B1_Mode(filename, Class, "PATIENT1");

            progressBar.PerformStep();
            // Type B gets PATIENT2, BF and CF get PATIENT3, and other types get neither. No type
            // gets both.
            if (Type == "B")
            {
                comm.SendMsg(":MODE PATient2");
                File.AppendAllText(filename, ":MODE PATient2\r\n", Encoding.Default);

                Save_B1_Mode(filename, Class, "PATIENT2");
            }

            progressBar.PerformStep();
            if (Type == "BF" || Type == "CF")
            {
                comm.SendMsg(":MODE PATient3");
                File.AppendAllText(filename, ":MODE PATient3\r\n", Encoding.Default);

                Save_B1_Mode(filename, Class, "PATIENT3");
            }

            progressBar.PerformStep();
            comm.SendMsg(":MODE PAUXiliary");
            File.AppendAllText(filename, ":MODE PAUXiliary\r\n", Encoding.Default);

            Save_B1_Mode(filename, Class, "PAUXILIARY");

            progressBar.PerformStep();
            comm.SendMsg(":MODE FREE");
            File.AppendAllText(filename, ":MODE FREE\r\n", Encoding.Default);

            Save_B1_Mode(filename, Class, "FREE");
        }

        //Check Meas Auto
        private bool IsMeasAuto(string Class)
        {
            // Asks for the network itself rather than taking it as an argument. Class INTERNAL on
            // any network other than B1 or B2 counts as not automatic, the same rule that makes
            // MeasAuto and MeasManual save nothing.
            comm.SendQueryMsg(":NETWork?", 3000, false);
            if (comm.RcvMsg != "B1" && comm.RcvMsg != "B2" && Class == "INTERNAL")
            {
                return false;
            }

            // Only an exact ON reply counts as automatic. Anything else, including a timeout
            // reply, returns false.
            comm.SendQueryMsg(":CONFigure:AUTO?", 3000, false);
            if (comm.RcvMsg == "ON")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sends AUTO ON to the instrument and writes the same command, so the live state and the
        /// file's replay both end in automatic mode.
        /// </summary>
        private void Restore_Measmode_Auto(string filename)
        {
            comm.SendMsg(":CONFigure:AUTO ON");
            File.AppendAllText(filename, ":CONFigure:AUTO ON" + "\r\n", Encoding.Default);
        }

        //Save Setting Common Method
        private void Save_Setting_Current(string filename)
        {
            // Each save helper follows one pattern: query, then write the set command with the raw
            // reply as its argument. The reply is not checked, so a timeout reply would be written
            // as a value.
            comm.SendQueryMsg(":CONFigure:CURRent?", 3000, false);
            File.AppendAllText(filename, ":CONFigure:CURRent " + comm.RcvMsg + "\r\n", Encoding.Default);
        }

        private void Save_Setting_Range(string filename)
        {
            // The :CONFigure:RANGe line is the one the misjudge check waits for to finish a mode's
            // values. Every per-mode saver writes it after the comparator and current lines.
            comm.SendQueryMsg(":CONFigure:RANGe?", 3000, false);
            File.AppendAllText(filename, ":CONFigure:RANGe " + comm.RcvMsg + "\r\n", Encoding.Default);
        }

        private void Save_Setting_Comparator_Common(string filename)
        {
            // The comparator line holds two comma-separated values and the LOWer line two ON or
            // OFF flags. The misjudge check reads them as index 0 and index 1.
            comm.SendQueryMsg(":CONFigure:COMParator?", 3000, false);
            File.AppendAllText(filename, ":CONFigure:COMParator " + comm.RcvMsg + "\r\n", Encoding.Default);

            comm.SendQueryMsg(":CONFigure:COMParator:LOWer?", 3000, false);
            File.AppendAllText(filename, ":CONFigure:COMParator:LOWer " + comm.RcvMsg + "\r\n", Encoding.Default);
        }

        private void Save_Setting_Comparator_ACDC(string filename)
        {
            // Only the model named in this test saves the AC/DC comparator. For the other model
            // these modes get no comparator lines at all, so the misjudge check never completes
            // them.
            if (g_Model != "ST5540")
            {
                return;
            }

            // Writes the AC limits and their lower flags, then the DC pair. The misjudge check
            // takes each pair separately.
            comm.SendQueryMsg(":CONFigure:COMParator:AC?", 3000, false);
            File.AppendAllText(filename, ":CONFigure:COMParator:AC " + comm.RcvMsg + "\r\n", Encoding.Default);

            comm.SendQueryMsg(":CONFigure:COMParator:LOWerAC?", 3000, false);
            File.AppendAllText(filename, ":CONFigure:COMParator:LOWerAC " + comm.RcvMsg + "\r\n", Encoding.Default);

            comm.SendQueryMsg(":CONFigure:COMParator:DC?", 3000, false);
            File.AppendAllText(filename, ":CONFigure:COMParator:DC " + comm.RcvMsg + "\r\n", Encoding.Default);

            comm.SendQueryMsg(":CONFigure:COMParator:LOWerDC?", 3000, false);
            File.AppendAllText(filename, ":CONFigure:COMParator:LOWerDC " + comm.RcvMsg + "\r\n", Encoding.Default);
        }

        //Save Setting Filter Method
        private void Save_Setting_Filter(string filename)
        {
            // One query and one line. Callers decide which networks and modes include it.
            comm.SendQueryMsg(":CONFigure:FILTer?", 3000, false);
            File.AppendAllText(filename, ":CONFigure:FILTer " + comm.RcvMsg + "\r\n", Encoding.Default);
        }

        //Save Setting MeasManual Method
        private void Save_Setting_MeasManual(string filename, string Class, bool status, bool polarity, bool line, bool other, bool special, bool terminal)
        {
            // The same INTERNAL rule as IsMeasAuto. Outside B1 and B2, class INTERNAL gets no
            // manual settings and automatic mode is left as it was.
            comm.SendQueryMsg(":NETWork?", 3000, false);
            if (comm.RcvMsg != "B1" && comm.RcvMsg != "B2" && Class == "INTERNAL")
            {
                return;
            }

            // Changes the live instrument as well as the file, so the following queries read
            // manual-mode values. A restore passes through the same switch.
            comm.SendMsg(":CONFigure:AUTO OFF");   //Auto off
            File.AppendAllText(filename, ":CONFigure:AUTO OFF\r\n", Encoding.Default);

            if (status)
            {
                // Written only when the status flag is set. The F-type and MP modes clear it.
                comm.SendQueryMsg(":CONFigure:CONDition?", 3000, false);  //Meas. Condition
                File.AppendAllText(filename, ":CONFigure:CONDition " + comm.RcvMsg + "\r\n", Encoding.Default);
            }

            //No INTERNAL Class Polarity Switching Setting
            if (polarity == true && Class != "INTERNAL")
            {
                // Class INTERNAL skips polarity even when the flag is set.
                comm.SendQueryMsg(":CONFigure:POLarity?", 3000, false);   //polarity switching setting
                File.AppendAllText(filename, ":CONFigure:POLarity " + comm.RcvMsg + "\r\n", Encoding.Default);
            }

            if (line == true)
            {
                // Only ENCLOSURE3 and TOUCH3 set this flag.
                comm.SendQueryMsg(":LINE?", 3000, false);   //Line
                File.AppendAllText(filename, ":LINE " + comm.RcvMsg + "\r\n", Encoding.Default);
            }

            //ST5540 Only
            if (g_Model != "ST5540")
            {
                // The three settings below exist only for the model named in this test. For the
                // other model the method ends here.
                return;
            }

            //ST5540 Setting
            if (other == true)
            {
                // Set for the touch and SIP/SOP modes and for some FREE modes.
                comm.SendQueryMsg(":CONFigure:OTHer?", 3000, false);  //Other Condition
                File.AppendAllText(filename, ":CONFigure:OTHer " + comm.RcvMsg + "\r\n", Encoding.Default);
            }

            if (special == true)
            {
                // Set only by the F-type and MP modes of network B2.
                comm.SendQueryMsg(":CONFigure:SPECial?", 3000, false);    //S-F SPECIAL
                File.AppendAllText(filename, ":CONFigure:SPECial " + comm.RcvMsg + "\r\n", Encoding.Default);
            }

            if (terminal == true)
            {
                // Set only when class is INTERNAL in the P2E modes.
                comm.SendQueryMsg(":CONFigure:TERMinal?", 3000, false);   //Patient Terminal Mode Setting
                File.AppendAllText(filename, ":CONFigure:TERMinal " + comm.RcvMsg + "\r\n", Encoding.Default);
            }
        }

        //Determine if Switch Channel Setting
        private void Save_Setting_Switch(string filename, string Class)
        {
            // The switch setting is saved only for one model, and only for a class other than
            // INTERNAL.
            if(g_Model != "ST5540")
            {
                return;
            }

            if(Class == "INTERNAL")
            {
                return;
            }

            // The reply is written unchanged as the :CONFigure:SWITch argument.
            comm.SendQueryMsg(":CONFigure:SWITch?", 3000, false);
            File.AppendAllText(filename, ":CONFigure:SWITch " + comm.RcvMsg + "\r\n", Encoding.Default);
        }

        //Save Setting MeasAuto Method
        private void Save_Setting_MeasAuto(string filename, string Class, bool line = false)
        {
            //No ETC Meas Auto for Intrenal due to no meas. condition, external power supply voltage/range
            comm.SendQueryMsg(":NETWork?", 3000, false);
            // The same class and network rule as IsMeasAuto and MeasManual, checked by a fresh
            // :NETWork? query.
            if (comm.RcvMsg != "B1" && comm.RcvMsg != "B2" && Class == "INTERNAL")
            {
                return;
            }

            // Records whether the line had to be switched, so the original line can be put back
            // afterwards.
            bool linebefore = false;
            if (line == true)
            {
                comm.SendQueryMsg(":LINE?", 3000, false);  //Line Setting
                if (comm.RcvMsg == "EXT")
                {
                    linebefore = true;    //EXT
                    // Only an exact EXT reply switches the line. The written :LINE INT makes a
                    // restore pass through the same switch before AUTO ON.
                    comm.SendQueryMsg(":LINE INT", 3000, false);   //Switch Line to INT
                    File.AppendAllText(filename, ":LINE INT" + "\r\n", Encoding.Default);
                }
            }

            // Automatic measurement is switched on so the following queries return the automatic
            // settings. MeasManual switches it off again afterwards.
            comm.SendMsg(":CONFigure:AUTO ON");   //Auto on
            File.AppendAllText(filename, ":CONFigure:AUTO ON\r\n", Encoding.Default);

            // Six automatic-measurement values are saved here, each as its set command with the
            // reply as the argument.
            comm.SendQueryMsg(":CONFigure:AUTO:KIND?", 3000, false);  //Meas.cycle
            File.AppendAllText(filename, ":CONFigure:AUTO:KIND " + comm.RcvMsg + "\r\n", Encoding.Default);

            comm.SendQueryMsg(":CONFigure:MTIMe?", 3000, false);  //Meas.Time
            File.AppendAllText(filename, ":CONFigure:MTIMe " + comm.RcvMsg + "\r\n", Encoding.Default);

            comm.SendQueryMsg(":CONFigure:WTIMe:ETC?", 3000, false);  //Switch wait etc time
            File.AppendAllText(filename, ":CONFigure:WTIMe:ETC " + comm.RcvMsg + "\r\n", Encoding.Default);

            comm.SendQueryMsg(":CONFigure:WTIMe:LINE?", 3000, false);  //Switch wait time of reverse line
            File.AppendAllText(filename, ":CONFigure:WTIMe:LINE " + comm.RcvMsg + "\r\n", Encoding.Default);

            comm.SendQueryMsg(":CONFigure:WTIMe:POLarity?", 3000, false);  //Switch wait time of otherwise reverse line
            File.AppendAllText(filename, ":CONFigure:WTIMe:POLarity " + comm.RcvMsg + "\r\n", Encoding.Default);

            comm.SendQueryMsg(":CONFigure:WTIMe:POLarity0?", 3000, false);  //Switch wait time of line reverse exist
            File.AppendAllText(filename, ":CONFigure:WTIMe:POLarity0 " + comm.RcvMsg + "\r\n", Encoding.Default);

            // If the line was switched to INT, automatic mode is turned off before the line goes
            // back to EXT. The file records the same two steps in that order.
            if (linebefore == true)
            {
                comm.SendMsg(":CONFigure:AUTO OFF");   //Auto off
                File.AppendAllText(filename, ":CONFigure:AUTO OFF\r\n", Encoding.Default);

                comm.SendQueryMsg(":LINE EXT", 3000, false);   //Switch Line to EXT
                File.AppendAllText(filename, ":LINE EXT\r\n", Encoding.Default);
            }
        }

        /// <summary>
        /// Restores a .bakn file. It runs the same five state checks as the panel load, validates
        /// the network name on line one and the model on line two, then replays the rest with a
        /// pause after each line. The bar advances on each :MODE line, and the *ESR? read at the
        /// end decides success.
        /// </summary>
        private void Btn_Curr_Load_Click(object sender, EventArgs e)
        {
            string FileSource = "";
            string network;
            string model;

            //Header Check
            comm.SendQueryMsg(":HEADer?", 3000, false);
            // The same checks as the panel load. The file's own :NETWork and :MODE lines set
            // everything from mode OFF.
            if (comm.RcvMsg != "OFF")
            {
                MessageBox.Show("Header setting is ON.\r\nPlease set Header to OFF.");
                return;
            }

            //Model Check
            comm.SendQueryMsg("*IDN?", 3000, false);
            if (comm.RcvMsg.Contains(g_Model) == false)
            {
                MessageBox.Show("Incorrect connection.\r\nPlease reconnect.");
                return;
            }

            //Network Mode Check
            comm.SendQueryMsg(":MODE?", 3000, false);
            if (comm.RcvMsg.Contains("OFF") == false)
            {
                MessageBox.Show("Mode is selected.\r\nPlease set mode off.");
                return;
            }

            //Polarity Setting Check
            comm.SendQueryMsg(":SYSTem:POLarity?", 3000, false);
            if (comm.RcvMsg.Contains("PREVIOUS") == false)
            {
                MessageBox.Show("Polarity switching is set to Nointerrupt.\r\nPlease set polarity switching Previous.");
                return;
            }

            //System Mode Check
            comm.SendQueryMsg(":SYSTem:MODE?", 3000, false);
            if (comm.RcvMsg.Contains("LC") == false)
            {
                MessageBox.Show("System mode is wrong.\r\nLeakage current tester mode only.");
                return;
            }

            //Select Restore Data
            OpenFileDialog ofd = new OpenFileDialog();

            ofd.InitialDirectory = @"C:/";
            ofd.Title = "Network restore";
            ofd.DefaultExt = "bakn";
            ofd.Filter = "bakn files|*.bakn|all files|*.*";
            // The result is ignored, so a cancel is caught by the empty FileNames test that
            // follows.
            ofd.ShowDialog();

            if (ofd.FileNames.Length != 0)
            {
                if (ofd.FileNames.Length != 1)
                {
                    MessageBox.Show("Invalid access.");
                    return;
                }

                foreach (string filename in ofd.FileNames)
                {
                    // Case-insensitive. Only .bakn files are accepted here.
                    if (filename.ToUpper().EndsWith(".BAKN") == false)
                    {
                        MessageBox.Show("Incorrect format.\r\nPlease choose .bakn file.");
                        return;
                    }
                    FileSource = filename;
                }
            }
            else
            {
                return;
            }

            if (FileSource == "")
            {
                MessageBox.Show("Invalid access.");
                return;
            }

            //Read File
            StreamReader sr = new StreamReader(FileSource);

            //Network check
            network = sr.ReadLine();
            // Line one must be one of the eight network names a network save writes, which rejects
            // panel files because their first line is a model.
            if (network != "A" && network != "B2" && network != "C" && network != "D" && network != "E" &&
                network != "F" && network != "G" && network != "B1")
            {
                MessageBox.Show("Wrong file.");
                sr.Close();
                return;
            }

            // The reader is already open, so declining closes it before returning.
            if (MessageBox.Show(FileSource + "\r\nNetwork : " + network + "\r\n\r\nAre you sure want to restore Network?\r\nCurrent configuration of equipment will be lost.", "", 
                MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                sr.Close();
                return;
            }

            //Model Check
            model = sr.ReadLine();
            // Line two must equal g_Model. A file saved from the other model is refused after
            // confirmation but before anything is sent.
            if (model != g_Model)
            {
                MessageBox.Show("Mismatch model.");
                sr.Close();
                return;
            }

            //Restore Start
            comm.SendQueryMsg("*ESR?", 3000, false);
            Cursor.Current = Cursors.WaitCursor;
            Button_Enabled(false);

            // The maximum comes from the file's network. The steps come from its :MODE lines,
            // including the final mode-restore line.
            Init_ProgressBar(network);

            //Read Network Setting
            string line;
            while (true)
            {
                line = sr.ReadLine();

                if (line == null)
                {
                    break;
                }

                if (line != "0")
                {
                    // Every :MODE line, including the last one that restores the original mode,
                    // advances the bar by one.
                    if (line.StartsWith(":MODE "))
                    {
                        progressBar.PerformStep();
                    }

                    // As in the panel load, each line is sent without reading a reply and followed
                    // by a g_Delay pause.
                    comm.SendMsg(line);
                    DoEvents();
                    Thread.Sleep(g_Delay);
                }
            }

            progressBar.Value = progressBar.Maximum;
            Cursor.Current = Cursors.Default;

            sr.Close();

            // The event register was cleared before the replay, so a nonzero reply reports
            // failure.
            comm.SendQueryMsg("*ESR?", 3000, false);
            if (comm.RcvMsg != "0")
            {
                MessageBox.Show("Restore failed.\r\nThere was a communication error.");
            }
            else
            {
                MessageBox.Show("Restore successful.");
            }

            progressBar.Value = 0;

            Button_Enabled(true);
        }

        /// <summary>
        /// Opens a panel or network file offline with no connection needed, checks its header lines
        /// for a known network or model, and passes the open reader to MisjudgeCheck. MisjudgeCheck
        /// reads on from the first settings line and closes the reader.
        /// </summary>
        private void Menu_MisjudgeCheck_Click(object sender, EventArgs e)
        {
            string FileSource = "";
            string line;
            bool panel_flg = false;
            bool st5541_flg = false;

            //Select file
            OpenFileDialog ofd = new OpenFileDialog();

            ofd.InitialDirectory = @"C:/";
            ofd.Title = "Misjudge check";
            ofd.DefaultExt = "bakn";
            // All files are listed, so the extension test below is what limits the choice to .bakn
            // and .bakp.
            ofd.Filter = "all files|*.*";
            ofd.ShowDialog();

            if (ofd.FileNames.Length != 0)
            {
                if (ofd.FileNames.Length != 1)
                {
                    MessageBox.Show("Invalid access.");
                    return;
                }

                foreach (string filename in ofd.FileNames)
                {
                    // Both extensions are tested in upper case, so the check ignores letter case.
                    if (filename.ToUpper().EndsWith(".BAKN") == false &&
                        filename.ToUpper().EndsWith(".BAKP") == false)
                    {
                        MessageBox.Show("Incorrect format.\r\nPlease choose .bakn or .bakp file.");
                        return;
                    }

                    // A .bakp file sets panel_flg, which chooses the header layout below and the
                    // slot-number report in MisjudgeCheck.
                    if(filename.ToUpper().EndsWith("BAKP") == true)
                    {
                        panel_flg = true;
                    }

                    FileSource = filename;
                }
            }
            else
            {
                return;
            }

            if (FileSource == "")
            {
                MessageBox.Show("Invalid access.");
                return;
            }

            //Read File
            StreamReader sr = new StreamReader(FileSource);

            if (panel_flg)
            {
                // A panel file's first line is its model. The second model string sets st5541_flg,
                // and any other value besides the two model strings is refused.
                line = sr.ReadLine();
                if(line =="ST5541")
                {
                    st5541_flg = true;
                }
                else if(line != "ST5540")
                {
                    MessageBox.Show("Wrong file.");
                    sr.Close();
                    return;
                }
            }
            else
            {
                // A network file starts with the network name, then the model, so two lines are
                // checked here before the settings.
                line = sr.ReadLine();
                if (line != "A" && line != "B2" && line != "C" && line != "D" && line != "E" && line != "F" && line != "G" && line != "B1")
                {
                    MessageBox.Show("Wrong file.");
                    sr.Close();
                    return;
                }

                line = sr.ReadLine();
                if (line == "ST5541")
                {
                    st5541_flg = true;
                }
                else if (line != "ST5540")
                {
                    MessageBox.Show("Wrong file.");
                    sr.Close();
                    return;
                }
            }

            // The reader has already been read past the header lines, so MisjudgeCheck starts at
            // the frequency or placeholder line, which none of its prefixes match.
            MisjudgeCheck(sr, st5541_flg, panel_flg, Path.GetFileName(FileSource));
        }

        //Misjudge Chceck
        private void MisjudgeCheck(StreamReader sr, bool st5541_flg, bool panel_flg, string fileName)
        {
            // Scans the file mode by mode. Each :MODE line resets all state. Comparator, lower,
            // current and range lines fill the values until all four are seen, and then the mode
            // is checked once. A mode is reported when, at index 0 or index 1, the comparator
            // limit lies inside the window for its current and range while its lower flag is OFF.
            // The result lists the reported modes, with slot numbers for panel files.
            string line;
            string mode = "";
            string get = "";
            string result = "";
            // Holds the two comma-separated fields of the latest comparator or lower line, index 0
            // and index 1.
            string[] value = new string[2];
            bool comparator_flg = false;
            bool current_flg = false;
            bool range_flg = false;
            bool low_flg = false;
            string current = "";
            string range = "";
            // The limits and lower flags, held per pair index. st5541_flg files use arl and
            // arhigh_low. The other model uses separate AC and DC arrays.
            double[] acl = new double[2];
            double[] dcl = new double[2];
            double[] arl = new double[2];
            bool[] ac_low = new bool[2];
            bool[] dc_low = new bool[2];
            bool[] arhigh_low = new bool[2];
            // Set once a mode has been checked, so the rest of that mode's lines are ignored until
            // the next :MODE line clears it.
            bool measauto_flg = false;
            bool[] current_hit = new bool[2];
            bool[] low_hit = new bool[2];
            // The window for the chosen current and range. A limit x hits when measauto_curr_low1
            // <= x <= measauto_curr_low2.
            double measauto_curr_low1 = 0;
            double measauto_curr_low2 = 0;

            while (true)
            {
                line = sr.ReadLine();

                if (line == null)
                {
                    break;
                }

                if (line != "0")
                {
                    // Clears every value and flag so nothing carries over from the previous mode.
                    // In a panel file the :MODE OFF line between slots also goes through here.
                    if (line.StartsWith(":MODE "))
                    {
                        mode = line.Replace(":MODE ", "");
                        comparator_flg = false;
                        current_flg = false;
                        range_flg = false;
                        low_flg = false;
                        arl[0] = 0;
                        arl[1] = 0;
                        acl[0] = 0;
                        acl[1] = 0;
                        dcl[0] = 0;
                        dcl[1] = 0;
                        arhigh_low[0] = false;
                        arhigh_low[1] = false;
                        ac_low[0] = false;
                        ac_low[1] = false;
                        dc_low[0] = false;
                        dc_low[1] = false;
                        measauto_flg = false;
                        current_hit[0] = false;
                        current_hit[1] = false;
                        low_hit[0] = false;
                        low_hit[1] = false;
                        measauto_curr_low1 = 0;
                        measauto_curr_low2 = 0;
                    }

                    //Not check when Meas. Auto
                    if (measauto_flg == false)
                    {
                        //Search comparator value
                        if (st5541_flg == true)
                        {
                            // Files marked by st5541_flg have only the shared comparator line,
                            // which fills arl.
                            if (line.StartsWith(":CONFigure:COMParator "))
                            {
                                get = line.Replace(":CONFigure:COMParator ", "");
                                value = get.Split(',');
                                // double.Parse uses the current culture, so the limit text must
                                // match its number format.
                                arl[0] = double.Parse(value[0]);
                                arl[1] = double.Parse(value[1]);
                                comparator_flg = true;
                            }
                        }
                        else
                        {
                            if (line.StartsWith(":CONFigure:COMParator "))
                            {
                                get = line.Replace(":CONFigure:COMParator ", "");
                                value = get.Split(',');
                                // The shared comparator line fills both the AC and DC arrays. A
                                // later :AC or :DC line overrides just its own pair.
                                acl[0] = double.Parse(value[0]);
                                acl[1] = double.Parse(value[1]);
                                dcl[0] = double.Parse(value[0]);
                                dcl[1] = double.Parse(value[1]);
                                comparator_flg = true;
                            }

                            // These lines come from the AC/DC comparator save. Both can appear in
                            // one mode, AC first.
                            if (line.StartsWith(":CONFigure:COMParator:AC "))
                            {
                                get = line.Replace(":CONFigure:COMParator:AC ", "");
                                value = get.Split(',');
                                acl[0] = double.Parse(value[0]);
                                acl[1] = double.Parse(value[1]);
                                comparator_flg = true;
                            }
                            if (line.StartsWith(":CONFigure:COMParator:DC "))
                            {
                                get = line.Replace(":CONFigure:COMParator:DC ", "");
                                value = get.Split(',');
                                dcl[0] = double.Parse(value[0]);
                                dcl[1] = double.Parse(value[1]);
                                comparator_flg = true;
                            }
                        }

                        //Search current range
                        if (line.StartsWith(":CONFigure:CURRent "))
                        {
                            // Everything after the command name is kept as the current kind, for
                            // example AC, DC, ACDC or ACPEAK.
                            current = line.Replace(":CONFigure:CURRent ", "");
                            current_flg = true;
                        }

                        // When the comparator and lower lines come before range, as in every
                        // saver, the check runs on this line.
                        if (line.StartsWith(":CONFigure:RANGe "))
                        {
                            range = line.Replace(":CONFigure:RANGe ", "");
                            range_flg = true;

                            // CURRent is written before RANGe whenever it is saved. Reaching range
                            // without it therefore means the mode saved no current, and it is
                            // treated as ACDC so both arrays are checked.
                            if (current_flg == false)   //B1,B2 Settings and External Power Settings ACDC
                            {
                                current = "ACDC";
                                current_flg = true;
                            }
                        }

                        if (st5541_flg == true)
                        {
                            if (line.StartsWith(":CONFigure:COMParator:LOWer "))
                            {
                                get = line.Replace(":CONFigure:COMParator:LOWer ", "");
                                value = get.Split(',');
                                // Only an exact ON is true. A false entry is what sets low_hit
                                // below.
                                arhigh_low[0] = (value[0] == "ON" ? true : false);
                                arhigh_low[1] = (value[1] == "ON" ? true : false);
                                low_flg = true;
                            }
                        }
                        else
                        {
                            if (line.StartsWith(":CONFigure:COMParator:LOWer "))
                            {
                                get = line.Replace(":CONFigure:COMParator:LOWer ", "");
                                value = get.Split(',');
                                // The shared lower line sets the AC and DC flags alike, the same
                                // way the shared comparator line sets both limit arrays.
                                ac_low[0] = (value[0] == "ON" ? true : false);
                                ac_low[1] = (value[1] == "ON" ? true : false);
                                dc_low[0] = (value[0] == "ON" ? true : false);
                                dc_low[1] = (value[1] == "ON" ? true : false);
                                low_flg = true;
                            }

                            // Because these two are exclusive tests, one line updates either the
                            // AC flags or the DC flags, never both.
                            if (line.StartsWith(":CONFigure:COMParator:LOWerAC "))
                            {
                                get = line.Replace(":CONFigure:COMParator:LOWerAC ", "");
                                value = get.Split(',');
                                ac_low[0] = (value[0] == "ON" ? true : false);
                                ac_low[1] = (value[1] == "ON" ? true : false);
                                low_flg = true;
                            }
                            else if (line.StartsWith(":CONFigure:COMParator:LOWerDC "))
                            {
                                get = line.Replace(":CONFigure:COMParator:LOWerDC ", "");
                                value = get.Split(',');
                                dc_low[0] = (value[0] == "ON" ? true : false);
                                dc_low[1] = (value[1] == "ON" ? true : false);
                                low_flg = true;
                            }
                        }

                        //When all settings (comparator, current, range and lower) are complete
                        if (comparator_flg && current_flg && range_flg && low_flg)
                        {
                            // Latched first, so this block runs once per mode even if more
                            // matching lines follow.
                            measauto_flg = true;

                            #region
                            // ACPEAK has its own window for each range. AUTO uses the same window
                            // as HOLD1. A range not listed leaves the window at 0 to 0, so only a
                            // limit of exactly 0 hits.
                            if (current == "ACPEAK")
                            {
                                switch (range)
                                {
                                    case "AUTO":
                                    case "HOLD1":
                                        {
                                            measauto_curr_low1 = 8E-3;
                                            measauto_curr_low2 = (7.5e-2);
                                            break;
                                        }

                                    case "HOLD2":
                                        {
                                            measauto_curr_low1 = (8E-4);
                                            measauto_curr_low2 = (1e-2);
                                            break;
                                        }

                                    case "HOLD3":
                                        {
                                            measauto_curr_low1 = (1E-4);
                                            measauto_curr_low2 = (1E-3);
                                            break;
                                        }
                                    case "HOLD4":
                                        {
                                            measauto_curr_low1 = (4E-5);
                                            measauto_curr_low2 = (5E-4);
                                            break;
                                        }

                                    default:
                                        break;
                                }
                            }
                            else if (current == "AC" || current == "DC" || current == "ACDC")
                            {
                                // AC, DC and ACDC share one set of windows. For example HOLD3
                                // gives 4E-5 to 5e-4, so a limit of 1e-4 hits and a limit of 1e-3
                                // does not.
                                switch (range)
                                {
                                    case "AUTO":
                                    case "HOLD1":
                                        {
                                            measauto_curr_low1 = (4E-3);
                                            measauto_curr_low2 = 0.05;
                                            break;
                                        }
                                    case "HOLD2":
                                        {
                                            measauto_curr_low1 = (4E-4);
                                            measauto_curr_low2 = (5e-3);
                                            break;
                                        }
                                    case "HOLD3":
                                        {
                                            measauto_curr_low1 = (4E-5);
                                            measauto_curr_low2 = (5e-4);
                                            break;
                                        }
                                    case "HOLD4":
                                        {
                                            measauto_curr_low1 = (4E-6);
                                            measauto_curr_low2 = (5e-5);
                                            break;
                                        }
                                    default:
                                        break;
                                }
                            }
                            #endregion

                            // For st5541_flg files both indexes are tested against arl.
                            if (st5541_flg)
                            {
                                if (arl[0] >= measauto_curr_low1 && arl[0] <= measauto_curr_low2)
                                {
                                    current_hit[0] = true;
                                }
                                if (arl[1] >= measauto_curr_low1 && arl[1] <= measauto_curr_low2)
                                {
                                    current_hit[1] = true;
                                }
                            }
                            else
                            {
                                // The test uses Contains, so ACPEAK and ACDC check the AC limits,
                                // and DC and ACDC check the DC limits. For ACDC a hit in either
                                // array marks that index.
                                if (current.Contains("AC"))
                                {
                                    if (acl[0] >= measauto_curr_low1 && acl[0] <= measauto_curr_low2)
                                    {
                                        current_hit[0] = true;
                                    }
                                    if (acl[1] >= measauto_curr_low1 && acl[1] <= measauto_curr_low2)
                                    {
                                        current_hit[1] = true;
                                    }
                                }
                                if (current.Contains("DC"))
                                {
                                    if (dcl[0] >= measauto_curr_low1 && dcl[0] <= measauto_curr_low2)
                                    {
                                        current_hit[0] = true;
                                    }
                                    if (dcl[1] >= measauto_curr_low1 && dcl[1] <= measauto_curr_low2)
                                    {
                                        current_hit[1] = true;
                                    }
                                }
                            }

                            // An index counts here when its lower flag is OFF. For ACDC an OFF in
                            // either the AC or the DC flags is enough.
                            if (st5541_flg)
                            {
                                if (arhigh_low[0] == false)
                                {
                                    low_hit[0] = true;
                                }
                                if (arhigh_low[1] == false)
                                {
                                    low_hit[1] = true;
                                }
                            }
                            else
                            {
                                if (current.Contains("AC"))
                                {
                                    if (ac_low[0] == false)
                                    {
                                        low_hit[0] = true;
                                    }
                                    if (ac_low[1] == false)
                                    {
                                        low_hit[1] = true;
                                    }
                                }
                                if (current.Contains("DC"))
                                {
                                    if (dc_low[0] == false)
                                    {
                                        low_hit[0] = true;
                                    }
                                    if (dc_low[1] == false)
                                    {
                                        low_hit[1] = true;
                                    }
                                }
                            }

                            // Both conditions must hold at the same index. For example current
                            // ACDC, range HOLD3, acl[0] = 1e-4 and ac_low[0] false give a hit at
                            // index 0, and the mode is reported.
                            if ((current_hit[0] && low_hit[0]) || (current_hit[1] && low_hit[1]))
                            {
                                // For panel files, reads ahead to this slot's :SYSTem:SAVE line to
                                // get its number. Those lines are used up, and the :MODE OFF line
                                // after them resets the state.
                                if (panel_flg)
                                {
                                    while (true)
                                    {
                                        line = sr.ReadLine();
                                        if (line == null)
                                        {
                                            break;
                                        }
                                        if (line.StartsWith(":SYSTem:SAVE "))
                                        {
                                            break;
                                        }
                                    }
                                    // Produces entries such as No.7 : ENCLOSURE1. ToUpper turns
                                    // mode text such as ENCLosure1 into upper case.
                                    result += "No." + line.Replace(":SYSTem:SAVE ", "") + " : " + mode.ToUpper() + "\r\n";
                                }
                                else
                                {
                                    // Network files have no slot numbers, so only the upper-cased
                                    // mode is listed.
                                    result += mode.ToUpper() + "\r\n";
                                }
                            }
                        }
                    }
                }
            }

            // The reader is closed here, after the loop has reached the end of the file.
            sr.Close();

            // An empty result means no mode met both conditions, including files where no mode had
            // all four values.
            if (result == "")
            {
                MessageBox.Show(fileName + "\r\n\r\nALL GOOD!");
            }
            else
            {
                MessageBox.Show(fileName + "\r\n\r\n" + "Following is not good." + "\r\n\r\n" + result + "\r\nPlease check mode list in manual.");
            }
        }

        /// <summary>
        /// Standard form disposal. Only components is disposed here, and only when disposing is
        /// true and it is set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places the controls and wires each button and menu item to its handler.
        /// Cbx_Port is a drop-down list, so its Text comes only from the list. The progress bar's
        /// Step of 1 makes each PerformStep add one, which the maximums set by Init_ProgressBar
        /// rely on.
        /// </summary>
        private void InitializeComponent()
        {
            this.Btn_Save = new Button();
            this.Btn_Load = new Button();
            this.Label_SerialNo = new Label();
            this.Btn_Refresh = new Button();
            this.Btn_Connect = new Button();
            this.Btn_Disconnect = new Button();
            this.Cbx_Port = new ComboBox();
            this.Lab_Port = new Label();
            this.progressBar = new ProgressBar();
            this.MenuStrip = new MenuStrip();
            this.Menu_Manual = new ToolStripMenuItem();
            this.Menu_Version = new ToolStripMenuItem();
            this.Btn_Curr_Save = new Button();
            this.Btn_Curr_Load = new Button();
            this.Menu_MisjudgeCheck = new ToolStripMenuItem();
            this.MenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // Btn_Save
            // 
            this.Btn_Save.Font = new Font("MS UI Gothic", 10F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.Btn_Save.Location = new Point(80, 413);
            this.Btn_Save.Name = "Btn_Save";
            this.Btn_Save.Size = new Size(290, 100);
            this.Btn_Save.TabIndex = 4;
            this.Btn_Save.Text = "Save PANEL DATA\r\n(Equipment → PC)";
            this.Btn_Save.UseVisualStyleBackColor = true;
            this.Btn_Save.Click += new EventHandler(this.Btn_Save_Click);
            // 
            // Btn_Load
            // 
            this.Btn_Load.Font = new Font("MS UI Gothic", 10F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.Btn_Load.Location = new Point(408, 413);
            this.Btn_Load.Name = "Btn_Load";
            this.Btn_Load.Size = new Size(290, 100);
            this.Btn_Load.TabIndex = 5;
            this.Btn_Load.Text = "Load PANEL DATA\r\n(PC → Equipment)";
            this.Btn_Load.UseVisualStyleBackColor = true;
            this.Btn_Load.Click += new EventHandler(this.Btn_Load_Click);
            // 
            // Label_SerialNo
            // 
            this.Label_SerialNo.Font = new Font("MS UI Gothic", 10F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.Label_SerialNo.Location = new Point(97, 190);
            this.Label_SerialNo.Name = "Label_SerialNo";
            this.Label_SerialNo.Size = new Size(581, 35);
            this.Label_SerialNo.TabIndex = 2;
            this.Label_SerialNo.Text = "Serial No. : ";
            this.Label_SerialNo.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // Btn_Refresh
            // 
            this.Btn_Refresh.Location = new Point(408, 60);
            this.Btn_Refresh.Name = "Btn_Refresh";
            this.Btn_Refresh.Size = new Size(270, 55);
            this.Btn_Refresh.TabIndex = 1;
            this.Btn_Refresh.Text = "Refresh Portlist";
            this.Btn_Refresh.UseVisualStyleBackColor = true;
            this.Btn_Refresh.Click += new EventHandler(this.Btn_Refresh_Click);
            // 
            // Btn_Connect
            // 
            this.Btn_Connect.Location = new Point(408, 124);
            this.Btn_Connect.Name = "Btn_Connect";
            this.Btn_Connect.Size = new Size(130, 55);
            this.Btn_Connect.TabIndex = 2;
            this.Btn_Connect.Text = "Connect";
            this.Btn_Connect.UseVisualStyleBackColor = true;
            this.Btn_Connect.Click += new EventHandler(this.Btn_Connect_Click);
            // 
            // Btn_Disconnect
            // 
            this.Btn_Disconnect.Location = new Point(548, 124);
            this.Btn_Disconnect.Name = "Btn_Disconnect";
            this.Btn_Disconnect.Size = new Size(130, 55);
            this.Btn_Disconnect.TabIndex = 3;
            this.Btn_Disconnect.Text = "Disconnect";
            this.Btn_Disconnect.UseVisualStyleBackColor = true;
            this.Btn_Disconnect.Click += new EventHandler(this.Btn_Disconnect_Click);
            // 
            // Cbx_Port
            // 
            this.Cbx_Port.DropDownStyle = ComboBoxStyle.DropDownList;
            this.Cbx_Port.Font = new Font("MS UI Gothic", 11F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.Cbx_Port.FormattingEnabled = true;
            this.Cbx_Port.Location = new Point(100, 105);
            this.Cbx_Port.Name = "Cbx_Port";
            this.Cbx_Port.Size = new Size(250, 30);
            this.Cbx_Port.TabIndex = 0;
            // 
            // Lab_Port
            // 
            this.Lab_Port.AutoSize = true;
            this.Lab_Port.Font = new Font("MS UI Gothic", 10F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.Lab_Port.Location = new Point(100, 75);
            this.Lab_Port.Name = "Lab_Port";
            this.Lab_Port.Size = new Size(69, 20);
            this.Lab_Port.TabIndex = 7;
            this.Lab_Port.Text = "Portlist";
            // 
            // progressBar
            // 
            this.progressBar.Location = new Point(80, 361);
            this.progressBar.Maximum = 30;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(618, 30);
            this.progressBar.Step = 1;
            this.progressBar.TabIndex = 9;
            // 
            // MenuStrip
            // 
            this.MenuStrip.GripMargin = new Padding(2, 2, 0, 2);
            this.MenuStrip.ImageScalingSize = new Size(24, 24);
            this.MenuStrip.Items.AddRange(new ToolStripItem[] {
            this.Menu_Manual,
            this.Menu_Version,
            this.Menu_MisjudgeCheck});
            this.MenuStrip.Location = new Point(0, 0);
            this.MenuStrip.Name = "MenuStrip";
            this.MenuStrip.Size = new Size(778, 33);
            this.MenuStrip.TabIndex = 10;
            this.MenuStrip.Text = "menuStrip1";
            // 
            // Menu_Manual
            // 
            this.Menu_Manual.Name = "Menu_Manual";
            this.Menu_Manual.Size = new Size(86, 29);
            this.Menu_Manual.Text = "Manual";
            this.Menu_Manual.Click += new EventHandler(this.Menu_Manual_Click);
            // 
            // Menu_Version
            // 
            this.Menu_Version.Name = "Menu_Version";
            this.Menu_Version.Size = new Size(86, 29);
            this.Menu_Version.Text = "Version";
            this.Menu_Version.Click += new EventHandler(this.Menu_Version_Click);
            // 
            // Btn_Curr_Save
            // 
            this.Btn_Curr_Save.Font = new Font("MS UI Gothic", 10F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.Btn_Curr_Save.Location = new Point(80, 240);
            this.Btn_Curr_Save.Name = "Btn_Curr_Save";
            this.Btn_Curr_Save.Size = new Size(290, 100);
            this.Btn_Curr_Save.TabIndex = 11;
            this.Btn_Curr_Save.Text = "Save NETWORK\r\n(Equipment → PC)";
            this.Btn_Curr_Save.UseVisualStyleBackColor = true;
            this.Btn_Curr_Save.Click += new EventHandler(this.Btn_Curr_Save_Click);
            // 
            // Btn_Curr_Load
            // 
            this.Btn_Curr_Load.Font = new Font("MS UI Gothic", 10F, FontStyle.Regular, GraphicsUnit.Point, 128);
            this.Btn_Curr_Load.Location = new Point(408, 240);
            this.Btn_Curr_Load.Name = "Btn_Curr_Load";
            this.Btn_Curr_Load.Size = new Size(290, 100);
            this.Btn_Curr_Load.TabIndex = 12;
            this.Btn_Curr_Load.Text = "Load NETWORK\r\n(PC → Equipment)";
            this.Btn_Curr_Load.UseVisualStyleBackColor = true;
            this.Btn_Curr_Load.Click += new EventHandler(this.Btn_Curr_Load_Click);
            // 
            // Menu_MisjudgeCheck
            // 
            this.Menu_MisjudgeCheck.Name = "Menu_MisjudgeCheck";
            this.Menu_MisjudgeCheck.Size = new Size(148, 29);
            this.Menu_MisjudgeCheck.Text = "MisjudgeCheck";
            this.Menu_MisjudgeCheck.Click += new EventHandler(this.Menu_MisjudgeCheck_Click);
            // 
            // Main
            // 
            this.AutoScaleDimensions = new SizeF(10F, 18F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(778, 544);
            this.Controls.Add(this.Btn_Curr_Load);
            this.Controls.Add(this.Btn_Curr_Save);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.Lab_Port);
            this.Controls.Add(this.Cbx_Port);
            this.Controls.Add(this.Btn_Disconnect);
            this.Controls.Add(this.Btn_Connect);
            this.Controls.Add(this.Btn_Refresh);
            this.Controls.Add(this.Label_SerialNo);
            this.Controls.Add(this.Btn_Load);
            this.Controls.Add(this.Btn_Save);
            this.Controls.Add(this.MenuStrip);
            this.Name = "Main";
            this.Text = "ST5540 BackupApp";
            this.FormClosing += new FormClosingEventHandler(this.Main_FormClosing);
            this.MenuStrip.ResumeLayout(false);
            this.MenuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
