/*
 * Converts coordinates from raw GPS to the offset GCJ-02 system and between GCJ-02 and BD-09. It
 * also measures spherical distance and finds the bounding box and centre of a point set. Earth2BD
 * and GPS2BD chain the conversions. transform first shifts a GPS point into GCJ-02 using the
 * polynomial offsets from transformLat and transformLon. bd_encrypt then shifts that result into
 * BD-09. The distance and bounding-box code works on plain doubles and on the PointD and RectD
 * classes at the end, and nothing is cached, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelriFen.Globals
{
    public class GPSCoordir
    {
        /// <summary>
        /// pi is a local copy used only by the GCJ-02 offset code; rad uses Math.PI instead. a is
        /// the semi-major axis and ee the squared eccentricity. transform builds the meridian and
        /// parallel radii from them to turn the metre offsets into degrees.
        /// </summary>
        static double pi = 3.1415926535897932384626;
        static double a = 6378245.0;
        static double ee = 0.00669342162296594323;
        /// <summary>
        /// Sphere radius for GetDistance. It is public and not readonly, so assigning it changes
        /// every later distance.
        /// </summary>
        public static double EARTH_RADIUS = 6378137.0;

        /// <summary>
        /// Scales the coordinates inside the small sine and cosine perturbations of bd_encrypt and
        /// bd_decrypt.
        /// </summary>
        private const double x_pi = 52.35987755982988;

        /// <summary> 转gps</summary>
        /// <param name="wgLat">   纬度</param>
        /// <param name="wgLon">   经度</param>
        /// <param name="latlng">  数组[2]</param>
        public static void transform(double wgLat, double wgLon, double[] latlng)
        {
            // Points outside the box are copied through unchanged, so the output array is always
            // filled. latlng needs at least two slots: [0] for latitude and [1] for longitude.
            if (outOfChina(wgLat, wgLon))
            {
                latlng[0] = wgLat;
                latlng[1] = wgLon;
                return;
            }
            // The offsets are polynomials in the distance from 105°E, 35°N. At exactly that point
            // x and y are 0 and every sine term vanishes, so transformLat gives -100 and
            // transformLon gives 300.
            double dLat = transformLat(wgLon - 105.0, wgLat - 35.0);
            double dLon = transformLon(wgLon - 105.0, wgLat - 35.0);
            double radLat = wgLat / 180.0 * pi;
            double magic = Math.Sin(radLat);
            // magic is 1 − ee·sin²(lat). Dividing by the meridian radius a(1−ee)/magic^1.5, and by
            // the parallel's radius a·cos(lat)/√magic, turns the offsets into radians; ×180/pi
            // then turns them into degrees.
            magic = 1 - ee * magic * magic;
            double sqrtMagic = Math.Sqrt(magic);
            dLat = (dLat * 180.0) / ((a * (1 - ee)) / (magic * sqrtMagic) * pi);
            dLon = (dLon * 180.0) / (a / sqrtMagic * Math.Cos(radLat) * pi);
            latlng[0]=wgLat + dLat;
            latlng[1]=wgLon + dLon;
        }

        /// <summary>
        /// A plain latitude and longitude rectangle, not a border test, so some points outside
        /// China but inside the box still get shifted.
        /// </summary>
        static bool outOfChina(double lat, double lon)
        {
            if (lon < 72.004 || lon > 137.8347)
                return true;
            if (lat < 0.8293 || lat > 55.8271)
                return true;
            return false;
        }

        /// <summary>
        /// x is the longitude offset and y the latitude offset from 105°E, 35°N. The result is a
        /// latitude offset, which transform scales to degrees. The absolute value keeps the square
        /// root defined west of 105°E.
        /// </summary>
        static double transformLat(double x, double y)
        {
            double ret = -100.0 + 2.0 * x + 3.0 * y + 0.2 * y * y + 0.1 * x * y + 0.2 * Math.Sqrt(Math.Abs(x));
            ret += (20.0 * Math.Sin(6.0 * x * pi) + 20.0 * Math.Sin(2.0 * x * pi)) * 2.0 / 3.0;
            ret += (20.0 * Math.Sin(y * pi) + 40.0 * Math.Sin(y / 3.0 * pi)) * 2.0 / 3.0;
            ret += (160.0 * Math.Sin(y / 12.0 * pi) + 320 * Math.Sin(y * pi / 30.0)) * 2.0 / 3.0;
            return ret;
        }

        /// <summary>
        /// Same shape as transformLat but weighted toward x, giving the longitude offset. The
        /// coefficients differ from the latitude series, so the two must not be swapped.
        /// </summary>
        static double transformLon(double x, double y)
        {
            double ret = 300.0 + x + 2.0 * y + 0.1 * x * x + 0.1 * x * y + 0.1 * Math.Sqrt(Math.Abs(x));
            ret += (20.0 * Math.Sin(6.0 * x * pi) + 20.0 * Math.Sin(2.0 * x * pi)) * 2.0 / 3.0;
            ret += (20.0 * Math.Sin(x * pi) + 40.0 * Math.Sin(x / 3.0 * pi)) * 2.0 / 3.0;
            ret += (150.0 * Math.Sin(x / 12.0 * pi) + 300.0 * Math.Sin(x / 30.0 * pi)) * 2.0 / 3.0;
            return ret;
        }
        /// <summary> 弧度=角度*pi/180.0;</summary>
        private static double rad(double d)
        {
            return d * Math.PI / 180.0;
        }
        /// <summary>  获取两点之间的真实距离，返回米</summary>
        /// <param name="lon1">X1</param>
        /// <param name="lat1">Y1</param>
        /// <param name="lon2">X2</param>
        /// <param name="lat2">Y2</param>
        public static double GetDistance(double lon1, double lat1, double lon2, double lat2)
        {            
            // Longitude comes before latitude in this signature, unlike transform and Earth2BD.
            double b1 = rad(lat1);//弧度数
            double b2 = rad(lat2);
            double q1 = rad(lon1);
            double q2 = rad(lon2);

            //计算弧度
            if (b1 < 0) b1 = Math.PI / 2 + Math.Abs(b1);//南半球
            else b1 = Math.PI / 2 - Math.Abs(b1);//北半球
            // Latitude becomes colatitude; both branches equal pi/2 minus the signed latitude. A
            // negative longitude is moved into 0..2pi, and that full-turn shift leaves the sines
            // and cosines below unchanged.
            if (q1 < 0) q1 = Math.PI * 2 - Math.Abs(q1);//西经
            if (b2 < 0) b2 = Math.PI / 2 + Math.Abs(b2);//南半球
            else b2 = Math.PI / 2 - Math.Abs(b2);//北半球
            if (q2 < 0) q2 = Math.PI * 2 - Math.Abs(q2);//西经
            //转换为三位标系中的x\y\z
            double x1 = EARTH_RADIUS * Math.Cos(q1) * Math.Sin(b1);
            double y1 = EARTH_RADIUS * Math.Sin(q1) * Math.Sin(b1);
            double z1 = EARTH_RADIUS * Math.Cos(b1);
            double x2 = EARTH_RADIUS * Math.Cos(q2) * Math.Sin(b2);
            double y2 = EARTH_RADIUS * Math.Sin(q2) * Math.Sin(b2);
            double z2 = EARTH_RADIUS * Math.Cos(b2);

            // Both points sit on a sphere of EARTH_RADIUS, and d is the straight chord between
            // them. The law of cosines on the triangle with the centre gives the central angle,
            // and the arc length is that angle times the radius. Example: two equator points 90°
            // apart have d = R√2, cosValue 0, theta pi/2 and a distance of about 10,018,754 m.
            double d = Math.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2) + (z1 - z2) * (z1 - z2));

            double cosValue = (EARTH_RADIUS * EARTH_RADIUS + EARTH_RADIUS * EARTH_RADIUS - d * d) / (2.0 * EARTH_RADIUS * EARTH_RADIUS);
            double theta = Math.Acos(cosValue);
            double dist = theta * EARTH_RADIUS;
            return dist;
        }



        /// <summary>计算点集的中心点</summary>
        /// <param name="pts">GPS坐标--GCJ02</param>
        /// <returns></returns>
        public static PointD GetOri(IEnumerable<PointD> pts)
        {
            // For null or empty input, GetOriAndRect leaves ptOri untouched, so the result is a
            // PointD at (0,0).
            PointD ptOri = new PointD();
            RectD rct = new RectD();
            GetOriAndRect(pts, ref ptOri, ref rct);
            return ptOri;
        }

        public static void GetOriAndRect(IEnumerable<PointD> pts, ref PointD ptOri, ref RectD rct)
        {
            // On null or empty input, both ref arguments keep whatever the caller passed in.
            if ((pts == null) || (pts.Count() <= 0))
                return;

            List<PointD> gpsPts = pts.ToList();
            // Seeds min and max from the first point so the loop can start at index 1. A single
            // point gives a zero-size rectangle centred on itself.
            double xmin = gpsPts[0].X, ymin = gpsPts[0].Y;
            double xmax = xmin, ymax = ymin;
            for (int i = 1; i < gpsPts.Count; i++)
            {
                xmin = (gpsPts[i].X < xmin) ? gpsPts[i].X : xmin;
                xmax = (gpsPts[i].X > xmax) ? gpsPts[i].X : xmax;
                ymin = (gpsPts[i].Y < ymin) ? gpsPts[i].Y : ymin;
                ymax = (gpsPts[i].Y > ymax) ? gpsPts[i].Y : ymax;
            }

            // The centre is the midpoint of the bounding box, not the average of the points.
            // (0,0), (0,0) and (4,0) give (2,0), not (1.33,0). Y grows upward here, so the top
            // corners use ymax.
            ptOri = new PointD((xmin + xmax) / 2, (ymax + ymin) / 2);
            rct = new RectD();
            rct.TopLeft = new PointD(xmin, ymax);
            rct.TopRight = new PointD(xmax, ymax);
            rct.BottomLeft = new PointD(xmin, ymin);
            rct.BottomRight = new PointD(xmax, ymin);
        }

        /// <summary>计算当前点集当屏幕显示的最佳值-百度坐标系返回</summary>
        /// <param name="pts"></param>
        /// <returns></returns>
        public static bool ComputeBaiduScaleOri(IEnumerable<PointD> pts, ref PointD ori, ref int scal)
        {
            // pts is enumerated more than once (by Count and again inside GetOriAndRect), so a
            // lazy sequence reruns its query each time.
            if ((pts == null) || (pts.Count() <= 0))
                return false;

            RectD rct = new RectD();            
            GetOriAndRect(pts, ref ori, ref rct);

            // scal is written only for a single point; with several points it keeps the caller's
            // value. The rectangle is computed but not passed back.
            if (pts.Count() == 1)
            {
                scal = 3;
            }
            return true;
        }


        /// <summary> *****把火星编码转换为百度编码*****</summary>
        /// <param name="bd_lat">   百度纬度</param>
        /// <param name="bd_lon">   百度经度</param>
        /// <param name="gg_lat">   火星纬度</param>
        /// <param name="gg_lon">   火星经度</param>
        public static void bd_encrypt(double gg_lat, double gg_lon, ref double bd_lat, ref double bd_lon)
        {
            // Works in polar form: the radius gets a small sine perturbation and the angle a small
            // cosine one. The point is then shifted by 0.0065 in longitude and 0.006 in latitude.
            double x = gg_lon, y = gg_lat;
            double z = Math.Sqrt(x * x + y * y) + 0.00002 * Math.Sin(y * x_pi);
            double theta = Math.Atan2(y, x) + 0.000003 * Math.Cos(x * x_pi);
            bd_lon = z * Math.Cos(theta) + 0.0065;
            bd_lat = z * Math.Sin(theta) + 0.006;
        }

        /// <summary>百度坐标系（BD-09）转换为火星坐标系（GCJ-02）</summary>
        /// <param name="bd_lat">百度纬度</param>
        /// <param name="bd_lon">百度经度</param>
        /// <param name="gg_lat">火星纬度</param>
        /// <param name="gg_lon">火星经度</param>
        public static void bd_decrypt(double bd_lat, double bd_lon, ref double gg_lat, ref double gg_lon)
        {
            // Undoes bd_encrypt in reverse order: it removes the fixed shift, then subtracts the
            // perturbations. Those perturbations are evaluated at the unshifted BD point rather
            // than the original GCJ-02 point, so a round trip comes back close but not exact.
            double x = bd_lon - 0.0065, y = bd_lat - 0.006;
            double z = Math.Sqrt(x * x + y * y) - 0.00002 * Math.Sin(y * x_pi);
            double theta = Math.Atan2(y, x) - 0.000003 * Math.Cos(x * x_pi);
            gg_lon = z * Math.Cos(theta);
            gg_lat = z * Math.Sin(theta);
        }

        /// <summary>   将GPS坐标转换为百度坐标</summary>
        /// <param name="e_lat">   GPS纬度</param>
        /// <param name="e_lon">   GPS经度</param>
        /// <param name="lat">     百度纬度</param>
        /// <param name="lng">     百度经度</param>
        public static bool Earth2BD(double e_lat, double e_lon, ref double lat, ref double lng)
        {
            // Always returns true; the intermediate GCJ-02 point exists only in point.
            double[] point = new double[2];
            GPSCoordir.transform(e_lat, e_lon, point);
            GPSCoordir.bd_encrypt(point[0], point[1], ref lat, ref lng);
            return true;
        }

        public static string Earth2BD(string latlng)
        {
            // Expects "lat,lng". If there are fewer than two parts, or either part fails to parse
            // in the current culture, the input string is returned unchanged, so a failure looks
            // like a result.
            List<string> latLng = latlng.StrSplitToList(","); 
            if (latLng == null || latLng.Count < 2)
                return latlng;
            double lat = 0, lng = 0;
            if (double.TryParse(latLng[0], out lat) && double.TryParse(latLng[1], out lng))
            {
                // lat and lng serve as both inputs and outputs. This works because the double
                // overload receives its inputs by value before it writes the ref results. The
                // output uses the current culture's default double format.
                Earth2BD(lat, lng, ref lat, ref lng);
                return lat + "," + lng;
            }
            else
                return latlng;
        }

        public static bool GPS2BD(string gps, ref double lat, ref double lng, bool b660 = false)
        {
            if (b660)
            {
                // b660 chooses which extension method parses the string. If parsing fails, false
                // is returned before any conversion; otherwise lat and lng are overwritten with
                // the BD-09 result.
                if (!gps.GetGPSWeiduAndJingdu660(ref lat, ref lng))
                    return false;
            }
            else
            {
                if (!gps.GetGPSWeiduAndJingdu(ref lat, ref lng))
                    return false;
            }
            double[] point = new double[2];
            GPSCoordir.transform(lat, lng, point);
            GPSCoordir.bd_encrypt(point[0], point[1], ref lat, ref lng);
            return true;
        }
    }
    /// <summary>
    /// A mutable class, so assigning a PointD copies the reference and not the coordinates.
    /// </summary>
    public class PointD
    {
        protected double x = 0;
        protected double y = 0;
        public double X { get { return x; } set { x = value; } }
        public double Y { get { return y; } set { y = value; } }
        public PointD()
        { }
        public PointD(double x, double y)
        {
            this.x = x;
            this.y = y;
        }
    }

    /// <summary>
    /// The corners stay null until set. GetOriAndRect fills all four from the min and max X and Y,
    /// with the top edge at the larger Y.
    /// </summary>
    public class RectD
    {
        public PointD TopLeft { get; set; }
        public PointD TopRight { get; set; }
        public PointD BottomLeft { get; set; }
        public PointD BottomRight { get; set; }
    }
}
