/*
 * Checks the rules behind the jobs, using files written into the session folder and, where an
 * instrument is needed, a stub started with a chosen state. The misjudge tests need no connection
 * and read their outcome from a single message box. The save and load checks send each blocking
 * setting straight over the program's link, click a job and compare the first line of each
 * message.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace ST5540BackUpApp.Tests
{
    /// <summary>
    /// The rules that the jobs rest on: the misjudge windows, the modes a network backup visits,
    /// the ST5541 branch and the instrument checks before a save or load.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void MisjudgeWindowsFollowCurrentKindRangeAndLowerJudgement()
        {
            using (AppSession app = new AppSession())
            {
                // A network file, so reported modes appear by name, without a slot number.
                string file = app.Write("rules.bakn", "B1\r\nST5540\r\n0\r\n" +
                    // ACPEAK HOLD2 window 0.0008..0.01 holds 0.008: reported.
                    ":MODE EARTh\r\n:CONFigure:COMParator 8.000E-03,1.000E-01\r\n:CONFigure:COMParator:LOWer OFF,OFF\r\n:CONFigure:CURRent ACPEAK\r\n:CONFigure:RANGe HOLD2\r\n" +
                    // AC HOLD2 window 0.0004..0.005 does not.
                    ":MODE ENCLosure1\r\n:CONFigure:COMParator 8.000E-03,1.000E-01\r\n:CONFigure:COMParator:LOWer OFF,OFF\r\n:CONFigure:CURRent AC\r\n:CONFigure:RANGe HOLD2\r\n" +
                    // No current line: judged as ACDC, and the DC limit in HOLD4 0.000004..0.00005 is reported.
                    ":MODE PATient1\r\n:CONFigure:COMParator:AC 1.000E-01,1.000E-01\r\n:CONFigure:COMParator:LOWerAC OFF,OFF\r\n" +
                    ":CONFigure:COMParator:DC 1.000E-05,1.000E-01\r\n:CONFigure:COMParator:LOWerDC OFF,OFF\r\n:CONFigure:RANGe HOLD4\r\n" +
                    // Limit 0 in the window has its lower judgement ON; limit 1 is off but outside.
                    ":MODE ENCLosure2\r\n:CONFigure:COMParator 1.000E-02,1.000E-01\r\n:CONFigure:COMParator:LOWer ON,OFF\r\n:CONFigure:CURRent DC\r\n:CONFigure:RANGe AUTO\r\n" +
                    ":MODE OFF");

                app.Click("Menu_MisjudgeCheck_Click", file);

                // The blank lines around the pair show that EARTH and PATIENT1 are the only
                // entries, so ENCLOSURE1 and ENCLOSURE2 passed.
                Assert.Contains("\r\n\r\nEARTH\r\nPATIENT1\r\n\r\n", app.Messages.Single());
            }
        }

        [Fact]
        public void MisjudgeOnST5541JudgesThePlainLimitsAndNamesTheSlot()
        {
            using (AppSession app = new AppSession())
            {
                // Each block ends with a SAVE line, whose number names the slot in the report.
                string file = app.Write("st5541.bakp", "ST5541\r\n0\r\n" +
                    // ST5541 has no AC or DC limits: these lines are not judged.
                    ":MODE TOUCh1\r\n:CONFigure:COMParator 1.000E-01,1.000E-01\r\n:CONFigure:COMParator:LOWer OFF,OFF\r\n" +
                    ":CONFigure:COMParator:AC 2.000E-02,2.000E-02\r\n:CONFigure:COMParator:LOWerAC OFF,OFF\r\n:CONFigure:CURRent AC\r\n:CONFigure:RANGe AUTO\r\n" +
                    ":SYSTem:SAVE 1\r\n:MODE OFF\r\n" +
                    ":MODE TOUCh2\r\n:CONFigure:COMParator 1.000E-01,2.000E-02\r\n:CONFigure:COMParator:LOWer ON,OFF\r\n:CONFigure:CURRent AC\r\n:CONFigure:RANGe AUTO\r\n" +
                    ":SYSTem:SAVE 2\r\n:MODE OFF");

                app.Click("Menu_MisjudgeCheck_Click", file);

                // The blank line before No.2 shows that slot 1 was not reported, so its AC limit
                // 0.02 with lower judgement OFF played no part.
                Assert.Contains("\r\n\r\nNo.2 : TOUCH2\r\n\r\n", app.Messages.Single());
            }
        }

        [Fact]
        public void MisjudgeRefusesFilesOfAnotherKind()
        {
            using (AppSession app = new AppSession())
            {
                // The extension is checked first; the two files with a known extension are then
                // refused on their model line, which is the first line of a .bakp and the second
                // of a .bakn.
                app.Click("Menu_MisjudgeCheck_Click", app.Write("notes.txt", "ST5540"));
                app.Click("Menu_MisjudgeCheck_Click", app.Write("other.bakp", "ST5600"));
                app.Click("Menu_MisjudgeCheck_Click", app.Write("other.bakn", "A\r\nST5600"));

                Assert.Equal(new[] { "Incorrect format.\r\nPlease choose .bakn or .bakp file.", "Wrong file.", "Wrong file." }, app.Messages);
            }
        }

        [Fact]
        public void NetworkBackupOfST5541VisitsTheModesOfItsClassAndType()
        {
            using (AppSession app = new AppSession())
            {
                // The stub runs the ST5541 state first, and the added lines then replace its
                // network, class and type, since a later line overwrites the value stored under
                // the same header.
                string state = app.Write("state.txt", File.ReadAllText(Path.Combine(AppSession.Stubs, "ST5541.txt")) +
                    ":NETWork B1\n:EQUipment CLASS2\n:EQUipment:TYPE BF\n");
                app.StartInstrument("ST5541", state);
                app.Click("Btn_Connect_Click");
                string file = Path.Combine(app.Folder, "network.bakn");

                app.Click("Btn_Curr_Save_Click", file);

                string[] lines = File.ReadAllLines(file);
                // The header lines are the network, the model, then 0.
                Assert.Equal(new[] { "B1", "ST5541", "0" }, lines.Take(3));
                Assert.Equal(new[] { ":MODE ENCLosure1", ":MODE ENCLosure2", ":MODE PATient1", ":MODE PATient3", ":MODE PAUXiliary", ":MODE FREE", ":MODE OFF" },
                    lines.Where(l => l.StartsWith(":MODE ")));
                // The ST5541 backup must leave out the AC comparator and switch settings.
                Assert.DoesNotContain(lines, l => l.StartsWith(":CONFigure:COMParator:AC") || l.StartsWith(":CONFigure:SWITch"));
                Assert.Equal("Backup successful.", app.Messages.Last());
            }
        }

        [Fact]
        public void SaveAndLoadCheckTheInstrumentSettingsFirst()
        {
            using (AppSession app = new AppSession())
            {
                // Settings are sent straight to the stub through the program's link. No paths are
                // queued, so a file dialog would stay unanswered, and each job is expected to stop
                // at its check first.
                app.StartInstrument("ST5540");
                app.Click("Btn_Connect_Click");
                Communication comm = app.Get<Communication>("comm");

                comm.SendMsg(":HEADer ON");
                app.Click("Btn_Save_Click");
                comm.SendMsg(":HEADer OFF");
                comm.SendMsg(":MODE EARTh");
                app.Click("Btn_Load_Click");
                comm.SendMsg(":MODE OFF");
                comm.SendMsg(":SYSTem:POLarity NOINTERRUPT");
                app.Click("Btn_Curr_Load_Click");
                comm.SendMsg(":SYSTem:MODE WV");
                app.Click("Btn_Curr_Save_Click");
                comm.SendMsg(":SYSTem:MODE LC");
                comm.SendMsg(":NETWork OFF");
                app.Click("Btn_Curr_Save_Click");

                // Only the first line of each message is compared, since Split('\r') drops
                // whatever follows it.
                Assert.Equal(new[] { "Header setting is ON.", "Mode is selected.", "Polarity switching is set to Nointerrupt.", "System mode is wrong.", "Network is OFF." },
                    app.Messages.Select(m => m.Split('\r')[0]));
            }
        }
    }
}
