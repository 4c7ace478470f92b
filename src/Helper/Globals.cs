using System;
using System.IO;
using System.Net;
using System.Net.Http;

namespace Send2Phone.Helper {
    class Globals {
        /// <summary>
        /// Byte limits in decimal units: 2,000,000 bytes is 2 MB, not 2 MiB.
        /// </summary>
        public const int MAX_SIZE_LITE_REG = 2000000; // 2 MB
        public const int MAX_SIZE_REG = 100000000; // 100 MB


        //web server config; the user name and password are taken from the environment
        private static readonly String user = Environment.GetEnvironmentVariable("SEND2PHONE_DB_USER");
        private const String database = "push";
        private static readonly String password = Environment.GetEnvironmentVariable("SEND2PHONE_DB_PASSWORD");
        private const String port = "3306";

        public static String GetServer() {
            String ipString = String.Empty;
            var host = Dns.GetHostEntry(Dns.GetHostName());
            // Keeps the last IPv4 address in the list, not the first. Returns an empty string when
            // the host has none.
            foreach (IPAddress ip in host.AddressList) {
                if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) {
                    ipString = ip.ToString();
                }
            }
            return ipString;
        }

        public static String GetConnString() {
            return "server=" + GetServer() + ";user=" + user + ";database=" + database + ";port=" + port + ";password=" + password + ";";
        }


        //must be same as in web server config
        public static String getWebServerPath() {
            return "https://send2phone.example/uploads/";
        }

        //address of the relay server that carries the tasks
        public static String getRelayServerPath() {
            return "wss://send2phone.example/relay";
        }


        //get path for download
        public static String personalPath() {
            // Only the first line is used. An empty file throws IndexOutOfRangeException and a
            // missing one throws FileNotFoundException.
            return File.ReadAllLines(Path.Combine(AbCommons.Helper.ApplicationHelper.GetApplicationLocalAppDataPath(App.AppInformation), "Data", "DLPath.txt"))[0];
        }

    }
}
