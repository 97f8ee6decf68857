/*
 * Imports a set of native functions from FKAttend.dll and keeps two static fields, an open flag
 * and a handle index, shared by every caller in the process. It also loads one active device's
 * connection settings from DeviceSettings into a seven-slot string array. Each imported function
 * except FK_ConnectNet takes a handle index as its first argument.
 */
using IxtaBex.ApplicationLogic.DatabaseLayer;
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;

namespace IxtaBex.ApplicationLogic.Utility
{
    public class AttendanceClass
    {
        [DllImport("FKAttend.dll")]
        public static extern int FK_ConnectNet(int anMachineNo, string astrIpAddress, int anNetPort, int anTimeOut, int anProtocolType, int anNetPassword, int anLicense);

        [DllImport("FKAttend.dll")]
        public static extern void FK_DisConnect(int anHandleIndex);

        [DllImport("FKAttend.dll")]
        public static extern int FK_EnableDevice(int anHandleIndex, byte anEnableFlag);

        [DllImport("FKAttend.dll")]
        public static extern int FK_SetUserName(int anHandleIndex, int anEnrollNumber, string astrUserName);

        [DllImport("FKAttend.dll")]
        public static extern int FK_LoadGeneralLogData(int anHandleIndex, int anReadMark);

        [DllImport("FKAttend.dll")]
        public static extern int FK_GetGeneralLogData(int anHandleIndex, ref int apnEnrollNumber, ref int apnVerifyMode, ref int apnInOutMode, ref DateTime apnDateTime);

        [DllImport("FKAttend.dll")]
        public static extern int FK_EmptyGeneralLogData(int anHandleIndex);

        public static bool gbOpenFlag = false;
        public static int gnCommHandleIndex = 0;

        public static string[] ExtractAttendanceDeviceParameters(string deviceId)
        {
            //DeviceId, LicenseNo, IpAddress, PortNumber, DevicePassword, TimeOut, DeviceModel
            string sql = string.Empty;
            // The slots follow the column order given in the comment above.
            string[] parameters = new string[7];

            // Only devices with Status = 1 match; inactive or unknown ids fall to the else branch.
            sql = @"SELECT * FROM DeviceSettings WHERE DeviceId=@DeviceId AND Status=1;";
            using (SqlCommand cmd = new SqlCommand(sql))
            {
                cmd.Parameters.AddWithValue("@DeviceId", deviceId);
                using (System.Data.DataTable dt = DatabaseOperationClass.GetDataTable(cmd))
                {
                    // Only the first row is used.
                    if (dt.Rows.Count > 0)
                    {
                        parameters[0] = dt.Rows[0]["DeviceId"].ToString();
                        parameters[1] = dt.Rows[0]["LicenseNumber"].ToString();
                        parameters[2] = dt.Rows[0]["IPAddress"].ToString();
                        parameters[3] = dt.Rows[0]["PortNumber"].ToString();
                        parameters[4] = dt.Rows[0]["DevicePassword"].ToString();
                        parameters[5] = dt.Rows[0]["TimeOut"].ToString();
                        parameters[6] = dt.Rows[0]["DeviceModel"].ToString();
                        return parameters;
                    }
                    else
                    {
                        // On a miss, only [0] is set, to the text "NULL" rather than a null
                        // reference; the other slots stay null, so callers should test [0].
                        parameters[0] = "NULL";
                        return parameters;
                    }
                }
            }
        }
    }
}
