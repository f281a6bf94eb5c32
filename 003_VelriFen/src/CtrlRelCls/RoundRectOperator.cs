/*
 * Draws and fills rectangles with rounded corners. CreateRoundRectPath builds the closed
 * GraphicsPath. Each Draw, Fill and gradient overload converts its arguments into left, top, right
 * and bottom edges and passes them to one worker, which builds the path and paints it. Where no
 * radius is given, it defaults to 2.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace VelriFen.CtrlRelCls
{
    /// <summary>
    /// 绘制圆角矩形
    /// </summary>
    public class RoundRectOperator
    {
        /// <summary>
        /// 创建一个矩形的路径
        /// </summary>
        /// <param name="rect">矩形</param>
        /// <param name="cornerRadius">半径</param>
        /// <returns></returns>
        public static GraphicsPath CreateRoundRectPath(Rectangle rect, int cornerRadius)
        {
            // The path runs clockwise from the top-left corner, and each corner is a 90-degree arc
            // inside a square of side 2 * cornerRadius. For rect (0,0,100,50) and radius 5, the
            // four arc squares sit at (0,0), (90,0), (90,40) and (0,40), each 10 by 10.
            GraphicsPath roundedRect = new GraphicsPath();
            roundedRect.AddArc(rect.X, rect.Y, cornerRadius * 2, cornerRadius * 2, 180, 90);
            // Within a figure, GraphicsPath joins the end of each segment to the start of the
            // next. CloseFigure joins the last point back to the first arc.
            roundedRect.AddLine(rect.X + cornerRadius, rect.Y, rect.Right - cornerRadius * 2, rect.Y);
            roundedRect.AddArc(rect.X + rect.Width - cornerRadius * 2, rect.Y, cornerRadius * 2, cornerRadius * 2, 270, 90);
            roundedRect.AddLine(rect.Right, rect.Y + cornerRadius * 2, rect.Right, rect.Y + rect.Height - cornerRadius * 2);
            roundedRect.AddArc(rect.X + rect.Width - cornerRadius * 2, rect.Y + rect.Height - cornerRadius * 2, cornerRadius * 2, cornerRadius * 2, 0, 90);
            roundedRect.AddLine(rect.Right - cornerRadius * 2, rect.Bottom, rect.X + cornerRadius * 2, rect.Bottom);
            roundedRect.AddArc(rect.X, rect.Bottom - cornerRadius * 2, cornerRadius * 2, cornerRadius * 2, 90, 90);
            roundedRect.AddLine(rect.X, rect.Bottom - cornerRadius * 2, rect.X, rect.Y + cornerRadius * 2);
            roundedRect.CloseFigure();
            return roundedRect;
        }

        /// <summary>
        /// 绘制圆角矩形
        /// </summary>
        /// <param name="currentGraphicObject">绘图图面</param>
        /// <param name="lineColor">线颜色</param>
        /// <param name="penWidth">画线的笔宽度</param>
        /// <param name="nLeft">left</param>
        /// <param name="nTop">top</param>
        /// <param name="nRight">right</param>
        /// <param name="nBottom">bottom</param>
        /// <param name="round">圆半径</param>
        public static void DrawRoundRect(Graphics currentGraphicObject, Color lineColor, float penWidth, int nLeft, int nTop, int nRight, int nBottom, int round)
        {
            // The edges are converted back to a width and height: right - left and bottom - top.
            GraphicsPath path = CreateRoundRectPath(new Rectangle(nLeft, nTop, nRight - nLeft, nBottom - nTop), round);
            currentGraphicObject.DrawPath(new Pen(lineColor, penWidth), path);
        }

        /// <summary>
        /// 绘制圆角矩形
        /// </summary>
        /// <param name="currentGraphicObject">绘图图面</param>
        /// <param name="lineColor">线颜色</param>
        /// <param name="penWidth">画线的笔宽度</param>
        /// <param name="rect">矩形</param>
        /// <param name="round">圆半径</param>
        public static void DrawRoundRect(Graphics currentGraphicObject, Color lineColor, float penWidth, Rectangle rect, int round)
        {
            DrawRoundRect(currentGraphicObject, lineColor, penWidth, rect.Left, rect.Top, rect.Right, rect.Bottom, round);
        }

        /// <summary>
        /// 绘制圆角矩形
        /// </summary>
        /// <param name="currentGraphicObject">绘图图面</param>
        /// <param name="lineColor">线颜色</param>
        /// <param name="penWidth">画线的笔宽度</param>
        /// <param name="rect">矩形</param>
        public static void DrawRoundRect(Graphics currentGraphicObject, Color lineColor, float penWidth, Rectangle rect)
        {
            // The radius defaults to 2.
            DrawRoundRect(currentGraphicObject, lineColor, penWidth, rect.Left, rect.Top, rect.Right, rect.Bottom, 2);
        }

        /// <summary>
        /// 填圆角矩形
        /// </summary>
        /// <param name="currentGraphicObject">绘图图面</param>
        /// <param name="fillColor">背景填充颜色</param>
        /// <param name="nLeft">left</param>
        /// <param name="nTop">top</param>
        /// <param name="nRight">right</param>
        /// <param name="nBottom">bottom</param>
        /// <param name="round">圆半径</param>
        public static void FillRoundRect(Graphics currentGraphicObject, Color fillColor, int nLeft, int nTop, int nRight, int nBottom, int round)
        {
            GraphicsPath path = CreateRoundRectPath(new Rectangle(nLeft, nTop, nRight - nLeft, nBottom - nTop), round);
            currentGraphicObject.FillPath(new SolidBrush(fillColor), path);
        }

        /// <summary>
        /// 填圆角矩形
        /// </summary>
        /// <param name="currentGraphicObject">绘图图面</param>
        /// <param name="lineColor">背景填充颜色</param>
        /// <param name="rect">矩形</param>
        /// <param name="indentSize">缩进大小</param>
        /// <param name="round">圆半径</param>
        public static void FillRoundRect(Graphics currentGraphicObject, Color lineColor, Rectangle rect, int indentSize, int round)
        {
            // indentSize shrinks the area on each side, with +1 on the right and bottom. For
            // example, rect (10,10,100,50) with indent 2 fills from (12,12) to (109,59), a 97 by
            // 47 area.
            FillRoundRect(currentGraphicObject, lineColor, rect.Left + indentSize, rect.Top + indentSize, rect.Right - indentSize + 1, rect.Bottom - indentSize + 1, round);
        }

        /// <summary>
        /// 填圆角矩形
        /// </summary>
        /// <param name="currentGraphicObject">绘图图面</param>
        /// <param name="lineColor">背景填充颜色</param>
        /// <param name="rect">矩形</param>
        public static void FillRoundRect(Graphics currentGraphicObject, Color lineColor, Rectangle rect)
        {
            // Uses no indent and a radius of 2.
            FillRoundRect(currentGraphicObject, lineColor, rect, 0, 2);
        }

        /// <summary>
        /// 填充正常甚或圆角矩形
        /// </summary>
        /// <param name="fromColor">渐变起始色</param>
        /// <param name="toColor">渐变结束色</param>
        /// <param name="linearMode">渐变的方向</param>
        /// <param name="nLeft">left</param>
        /// <param name="nTop">top</param>
        /// <param name="nRight">right</param>
        /// <param name="nBottom">bottom</param>
        /// <param name="round">圆角半径，如果为0则为普通矩形</param>
        public static void LinearGradientRoundRect(Graphics currentGraphicObject, Color fromColor, Color toColor, LinearGradientMode linearMode, int nLeft, int nTop, int nRight, int nBottom, int round)
        {
            System.Drawing.Rectangle rect = 
                new System.Drawing.Rectangle(nLeft, nTop, nRight - nLeft, nBottom - nTop);
            // The gradient spans the full rectangle, so the colors run from edge to edge in the
            // direction set by linearMode.
            LinearGradientBrush brush = new LinearGradientBrush(rect, fromColor, toColor, linearMode);

            // A radius of 0 or less fills a plain rectangle and skips building the rounded path.
            if (round <= 0)
            {
                currentGraphicObject.FillRectangle(brush, rect);
            }
            else
            {
                GraphicsPath path = CreateRoundRectPath(rect, round);
                currentGraphicObject.FillPath(brush, path);
            }
        }

        public static void LinearGradientRoundRect(Graphics currentGraphicObject, Color fromColor, Color toColor, LinearGradientMode linearMode, System.Drawing.Rectangle rct, int round)
        {
            LinearGradientRoundRect(currentGraphicObject, fromColor, toColor, linearMode, rct.Left, rct.Top, rct.Right, rct.Bottom, round);
        }
    }

}
