/*
 * Holds a text colour and font, which MySelfTypeConverter lets a property grid show as expandable
 * child entries. The colour defaults to black; the font is created on first read.
 */
using System.Drawing;
using System.ComponentModel;

namespace pictureView
{
    [TypeConverter(typeof(MySelfTypeConverter))]
    public class CStringStyle
    {
        protected Color color = Color.Black;
        protected Font font = null;
        public virtual Color Color
        {
            get { return color; }
            set { color = value; }
        }

        public virtual Font Font
        {
            get
            {
                // A null font, whether from the field default, the constructor or the setter, is
                // replaced by a new 8-point font of the named face on the next read.
                if (font == null)
                    font = new Font("宋体", 8f);
                return font;
            }
            set { font = value; }
        }


        public CStringStyle()
        {
        }

        public CStringStyle(Color color, Font font)
        {
            this.color = color;
            this.font = font;
        }
    }

}
