// Stand-in for FoxLearn.License.ComputerInfo: an id derived from this machine.
using System;
using System.Security.Cryptography;
using System.Text;

namespace FoxLearn.License
{
    public static class ComputerInfo
    {
        /// <summary>
        /// The first 10 bytes of a SHA-256 hash of the machine name, user name and OS version,
        /// as five hex groups, e.g. "1A2B-3C4D-5E6F-7081-92A3".
        /// </summary>
        public static string GetComputerId()
        {
            string source = Environment.MachineName + "|" + Environment.UserName + "|" + Environment.OSVersion.VersionString;
            string hex = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(source)));
            StringBuilder id = new StringBuilder();
            for (int i = 0; i < 20; i += 4)
            {
                if (id.Length > 0)
                {
                    id.Append('-');
                }
                id.Append(hex, i, 4);
            }
            return id.ToString();
        }
    }
}
