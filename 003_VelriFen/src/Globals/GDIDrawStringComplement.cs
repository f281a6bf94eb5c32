/*
 * Lays out text on a GDI+ Graphics surface with a fixed-pitch scheme. Every character is given the
 * width of a measured "A", and any character above code 127 counts as two. DrawString does the
 * per-character drawing. GetSizeStr and GetSize compute widths under the same rule, and
 * Split2RowByRowLen uses that width to wrap text. The DrawWordLine overloads and IncreY use these
 * helpers to move caller-owned curX/curY cursors down a page, one line at a time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;

namespace VelriFen.Globals
{
    public static class GDIDrawStringComplement
    {
        public static float w = 180f / 1000;
        public static float h = 446f / 1000;

        /// <summary>
        /// 画字符串，中文算两个长度
        /// </summary>
        public static float DrawString(Graphics g, PointF pointF, string s, Font font, Brush brush)
        {
            // The cursor starts at the given point. Only X moves, so all characters share one
            // baseline Y.
            float newX = pointF.X;
            float newY = pointF.Y;
            float curX = newX;
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            // The advance unit is the width of "A" measured with GenericTypographic. It is taken
            // once per call and reused for every character.
            SizeF singleSize = g.MeasureString("A", font, 20, format);
            for (int i = 0; i < s.Length; i++)
            {
                // Blank characters, both ASCII space and the ideographic space U+3000, are not
                // drawn but still advance the cursor.
                if (s[i] != ' ' && s[i] != '\u3000')
                {
                    g.DrawString(s.Substring(i, 1), font, brush, curX, newY);
                }
                // The unit is divided by PageScale before it is added. For example, with an "A"
                // width of 10 and PageScale 1, "a中" returns 10 + 20 = 30.
                if (s[i] > 127)
                    curX += singleSize.Width / g.PageScale * 2;
                else
                    curX += singleSize.Width / g.PageScale;
            }
            return curX - pointF.X;
        }
        /// <summary>
        /// 将一行字符串，按照行宽划分为多行
        /// </summary>
        public static List<string> Split2RowByRowLen(this Graphics g, string s, Font font, float rowLen)
        {
            List<string> strList = new List<string>();
            StringBuilder build = new StringBuilder();
            float curX = 0;
            for (int i = 0; i < s.Length; i++)
            {
                // Each character's width comes from GetSizeStr, so it is one or two "A" units.
                float singleWidth = GetSizeStr(g, s.Substring(i, 1), font).Width;
                // A row is closed before the character that would push its width past rowLen. That
                // character then starts the next row at curX 0.
                if (curX + singleWidth > rowLen)
                {
                    strList.Add(build.ToString());
                    build.Clear();
                    curX = 0;
                }
                build.Append(s[i]);
                curX += singleWidth;
            }
            // The last partial row is kept. An empty input string returns an empty list.
            if (build.Length != 0)
                strList.Add(build.ToString());
            return strList;
        }
        /// <summary>
        /// 字符串大小
        /// </summary>
        public static SizeF GetSizeStr(this Graphics g, string s, Font font)
        {
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            // The returned height is that of a single "A", whatever the string contains.
            SizeF singleSize = g.MeasureString("A", font, 20, format);
            float curX = 0;
            for (int i = 0; i < s.Length; i++)
            {
                curX += singleSize.Width;
                if (s[i] > 127)
                {
                    curX += singleSize.Width;
                }
            }
            singleSize.Width = curX;
            return singleSize;
        }
        /// <summary>
        /// 字体大小的尺寸
        /// </summary>
        public static SizeF GetSize(this Graphics g, float ascciLen, Font font)
        {
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            // The width is scaled by ascciLen, and the height stays that of "A".
            SizeF singleSize = g.MeasureString("A", font, 20, format);
            singleSize.Width = singleSize.Width * ascciLen;
            return singleSize;
        }
        /// <summary>
        /// 绘制字符串行
        /// </summary>
        public static void DrawWordLine(Graphics g, string[] strs, Font[] fts, float[] xRelate, ref float curX, ref float curY)
        {
            float tempX = curX;//备份X至临时变量
            float maxH = 0;
            for (int i = 0; i < strs.Length; i++)//遍历字符串
            {
                // xRelate[i] is an offset in "A" units that is added to curX before string i is
                // drawn. The drawn string's own width is never added, so each offset counts from
                // the previous string's start.
                SizeF strsize = GetSize(g, xRelate[i], fts[i]);//查找字体大小，xRelate可以理解为字体约等于的ascc字符个数
                curX = curX + strsize.Width;//curX更新：下一个字符串才知道应该画在什么X从而定位
                GDIDrawStringComplement.DrawString(g, new PointF(curX, curY), strs[i], fts[i], Brushes.Black);//画使用上述参数计算过后的文本
                if (strsize.Height > maxH) maxH = strsize.Height;//只要字体大于最大值，就取代最大值
            }
            // The line height is the tallest "A" height among the fonts used. curX is then
            // restored, so the next line starts at the same left edge.
            curY = curY + maxH;//刷新当前变量Y的值
            curX = tempX;//还原出X的值
        }
        /// <summary>
        /// 绘制字符串行
        /// </summary>
        public static void DrawWordLine(Graphics g, string[] strs, Font[] fts, ref float curX, ref float curY)
        {
            float tempX = curX;
            float maxH = 0;
            for (int i = 0; i < strs.Length; i++)
            {
                // Here each string is drawn first, and then the cursor advances by that string's
                // GetSizeStr width.
                GDIDrawStringComplement.DrawString(g, new PointF(curX, curY), strs[i], fts[i], Brushes.Black);
                SizeF strsize = GetSizeStr(g, strs[i], fts[i]);
                curX = curX + strsize.Width;
                if (strsize.Height > maxH) maxH = strsize.Height;
            }
            curY = curY + maxH;
            curX = tempX;
        }

        /// <summary>
        /// Draws one string and moves curY down by its "A" height. curX is not changed.
        /// </summary>
        public static void DrawWordLine(Graphics g, string str, Font ft, ref float curX, ref float curY)
        {
            GDIDrawStringComplement.DrawString(g, new PointF(curX, curY), str, ft, Brushes.Black);
            SizeF strsize = GetSizeStr(g, str, ft);
            curY = curY + strsize.Height;
        }
        /// <summary>
        /// 增加当前Y的位置
        /// </summary>
        public static void IncreY(ref float cur, float fontsize,int times,Graphics g)
        {
            // Advances cur by times line heights of a 宋体 font at the given size. A new Font is
            // created on each call.
            cur = cur + GetSize(g, 2, new Font("宋体", fontsize)).Height * times;
        }
    }
}
