/*
 * Drives each job of the main window through its handlers, as a user would with buttons and menus,
 * against a stub instrument process joined to the program's serial link. Each test opens its own
 * AppSession, which starts the stub where needed, fills file dialogs with the paths passed to
 * Click, answers every message box with Yes and records its text in Messages. The assertions then
 * read the outcome from those texts, from files written to the session folder, from the window's
 * controls, or from queries sent over the program's own link.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ST5540BackUpApp.Tests
{
    /// <summary>
    /// One test a job, through the main window and its serial link, against the instrument
    /// stand-in.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// StartInstrument already adds the link to the port box and selects it, so the connect
        /// handler opens the stub's link.
        /// </summary>
        static void Connect(AppSession app, string model)
        {
            app.StartInstrument(model);
            app.Click("Btn_Connect_Click");
        }

        [Fact]
        public void StartShowsTheWindowWithOperationsLocked()
        {
            // Disposing the session kills the stub processes and deletes its temporary folder, so
            // no link outlives the test.
            using (AppSession app = new AppSession())
            {
                // Show raises the form's Load event, so the asserted state is the one a user sees
                // at start, before any handler runs.
                app.Form.Show();

                Assert.Equal("ST5540 BackupApp", app.Form.Text);
                Assert.True(app.Get<Button>("Btn_Connect").Enabled);
                Assert.False(app.Get<Button>("Btn_Save").Enabled);
                Assert.False(app.Get<Button>("Btn_Disconnect").Enabled);
            }
        }

        [Fact]
        public void RefreshListsTheInstrumentLink()
        {
            using (AppSession app = new AppSession())
            {
                // The link sits under /dev rather than in the session folder, and the list is
                // emptied first, so the assertion passes only if Refresh found the link on its
                // own.
                app.StartInstrument("ST5540", null, "/dev/ttyUSB97");
                app.Get<ComboBox>("Cbx_Port").Items.Clear();

                app.Click("Btn_Refresh_Click");

                Assert.Contains("/dev/ttyUSB97", app.Get<ComboBox>("Cbx_Port").Items.Cast<string>());
            }
        }

        [Fact]
        public void ConnectShowsTheIdentityAndEnablesOperations()
        {
            using (AppSession app = new AppSession())
            {
                Connect(app, "ST5540");

                Assert.Empty(app.Messages);
                Assert.Equal("Serial No. : STANDIN,ST5540,230001,V1.00", app.Get<Label>("Label_SerialNo").Text);
                Assert.True(app.Get<Button>("Btn_Save").Enabled);
                Assert.True(app.Get<Button>("Btn_Curr_Load").Enabled);
                Assert.False(app.Get<ComboBox>("Cbx_Port").Enabled);
            }
        }

        [Fact]
        public void ConnectFailuresShowTheirMessages()
        {
            using (AppSession app = new AppSession())
            {
                // With the list emptied nothing is selected, which gives the first of the four
                // expected messages.
                app.Get<ComboBox>("Cbx_Port").Items.Clear();
                app.Click("Btn_Connect_Click");

                // Nothing exists at this path, so opening the port throws and RS_USB.Connect
                // reports false.
                app.Choose(Path.Combine(app.Folder, "ttyUSB-missing"));
                app.Click("Btn_Connect_Click");

                // A pseudo-terminal that opens but never answers, so the first reply read times
                // out.
                app.Choose(app.StartSilentLink());
                app.Click("Btn_Connect_Click");

                // The stub answers with a model this program does not serve.
                Connect(app, "ST9999");

                Assert.Equal(new[] { "Port is empty.", "Connection failed.", "Communication failed.", "This applicaion is for ST5540 and ST5541 only." }, app.Messages);
                Assert.Equal("Serial No. : ", app.Get<Label>("Label_SerialNo").Text);
                Assert.False(app.Get<Button>("Btn_Save").Enabled);
                Assert.True(app.Get<Button>("Btn_Connect").Enabled);
                // After the refused model the port must have been closed again, which LinkOpen
                // checks among this process's open file descriptors.
                Assert.False(app.LinkOpen());
            }
        }

        [Fact]
        public void DisconnectReleasesThePortAndLocksOperations()
        {
            using (AppSession app = new AppSession())
            {
                Connect(app, "ST5540");
                // Checked first so that the false after disconnecting shows the port was released
                // rather than never held.
                Assert.True(app.LinkOpen());

                app.Click("Btn_Disconnect_Click");

                Assert.False(app.LinkOpen());
                Assert.Equal("Serial No. : ", app.Get<Label>("Label_SerialNo").Text);
                Assert.False(app.Get<Button>("Btn_Save").Enabled);
                Assert.True(app.Get<ComboBox>("Cbx_Port").Enabled);
            }
        }

        [Fact]
        public void ClosingTheWindowReleasesThePort()
        {
            using (AppSession app = new AppSession())
            {
                app.Form.Show();
                Connect(app, "ST5540");

                // Closing goes through the form's own close path, not through the Disconnect
                // button.
                app.Form.Close();

                Assert.False(app.LinkOpen());
            }
        }

        [Fact]
        public void SavePanelDataWritesOneBlockPerStoredSlot()
        {
            using (AppSession app = new AppSession())
            {
                Connect(app, "ST5540");
                string file = Path.Combine(app.Folder, "panel.bakp");

                // The path is queued for the save dialog, which the session timer fills in and
                // confirms.
                app.Click("Btn_Save_Click", file);

                Assert.Equal("Backup successful.", app.Messages.Last());
                string[] lines = File.ReadAllLines(file);
                // A panel file starts with the model and the frequency line; the SAVE lines expect
                // the stub's start state to hold slots 1, 2 and 3.
                Assert.Equal(new[] { "ST5540", ":SYSTem:FREQuency 50" }, lines.Take(2));
                Assert.Equal(new[] { ":SYSTem:SAVE 1", ":SYSTem:SAVE 2", ":SYSTem:SAVE 3" }, lines.Where(l => l.StartsWith(":SYSTem:SAVE")));
                Assert.Contains(":SYSTem:FILE:NAME 2,BED-B1", lines);
                Assert.Contains(":MODE PATIENT1", lines);
                Assert.Contains(":CONFigure:COMParator:LOWerDC ON,ON", lines);
                Assert.Contains(":EQUipment:IDENtity -----,K-1001", lines);
                Assert.Contains(":EQUipment:IDENtity K-1002,-----", lines);

                // FileShare.None keeps the file locked while the second save runs, so writing
                // fails; the last message must name the file and Save must be usable again.
                using (File.Open(file, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    app.Click("Btn_Save_Click", file);
                }
                Assert.Contains(file, app.Messages.Last());
                Assert.True(app.Get<Button>("Btn_Save").Enabled);
            }
        }

        [Fact]
        public void LoadPanelDataStoresTheFileSlots()
        {
            using (AppSession app = new AppSession())
            {
                Connect(app, "ST5540");
                // The file sets the frequency, stores one setting block as slot 7 and names it;
                // the stub's SAVE copies the current settings, except :SYSTEM and :HEADER keys,
                // into that slot.
                string file = app.Write("panel.bakp", "ST5540\r\n:SYSTem:FREQuency 60\r\n:NETWork G\r\n:EQUipment CLASS2\r\n0\r\n" +
                    ":MODE TOUCh1\r\n:SYSTem:SAVE 7\r\n:SYSTem:FILE:NAME 7,NEW\r\n:MODE OFF");

                app.Click("Btn_Load_Click", file);

                Assert.Equal("Restore successful.", app.Messages.Last());
                // These queries go over the program's own link after the load, so they read what
                // the load left in the stub.
                Assert.Equal("1", app.Query(":SYSTem:FILE? 7"));
                Assert.Equal("NEW", app.Query(":SYSTem:FILE:NAME? 7"));
                Assert.Equal("60", app.Query(":SYSTem:FREQuency?"));
            }
        }

        [Fact]
        public void LoadPanelDataRefusesAnotherModelAndReportsABadLine()
        {
            using (AppSession app = new AppSession())
            {
                Connect(app, "ST5540");

                // The asserted indices take each load as raising two boxes, a prompt the timer
                // answers Yes, then the outcome.
                app.Click("Btn_Load_Click", app.Write("other.bakp", "ST5541\r\n0"));
                // The stub takes BAD as a header with neither ':' nor '*', so it sends no reply
                // and sets bit 32 of its *ESR? value.
                app.Click("Btn_Load_Click", app.Write("bad.bakp", "ST5540\r\nBAD LINE"));

                Assert.Equal("Mismatch model.", app.Messages[1]);
                Assert.StartsWith("Restore failed.", app.Messages[3]);
            }
        }

        [Fact]
        public void SaveNetworkWritesEveryModeOfTheNetwork()
        {
            using (AppSession app = new AppSession())
            {
                Connect(app, "ST5540");
                string file = Path.Combine(app.Folder, "network.bakn");

                app.Click("Btn_Curr_Save_Click", file);

                Assert.Equal("Backup successful.", app.Messages.Last());
                // A network file puts the network name before the model, the reverse of a panel
                // file.
                Assert.Equal(new[] { "A", "ST5540" }, File.ReadAllLines(file).Take(2));
                Assert.Equal(new[] { ":MODE EARTh", ":MODE ENCLosure1", ":MODE ENCLosure2", ":MODE ENCLosure3", ":MODE FREE", ":MODE OFF" },
                    File.ReadAllLines(file).Where(l => l.StartsWith(":MODE ")));

                using (File.Open(file, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    app.Click("Btn_Curr_Save_Click", file);
                }
                Assert.Contains(file, app.Messages.Last());
                Assert.True(app.Get<Button>("Btn_Curr_Save").Enabled);
            }
        }

        [Fact]
        public void LoadNetworkSendsTheFileSettings()
        {
            using (AppSession app = new AppSession())
            {
                Connect(app, "ST5540");
                string file = app.Write("network.bakn", "G\r\nST5540\r\n0\r\n:NETWork G\r\n:EQUipment CLASS2\r\n0\r\n" +
                    ":MODE TOUCh1\r\n:CONFigure:RANGe HOLD3\r\n:MODE OFF");

                // This file has the model first, in the panel layout, so it is expected to be
                // refused as the wrong file.
                app.Click("Btn_Curr_Load_Click", app.Write("wrong.bakn", "ST5540\r\nA"));
                app.Click("Btn_Curr_Load_Click", file);

                Assert.Equal("Wrong file.", app.Messages.First());
                Assert.Equal("Restore successful.", app.Messages.Last());
                // The stub stores values in upper case, so these reads match the file's G and
                // HOLD3 as written.
                Assert.Equal("G", app.Query(":NETWork?"));
                Assert.Equal("HOLD3", app.Query(":CONFigure:RANGe?"));
            }
        }

        [Fact]
        public void MisjudgeCheckReportsAPanelSlotAndPassesACleanNetwork()
        {
            using (AppSession app = new AppSession())
            {
                // The two files differ only in the lower judgement of limit 0: OFF in the panel
                // file makes slot 4 a reported ENCLOSURE1, and ON in the network file leaves
                // nothing to report. The check runs with no instrument connected.
                string panel = app.Write("panel.bakp", "ST5540\r\n0\r\n:MODE ENCLosure1\r\n:CONFigure:COMParator 5.000E-03,1.000E-01\r\n" +
                    ":CONFigure:COMParator:LOWer OFF,ON\r\n:CONFigure:CURRent AC\r\n:CONFigure:RANGe AUTO\r\n:SYSTem:SAVE 4\r\n:MODE OFF");
                string network = app.Write("network.bakn", "A\r\nST5540\r\n0\r\n:MODE ENCLosure1\r\n:CONFigure:COMParator 5.000E-03,1.000E-01\r\n" +
                    ":CONFigure:COMParator:LOWer ON,ON\r\n:CONFigure:CURRent AC\r\n:CONFigure:RANGe AUTO\r\n:MODE OFF");

                app.Click("Menu_MisjudgeCheck_Click", panel);
                app.Click("Menu_MisjudgeCheck_Click", network);

                // A panel entry carries the slot number from the SAVE line after its block, and
                // the mode is shown in upper case.
                Assert.Equal("panel.bakp\r\n\r\nFollowing is not good.\r\n\r\nNo.4 : ENCLOSURE1\r\n\r\nPlease check mode list in manual.", app.Messages[0]);
                Assert.Equal("network.bakn\r\n\r\nALL GOOD!", app.Messages[1]);
            }
        }

        [Fact]
        public void VersionNamesTheApplicationVersion()
        {
            using (AppSession app = new AppSession())
            {
                // Runs with nothing connected; only the version line is asserted.
                app.Click("Menu_Version_Click");

                Assert.Contains("Application version : V1.02", app.Messages.Single());
            }
        }
    }
}
