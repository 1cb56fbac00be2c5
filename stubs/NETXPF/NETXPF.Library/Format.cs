// Stand-in for the NETXPF library: number formatting.
using System;

namespace NETXPF.Library
{
    public static class Format
    {
        /// <summary>The value written with that many significant digits.</summary>
        public static string FormatSigDigits(double value, int digits)
        {
            if (value == 0 || double.IsNaN(value) || double.IsInfinity(value))
                return value.ToString();
            int decimals = digits - 1 - (int)Math.Floor(Math.Log10(Math.Abs(value)));
            if (decimals >= 0)
                return Math.Round(value, Math.Min(decimals, 15)).ToString("F" + decimals);
            double scale = Math.Pow(10, -decimals);
            return (Math.Round(value / scale) * scale).ToString("F0");
        }
    }
}
