namespace IxtaBex.ApplicationLogic.Utility
{
    /// <summary>
    /// Attendance terminals of model C, reached through the terminal SDK's CZKEMClass; one connection
    /// for the whole application.
    /// </summary>
    public static class AttendanceClassModelC
    {
        public static zkemkeeper.CZKEMClass axCZKEM1 = new zkemkeeper.CZKEMClass();
        public static bool bIsConnected = false;
        public static int iMachineNumber = 1;
        public static int idwErrorCode = 0;

        /// <summary>Connects to the terminal at the address and port (dropping an earlier connection).</summary>
        public static bool IsDeviceConnected(string ipAddress, int port)
        {
            if (bIsConnected)
            {
                axCZKEM1.Disconnect();
                bIsConnected = false;
            }

            idwErrorCode = 0;
            bIsConnected = axCZKEM1.Connect_Net(ipAddress, port);
            if (!bIsConnected)
            {
                axCZKEM1.GetLastError(ref idwErrorCode);
            }
            return bIsConnected;
        }
    }
}
