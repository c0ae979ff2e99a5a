// Stand-in for FoxLearn.License's licence types: LicenseType, LicenseInfo and KeyValuesClass.
using System;

namespace FoxLearn.License
{
    public enum LicenseType
    {
        FULL,
        TRIAL
    }

    /// <summary>
    /// What the licence file stores.
    /// </summary>
    public class LicenseInfo
    {
        public string ProductKey { get; set; }
        public string FullName { get; set; }
        public int Day { get; set; }
        public int Month { get; set; }
        public int Year { get; set; }
    }

    /// <summary>
    /// What a product key holds once taken apart.
    /// </summary>
    public class KeyValuesClass
    {
        public LicenseType Type { get; set; }
        public DateTime Expiration { get; set; }
    }
}
