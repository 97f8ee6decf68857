// Stand-in for the maker's licence library (licence part): it always refuses, no key can ever match.
using System;

namespace LicenseGenerator
{
    public static class GenerateLicense
    {
        // Returns a fresh random value on every call, never empty and never one of the library's
        // error texts, so it equals no stored or typed key and the licence check stays in force.
        public static string GetLicense(string cvi, string productType, string dllKey)
        {
            return "refused-" + Guid.NewGuid().ToString("N");
        }
    }
}
