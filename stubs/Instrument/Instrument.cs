using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ST5540BackUpApp.Stubs
{
    /// <summary>
    /// Stand-in for an ST5540 or ST5541 leakage current tester, not the instrument itself: it keeps
    /// settings as header and value, as far as ST5540BackUpApp reads and writes them, and answers
    /// on standard input and output, which socat joins to the app's serial link. A command line ends
    /// with LF, CR LF or CR; a reply ends with CR LF.
    ///
    /// Usage: Instrument.exe STATE_FILE IDENTITY
    /// STATE_FILE holds command lines, run in order at start; lines starting with # are comments.
    /// IDENTITY is the *IDN? reply (maker,model,serial,version).
    /// </summary>
    class Instrument
    {
        const int g_CommandError = 32;

        static string g_Identity;
        static int g_Esr = 0;
        static Dictionary<string, string> current = new Dictionary<string, string>();
        static Dictionary<int, Dictionary<string, string>> slots = new Dictionary<int, Dictionary<string, string>>();
        static Dictionary<int, string> names = new Dictionary<int, string>();

        static void Main(string[] args)
        {
            g_Identity = args[1];
            foreach (string line in File.ReadAllLines(args[0]))
            {
                if (!line.StartsWith("#"))
                {
                    Execute(line);
                }
            }

            Stream output = Console.OpenStandardOutput();
            string command;
            while ((command = Console.In.ReadLine()) != null)
            {
                string reply = Execute(command);
                if (reply == null)
                {
                    continue;
                }
                byte[] bytes = System.Text.Encoding.ASCII.GetBytes(reply + "\r\n");
                output.Write(bytes, 0, bytes.Length);
                output.Flush();
            }
        }

        /// <summary>
        /// Runs one command line and returns its reply, or null when it has none. A line that
        /// cannot be taken sets the command-error bit and gets no reply.
        /// </summary>
        static string Execute(string line)
        {
            string header = line;
            string value = "";
            int space = header.IndexOf(' ');
            if (space >= 0)
            {
                value = header.Substring(space + 1);
                header = header.Substring(0, space);
            }
            header = header.ToUpper();

            string reply = null;
            bool ok = true;
            int slot = 0;
            switch (header)
            {
                case "*IDN?":
                    reply = g_Identity;
                    break;
                case "*ESR?":
                    reply = g_Esr.ToString();
                    g_Esr = 0;
                    break;
                case ":SYSTEM:SAVE":
                    ok = ParseSlot(value, out slot);
                    if (ok)
                    {
                        slots[slot] = current.Where(s => !s.Key.StartsWith(":SYSTEM") && s.Key != ":HEADER")
                            .ToDictionary(s => s.Key, s => s.Value);
                    }
                    break;
                case ":SYSTEM:LOAD":
                    ok = ParseSlot(value, out slot) && slots.ContainsKey(slot);
                    if (ok)
                    {
                        foreach (KeyValuePair<string, string> setting in slots[slot])
                        {
                            current[setting.Key] = setting.Value;
                        }
                    }
                    break;
                case ":SYSTEM:FILE?":
                    ok = ParseSlot(value, out slot);
                    reply = slots.ContainsKey(slot) ? "1" : "0";
                    break;
                case ":SYSTEM:FILE:NAME":
                    string[] parts = value.Split(new char[] { ',' }, 2);
                    ok = parts.Length == 2 && ParseSlot(parts[0], out slot);
                    if (ok)
                    {
                        names[slot] = parts[1];
                    }
                    break;
                case ":SYSTEM:FILE:NAME?":
                    ok = ParseSlot(value, out slot) && names.TryGetValue(slot, out reply);
                    break;
                default:
                    if (header.EndsWith("?"))
                    {
                        ok = current.TryGetValue(header.TrimEnd('?'), out reply);
                    }
                    else
                    {
                        ok = header.StartsWith(":") || header.StartsWith("*");
                        if (ok)
                        {
                            current[header] = value.ToUpper();
                        }
                    }
                    break;
            }

            if (!ok)
            {
                g_Esr |= g_CommandError;
                return null;
            }
            return reply;
        }

        static bool ParseSlot(string text, out int slot)
        {
            return int.TryParse(text, out slot) && slot >= 1 && slot <= 30;
        }
    }
}
