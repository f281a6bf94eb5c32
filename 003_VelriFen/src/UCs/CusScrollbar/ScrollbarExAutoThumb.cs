/*
 * Scrollbar variant whose thumb length scales with the visible share of the range, clamped between
 * 10 pixels and the track length between the arrows.
 */
using System;

namespace VelriFen.UCs.CusScrollbar
{
    public class ScrollbarExAutoThumb : ScrollBarEx
    {


        protected override int GetThumbSize()
        {
            int d = orientation == ScrollBarOrientation.Vertical ?
                Height - 2 * arrowHeight : Width - 2 * arrowWidth;

            if (maximum - minimum == 0 || largeChange == 0)
            {
                return d;
            }

            else
            {
                // Example: a track of 166, largeChange 10 and maximum 100 give 16.6, which is
                // rounded to 17.
                float h = (float)largeChange * d /
                    (maximum == 0 ? (float)(maximum - minimum) : (float)maximum);
                return Convert.ToInt32(Math.Min(d, Math.Max(h, 10f)));
            }
        }
        public ScrollbarExAutoThumb()
        {

        }
    }
}
