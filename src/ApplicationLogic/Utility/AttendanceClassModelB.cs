using System;
using System.Runtime.InteropServices;

namespace IxtaBex.ApplicationLogic.Utility
{
    /// <summary>
    /// Attendance terminals of model B: the same FKAttend library as model A (AttendanceClass), with the
    /// connection handle kept here and the machine number of a log record read as unsigned.
    /// </summary>
    public static class AttendanceClassModelB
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
        public static extern int FK_GetGeneralLogData(int anHandleIndex, ref uint apnEnrollNumber, ref int apnVerifyMode, ref int apnInOutMode, ref DateTime apnDateTime);

        [DllImport("FKAttend.dll")]
        public static extern int FK_EmptyGeneralLogData(int anHandleIndex);

        /// <summary>The handle FK_ConnectNet returned (above zero when connected).</summary>
        public static int nCommHandleIndex = 0;
    }
}
