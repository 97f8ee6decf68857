// Stand-in for the attendance terminal SDK's CZKEMClass (zkemkeeper): each terminal is a folder AttendanceDevices/<ip> under the working directory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace zkemkeeper
{
    /// <summary>
    /// A terminal at an IP address exists when the folder AttendanceDevices/&lt;ip&gt; exists. Its general
    /// log is GLog.txt (one punch a line: "EnrollNumber,yyyy-MM-dd HH:mm:ss[,VerifyMode[,InOutMode]]"),
    /// its users are Users.txt ("EnrollNumber,Name,Password,Privilege,Enabled").
    /// </summary>
    public class CZKEMClass
    {
        string folder;
        Queue<string[]> log;
        int lastError;

        /// <summary>
        /// Port is not used here, and the stub only checks that the folder exists; the SDK's
        /// Connect_Net opens a network connection to the terminal at that address and port.
        /// </summary>
        public bool Connect_Net(string IPAdd, int Port)
        {
            string dir = Path.Combine(Directory.GetCurrentDirectory(), "AttendanceDevices", IPAdd ?? "");
            folder = !string.IsNullOrEmpty(IPAdd) && Directory.Exists(dir) ? dir : null;
            lastError = folder == null ? -1 : 0;
            return folder != null;
        }

        public void Disconnect()
        {
            folder = null;
            log = null;
        }

        public void GetLastError(ref int dwErrorCode)
        {
            dwErrorCode = lastError;
        }

        /// <summary>
        /// bFlag is ignored here and the call only reports whether a folder is connected; in the
        /// SDK, EnableDevice with false locks the terminal against user input and true unlocks it.
        /// </summary>
        public bool EnableDevice(int dwMachineNumber, bool bFlag)
        {
            return Connected();
        }

        public bool RefreshData(int dwMachineNumber)
        {
            return Connected();
        }

        /// <summary>Reads the general log into memory; false with error 0 when it is empty.</summary>
        public bool ReadGeneralLogData(int dwMachineNumber)
        {
            if (!Connected()) return false;
            string file = Path.Combine(folder, "GLog.txt");
            var lines = File.Exists(file) ? File.ReadAllLines(file).Where(l => l.Trim().Length > 0) : Enumerable.Empty<string>();
            log = new Queue<string[]>(lines.Select(l => l.Split(',')));
            lastError = 0;
            return log.Count > 0;
        }

        public bool SSR_GetGeneralLogData(int dwMachineNumber, out string dwEnrollNumber, out int dwVerifyMode, out int dwInOutMode,
            out int dwYear, out int dwMonth, out int dwDay, out int dwHour, out int dwMinute, out int dwSecond, ref int dwWorkCode)
        {
            dwEnrollNumber = "";
            dwVerifyMode = dwInOutMode = dwYear = dwMonth = dwDay = dwHour = dwMinute = dwSecond = 0;
            if (log == null || log.Count == 0) return false;
            string[] p = log.Dequeue();
            DateTime t = DateTime.ParseExact(p[1].Trim(), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            dwEnrollNumber = p[0].Trim();
            dwVerifyMode = p.Length > 2 ? int.Parse(p[2]) : 1;
            dwInOutMode = p.Length > 3 ? int.Parse(p[3]) : 0;
            dwYear = t.Year; dwMonth = t.Month; dwDay = t.Day;
            dwHour = t.Hour; dwMinute = t.Minute; dwSecond = t.Second;
            return true;
        }

        public bool ClearGLog(int dwMachineNumber)
        {
            if (!Connected()) return false;
            File.WriteAllText(Path.Combine(folder, "GLog.txt"), "");
            return true;
        }

        /// <summary>Adds or replaces the user with this enroll number.</summary>
        public bool SSR_SetUserInfo(int dwMachineNumber, string dwEnrollNumber, string Name, string Password, int Privilege, bool Enabled)
        {
            if (!Connected() || string.IsNullOrEmpty(dwEnrollNumber)) return false;
            string file = Path.Combine(folder, "Users.txt");
            var users = File.Exists(file) ? File.ReadAllLines(file).Where(l => l.Split(',')[0] != dwEnrollNumber).ToList() : new List<string>();
            users.Add(string.Join(",", dwEnrollNumber, (Name ?? "").Replace(",", " "), Password ?? "", Privilege, Enabled ? 1 : 0));
            File.WriteAllLines(file, users);
            return true;
        }

        bool Connected()
        {
            lastError = folder == null ? -1 : 0;
            return folder != null;
        }
    }
}
