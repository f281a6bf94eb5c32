/*
 * Holds the color, width and dash style used to set up the shared pen before a line is drawn.
 * CBoTeTu applies these to the pen for the y and y2 lines, the cursor line and the zoom rectangle.
 * The attribute links the class to MySelfTypeConverter.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

namespace pictureView
{
    [TypeConverter(typeof(MySelfTypeConverter))]
    public class CLineStyle
    {
        protected Color color;
        protected float width;
        /// <summary>
        /// Dash style defaults to Solid. The parameterless constructor leaves the color at its
        /// default value and the width at 0.
        /// </summary>
        protected DashStyle style = DashStyle.Solid;
        public virtual Color Color
        {
            set
            {
                color = value;
            }
            get
            {
                return color;
            }
        }
        public virtual float Width
        {
            set
            {
                width = value;
            }
            get
            {
                return width;
            }
        }
        public virtual DashStyle Style
        {
            get
            {
                return style;
            }
            set
            {
                style = value;
            }
        }
        public CLineStyle()
        {

        }
        public CLineStyle(Color color, DashStyle style, float width)
        {
            this.color = color;
            this.style = style;
            this.width = width;
        }
    }
}
