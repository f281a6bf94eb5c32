/*
 * Formats a TimeSpan in one of two ways. The custom path maps named placeholder tokens onto
 * string.Format indices. The standard path uses TimeSpan.ToString and can put a total-hours prefix
 * in front. The int overload splits seconds into parts and then takes the standard path.
 */
using System;

namespace VelriFen.DerivedNetFrmLib
{
	public class TimeSpanToString
	{
		public static string ToString(TimeSpan ts, string fmtStr, bool bCustomFmtMethold=false)
		{
			if (bCustomFmtMethold)
			{
				int i = -1;
				// Tokens map to indices 0 to 11 in this order, matching the argument list below;
				// for example {th:F1} becomes {4:F1}.
				fmtStr = fmtStr.Replace("{tdz:", string.Format("{{{0}:",++i));
				fmtStr = fmtStr.Replace("{td:", string.Format("{{{0}:",++i));
				fmtStr = fmtStr.Replace("{dd:", string.Format("{{{0}:",++i));
				fmtStr = fmtStr.Replace("{thz:", string.Format("{{{0}:",++i));
				fmtStr = fmtStr.Replace("{th:", string.Format("{{{0}:",++i));
				fmtStr = fmtStr.Replace("{hh:", string.Format("{{{0}:",++i));
				fmtStr = fmtStr.Replace("{tmz:", string.Format("{{{0}:",++i));
				fmtStr = fmtStr.Replace("{tm:", string.Format("{{{0}:",++i));
				fmtStr = fmtStr.Replace("{mm:", string.Format("{{{0}:",++i));
				fmtStr = fmtStr.Replace("{tsz:", string.Format("{{{0}:",++i));
				fmtStr = fmtStr.Replace("{ts:", string.Format("{{{0}:",++i));
				fmtStr = fmtStr.Replace("{ss:", string.Format("{{{0}:",++i));
				
				// z-tokens get whole totals cut off by the ulong cast, t-tokens get fractional
				// totals, and doubled letters get the component; for example, 90 minutes gives
				// thz=1, th=1.5 and hh=1.
				string str = string.Format(fmtStr, (ulong)ts.TotalDays, ts.TotalDays, ts.Days, 
				                       (ulong)ts.TotalHours, ts.TotalHours, ts.Hours, 
				                       (ulong)ts.TotalMinutes, ts.TotalMinutes, ts.Minutes, 
				                       (ulong)ts.TotalSeconds, ts.TotalSeconds, ts.Seconds);
				return str;
			}
			else
			{
				bool bFoundTH = false;
				// TimeSpan.ToString has no total-hours specifier, so the th\: marker is removed
				// here and total hours are added in front later with at least two digits; for
				// example, 26 hours gives "26:" before the rest.
				if (fmtStr.Contains(@"th\:"))
				{
					bFoundTH = true;
					fmtStr = fmtStr.Replace(@"th\:", @"");
				}
				
				string s = ts.ToString(fmtStr);
				
				if (bFoundTH) s = string.Format("{0:D2}", (ulong)ts.TotalHours) + ":" + s;
				
				return s;
			}
		}
		
		
		public static string ToString(int secs, string fmtStr)
		{
			// Integer division and remainders split the seconds; for example, 90061 gives 1 day, 1
			// hour, 1 minute and 1 second.
			TimeSpan ts = new TimeSpan(
									secs/(60*60*24),
									(secs % (60*60*24) )/(60*60),
									((secs % (60*60*24) )% (60*60))/60,
									((secs % (60*60*24) )% (60*60))%60
			                        );
			
			return ToString(ts, fmtStr);
		}
	}
}
