// Stand-in for FoxLearn.License.KeyManager. The key algorithm of the library is not available,
// so this stand-in accepts no product key: ValidKey and DisassembleKey always answer false.
// The licence file is read and written as lines "Name=Value".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace FoxLearn.License
{
    public class KeyManager
    {
        private readonly string computerId;

        public KeyManager(string computerId)
        {
            this.computerId = computerId;
        }

        /// <summary>
        /// Always false: no key can be checked against computerId without the library's
        /// algorithm, and the licence check must never pass on a guess.
        /// </summary>
        public bool ValidKey(ref string productKey)
        {
            return false;
        }

        /// <summary>
        /// Always false, for the same reason as ValidKey; kv is left as it is.
        /// </summary>
        public bool DisassembleKey(string productKey, ref KeyValuesClass kv)
        {
            return false;
        }

        /// <summary>
        /// Returns -1 when the file does not exist, 1 when it cannot be read, otherwise 0 with
        /// the stored fields in license.
        /// </summary>
        public int LoadSuretyFile(string path, ref LicenseInfo license)
        {
            if (!File.Exists(path))
            {
                return -1;
            }

            string[] lines;
            try
            {
                lines = File.ReadAllLines(path);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return 1;
            }

            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (string line in lines)
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                {
                    values[line.Substring(0, separator)] = line.Substring(separator + 1);
                }
            }

            license = new LicenseInfo
            {
                ProductKey = Field(values, "ProductKey"),
                FullName = Field(values, "FullName"),
                Day = Number(values, "Day"),
                Month = Number(values, "Month"),
                Year = Number(values, "Year")
            };
            return 0;
        }

        /// <summary>
        /// Writes the licence fields to path; false when the file cannot be written.
        /// </summary>
        public bool SaveSuretyFile(string path, LicenseInfo license)
        {
            string[] lines =
            {
                "ComputerId=" + computerId,
                "ProductKey=" + license.ProductKey,
                "FullName=" + license.FullName,
                "Day=" + license.Day.ToString(CultureInfo.InvariantCulture),
                "Month=" + license.Month.ToString(CultureInfo.InvariantCulture),
                "Year=" + license.Year.ToString(CultureInfo.InvariantCulture)
            };
            try
            {
                File.WriteAllLines(path, lines);
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }
        }

        private static string Field(Dictionary<string, string> values, string name)
        {
            string value;
            return values.TryGetValue(name, out value) ? value : string.Empty;
        }

        private static int Number(Dictionary<string, string> values, string name)
        {
            int number;
            return int.TryParse(Field(values, name), NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number : 0;
        }
    }
}
