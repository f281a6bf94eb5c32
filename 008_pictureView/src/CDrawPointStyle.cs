/*
 * Describes how a data point is marked. The base class holds the marker type, starting at None,
 * and a color, starting at red, and uses a custom type converter. The circle subclass sets the
 * type to Circle in both constructors and adds a radius that defaults to 3.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

// 这文件中的类用以定义对象的点型
#region 点型类
namespace pictureView
{
    /// <summary>
    /// 画点的基础类， 用来画不带线型信息的点
    /// </summary>
    [TypeConverter(typeof(MySelfTypeConverter))]
    public class CDrawPointStyle
    {
        protected EDrawPointType drawPointType = EDrawPointType.None;
        protected Color color = Color.Red;

        /// <summary>
        /// The circle class does not override this property, so the type can still be changed after
        /// construction.
        /// </summary>
        public virtual EDrawPointType DrawPointType
        {
            set
            {
                drawPointType = value;
            }
            get
            {
                return drawPointType;
            }
        }

        public Color Color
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
    }

    /// <summary>
    /// 画圆点型
    /// </summary>
    public class CDrawPointCircle : CDrawPointStyle
    {
        protected int radius = 3;

        public CDrawPointCircle()
        {
            drawPointType = EDrawPointType.Circle;
        }

        /// <summary>
        /// Radius is stored as given, with no check for zero or negative values.
        /// </summary>
        public CDrawPointCircle(int radius)
        {
            drawPointType = EDrawPointType.Circle;
            this.radius = radius;
        }

        public int Radius
        {
            set
            {
                radius = value;
            }
            get
            {
                return radius;
            }
        }
    }
}
#endregion 点型类
