/*
 * Static helpers that build a rounded-rectangle GraphicsPath and then stroke it, fill it with a
 * solid color, or fill it with a linear gradient. Each overload turns its left, top, right and
 * bottom edges into a Rectangle and ends in CreateRoundRectPath, except the gradient fill, which
 * fills a plain rectangle when the radius is 0 or less.
 */
using System.Windows.Forms;

using System.Drawing;
using System.Drawing.Drawing2D;


namespace pictureView
{
	public class RoundRectOperator
	{
		/// <summary>
		/// Each corner is a quarter arc in a box two radii square, beginning at the top-left (start
		/// 180, sweep 90) and going clockwise. GraphicsPath joins every new segment to the end of
		/// the previous one, so the figure stays continuous. For (0, 0, 100, 50) with radius 10,
		/// the arc boxes sit at (0, 0), (80, 0), (80, 30) and (0, 30), each 20 by 20.
		/// </summary>
		public  static GraphicsPath CreateRoundRectPath(Rectangle rect, int cornerRadius)
		{
			GraphicsPath roundRect = new GraphicsPath();
			roundRect.AddArc(rect.X, rect.Y, cornerRadius * 2, cornerRadius * 2, 180, 90);
			roundRect.AddLine(rect.X + cornerRadius, rect.Y, rect.Right - cornerRadius * 2, rect.Y);
			roundRect.AddArc(rect.X + rect.Width - cornerRadius * 2, rect.Y, cornerRadius * 2, cornerRadius * 2, 270, 90);
			roundRect.AddLine(rect.Right, rect.Y + cornerRadius * 2, rect.Right, rect.Y + rect.Height - cornerRadius * 2);
			roundRect.AddArc(rect.X + rect.Width - cornerRadius * 2, rect.Y + rect.Height - cornerRadius * 2, cornerRadius * 2, cornerRadius * 2, 0, 90);
			roundRect.AddLine(rect.Right - cornerRadius * 2, rect.Bottom, rect.X + cornerRadius * 2, rect.Bottom);
			roundRect.AddArc(rect.X, rect.Bottom - cornerRadius * 2, cornerRadius * 2, cornerRadius * 2, 90, 90);
			roundRect.AddLine(rect.X, rect.Bottom - cornerRadius * 2, rect.X, rect.Y + cornerRadius * 2);
			roundRect.CloseFigure();
			return roundRect;
		}
		/// <summary>
		/// Right and bottom are exclusive edges: (10, 10, 60, 40) gives a 50 by 30 rectangle.
		/// </summary>
		public static void DrawRoundRect(Graphics currentGraphicObject, Color lineColor, float penWidth, int nLeft, int nTop, int nRight, int nBottom, int round)
		{
            Rectangle rect = new Rectangle(nLeft, nTop, nRight-nLeft, nBottom-nTop);
            GraphicsPath path = CreateRoundRectPath(rect, round);
            currentGraphicObject.DrawPath(new Pen(lineColor, penWidth), path);
		}
        public static void DrawRoundRect(Graphics currentGraphicObject, Color lineColor, float penWidth, Rectangle rect, int round)
        {
            DrawRoundRect(currentGraphicObject, lineColor, penWidth, rect.Left, rect.Top, rect.Right, rect.Bottom, round);
        }
        public static void DrawRoundRect(Graphics currentGraphicObject, Color lineColor, float penWidth, Rectangle rect)
        {
            // Uses a default corner radius of 2.
            DrawRoundRect(currentGraphicObject, lineColor, penWidth, rect.Left, rect.Top, rect.Right, rect.Bottom, 2);
        }

        public static void FillRoundRect(Graphics currentGraphicObject, Color fillColor, int nLeft, int nTop, int nRight, int nBottom, int round)
        {
            Rectangle rect = new Rectangle(nLeft, nTop, nRight - nLeft, nBottom - nTop);
            GraphicsPath path = CreateRoundRectPath(rect, round);
            currentGraphicObject.FillPath(new SolidBrush(fillColor), path);
        }

        /// <summary>
        /// The left and top move in by indentSize, but the right and bottom only by indentSize
        /// minus one. Rect (10, 10, 50, 30) with indent 2 gives left 12, top 12, right 59 and
        /// bottom 39. The color argument is used as the fill.
        /// </summary>
        public static void FillRoundRect(Graphics currentGraphicObject, Color lineColor, Rectangle rect, int indentSize, int round)
        {
            FillRoundRect(currentGraphicObject, lineColor, rect.Left + indentSize, rect.Top + indentSize, rect.Right - indentSize + 1, rect.Bottom - indentSize + 1, round);
        }
        public static void FillRoundRect(Graphics currentGraphicObject, Color lineColor, Rectangle rect)
        {
            FillRoundRect(currentGraphicObject, lineColor, rect,0, 2);
        }

        public static void LinearGradientRoundRect(
            Graphics currentGraphicObject, Color fromColor, Color toColor, LinearGradientMode linearMode,
            int nLeft, int nTop, int nRight, int nBottom, int round)
        {
            Rectangle rect = new Rectangle(nLeft, nTop, nRight - nLeft, nBottom - nTop);
            // The brush spans the same rectangle, so the gradient runs from edge to edge;
            // LinearGradientBrush throws for a rectangle of zero width or height.
            LinearGradientBrush lgb = new LinearGradientBrush(rect, fromColor, toColor, linearMode); 
            if (round <= 0)
            {
                currentGraphicObject.FillRectangle(lgb, rect);
            }
            else
            {
                GraphicsPath path = CreateRoundRectPath(rect, round);
                currentGraphicObject.FillPath(lgb, path);
            }
        }//end LinearGradientRoundRect

        public static void LinearGradientRoundRect(
            Graphics currentGraphicObject, Color fromColor, Color toColor, LinearGradientMode linearMode,
            Rectangle rct, int round)
        {
            LinearGradientRoundRect(
                currentGraphicObject, fromColor, toColor, linearMode, 
                rct.Left, rct.Top, rct.Right, rct.Bottom, round);
        }



	}//end class
}//end namespace
