using System;
using System.Collections.Generic;
using System.Globalization;

namespace VelriFen.Globals
{
    /// <summary>
    /// 从DTU上报的GPS字符串中取纬度和经度（度，南纬、西经为负）。
    /// </summary>
    public static class GPSStrExtension
    {
        /// <summary>
        /// From an NMEA RMC sentence, e.g.
        /// "$GPRMC,092750.000,A,5321.6802,N,00630.3372,W,0.02,31.66,280511,,,A*43" gives
        /// 53.361337, -6.505620. False when there is no RMC sentence or its status is not A.
        /// </summary>
        public static bool GetGPSWeiduAndJingdu(this string gps, ref double lat, ref double lng)
        {
            List<string> f = GetNmeaFields(gps, "RMC");
            if (f == null || f.Count < 7 || f[2] != "A")
                return false;
            return ParseLatLng(f[3], f[4], f[5], f[6], ref lat, ref lng);
        }

        /// <summary>
        /// From an NMEA GGA sentence, e.g.
        /// "$GPGGA,092750.000,5321.6802,N,00630.3372,W,1,8,1.03,61.7,M,55.2,M,,*76". False when
        /// there is no GGA sentence or its fix quality is 0.
        /// </summary>
        public static bool GetGPSWeiduAndJingdu660(this string gps, ref double lat, ref double lng)
        {
            List<string> f = GetNmeaFields(gps, "GGA");
            if (f == null || f.Count < 7 || f[6] == "" || f[6] == "0")
                return false;
            return ParseLatLng(f[2], f[3], f[4], f[5], ref lat, ref lng);
        }

        private static List<string> GetNmeaFields(string gps, string sentence)
        {
            if (gps == null)
                return null;
            int idx = gps.IndexOf(sentence + ",");
            if (idx < 0)
                return null;
            string s = gps.Substring(idx);
            int end = s.IndexOfAny(new char[] { '*', '\r', '\n', '$' });
            if (end >= 0)
                s = s.Substring(0, end);
            return new List<string>(s.Split(','));
        }

        /// <summary>ddmm.mmmm / dddmm.mmmm to degrees.</summary>
        private static bool ParseLatLng(string sLat, string ns, string sLng, string ew, ref double lat, ref double lng)
        {
            double a, b;
            if (!double.TryParse(sLat, NumberStyles.Float, CultureInfo.InvariantCulture, out a)
                || !double.TryParse(sLng, NumberStyles.Float, CultureInfo.InvariantCulture, out b))
                return false;
            lat = Math.Floor(a / 100) + (a % 100) / 60;
            lng = Math.Floor(b / 100) + (b % 100) / 60;
            if (ns == "S") lat = -lat;
            if (ew == "W") lng = -lng;
            return true;
        }
    }
}
