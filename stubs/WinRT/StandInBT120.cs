// Stand-in BT120 device, behind the stand-in Bluetooth LE API of WinRT.cs: it answers the text
// commands BT120 sends from its identity and stored records, which it reads from its device file
// at every command. The NORVELOR_BLE_DEVICES setting (environment variable) lists the device files,
// separated by ';'. A device is on, in range and answering while its file exists.
//
// Device file: one item a line, '#' starts a comment, fields of a record separated by ','.
//   address 00:11:22:33:44:55        Bluetooth address
//   idn Telbetor,BT-120,SN,1.00,A,0  the six fields answering *idn?
//   string 1,Bank A                  a string: index, name (and up to 10 more fields)
//   meter-ohm f1,f2,f3,f4,f5,f6      a meter impedance record (impedance f3, voltage f4,
//                                    temperature f5, time f6)
//   meter-va f1,...,f6               a meter V/A record (type f3, value f4, subvalue f5, time f6)
//   string-va 1 f1,...,f6            a V/A record of string 1
//   round 1 f1,R1,f3,f4,f5,f6        a round of string 1 named R1 (impedance f4, time f6)
//   string-ohm 1 1 f1,...,f6         an impedance record of string 1, round 1
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Windows.Devices.Bluetooth
{
    internal class StandInBT120
    {
        public static readonly Guid Service = new Guid("0000ff00-0000-1000-8000-00805f9b34fb");
        public static readonly Guid WriteCharacteristic = new Guid("0000ff02-0000-1000-8000-00805f9b34fb");
        public static readonly Guid ReadCharacteristic = new Guid("0000ff01-0000-1000-8000-00805f9b34fb");
        const int NotificationSize = 20;

        public string FileName;
        public ulong Address;
        public Action<byte[]> Notify;
        private List<byte> _command = new List<byte>();

        public bool IsOn
        {
            get { return File.Exists(FileName); }
        }

        public static List<StandInBT120> InRange()
        {
            List<StandInBT120> devices = new List<StandInBT120>();
            string setting = Environment.GetEnvironmentVariable("NORVELOR_BLE_DEVICES") ?? "";
            foreach (string fileName in setting.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                try
                {
                    StandInBT120 device = new StandInBT120 { FileName = fileName };
                    foreach (string[] item in device.Items())
                    {
                        if (item[0] == "address")
                        {
                            device.Address = Convert.ToUInt64(item[1].Replace(":", ""), 16);
                        }
                    }
                    devices.Add(device);
                }
                catch (IOException)
                {
                }
            }
            return devices;
        }

        /// <summary>
        /// The lines of the device file as keyword and rest.
        /// </summary>
        private List<string[]> Items()
        {
            List<string[]> items = new List<string[]>();
            foreach (string line in File.ReadAllLines(FileName))
            {
                string text = line.Trim();
                if (text.Length == 0 || text.StartsWith("#"))
                {
                    continue;
                }
                int space = text.IndexOf(' ');
                items.Add(space < 0 ? new string[] { text, "" } : new string[] { text.Substring(0, space), text.Substring(space + 1).Trim() });
            }
            return items;
        }

        /// <summary>
        /// Takes the bytes written to the write characteristic; each command ending with CR LF is
        /// answered through Notify. False when the device is off.
        /// </summary>
        public bool Write(byte[] data)
        {
            if (!IsOn)
            {
                return false;
            }
            lock (_command)
            {
                _command.AddRange(data);
                if (_command.Count < 2 || _command[_command.Count - 2] != '\r' || _command[_command.Count - 1] != '\n')
                {
                    return true;
                }
                string command = Encoding.ASCII.GetString(_command.ToArray()).TrimEnd('\r', '\n');
                _command.Clear();
                string reply = Answer(command);
                if (reply != null && Notify != null)
                {
                    byte[] bytes = Encoding.ASCII.GetBytes(reply + "\r\n");
                    Action<byte[]> notify = Notify;
                    Task.Run(() =>
                    {
                        for (int i = 0; i < bytes.Length; i += NotificationSize)
                        {
                            notify(bytes.Skip(i).Take(NotificationSize).ToArray());
                        }
                    });
                }
                return true;
            }
        }

        /// <summary>
        /// The reply to one command, or null for a command the device doesn't know.
        /// </summary>
        private string Answer(string command)
        {
            List<string[]> items = Items();
            string[] words = command.Split(' ');
            string[] args = words.Length > 1 ? words[1].Split(',') : new string[0];
            switch (words[0].ToUpperInvariant())
            {
                case "*IDN?":
                    return Values(items, "idn").FirstOrDefault();
                case "MEMORY:DATA:STRING?":
                    List<string> strings = Values(items, "string");
                    // A string takes 12 fields: index as STR<n>, name and 10 more.
                    return "STRLIST," + strings.Count + "," + string.Concat(strings.Select(s =>
                    {
                        List<string> fields = s.Split(',').ToList();
                        fields[0] = "STR" + fields[0];
                        while (fields.Count < 12)
                        {
                            fields.Add("");
                        }
                        return "," + string.Join(",", fields.Take(12));
                    }));
                case "MEMORY:DATA:REC:METER:IMPEDANCE?":
                    return Records("RECMETOHM", Values(items, "meter-ohm"));
                case "MEMORY:DATA:REC:METER:VA?":
                    return Records("RECMETVA", Values(items, "meter-va"));
                case "MEMORY:DATA:REC:STRING:VA?":
                    return Records("RECSTRVA," + args[0], Values(items, "string-va", args[0]));
                case "MEMORY:DATA:ROUND?":
                    return Records("ROUNDLIST," + args[0], Values(items, "round", args[0]));
                case "MEMORY:DATA:REC:STRING:IMPEDANCE?":
                    return Records("RECSTROHM," + args[0] + "," + args[1], Values(items, "string-ohm", args[0], args[1]));
            }
            return null;
        }

        /// <summary>
        /// The records of one kind, for the given string and round numbers when the kind has them.
        /// </summary>
        private static List<string> Values(List<string[]> items, string keyword, params string[] numbers)
        {
            List<string> values = new List<string>();
            foreach (string[] item in items.Where(i => i[0] == keyword))
            {
                string[] parts = item[1].Split(new char[] { ' ' }, numbers.Length + 1);
                if (parts.Length == numbers.Length + 1 && parts.Take(numbers.Length).SequenceEqual(numbers))
                {
                    values.Add(parts[numbers.Length]);
                }
            }
            return values;
        }

        private static string Records(string head, List<string> records)
        {
            return head + "," + records.Count + string.Concat(records.Select(r => "," + r));
        }
    }
}
