/*
 * Describes a square point marker: it fixes the inherited point type to Square and stores half
 * width and half height, each 2 by default, readable and writable through the two properties.
 */
namespace pictureView
{
    public class CDrawPointSquare : CDrawPointStyle
    {
        protected int halfWidth = 2;
        public int HalfWidth
        {
            get { return halfWidth; }
            set { halfWidth = value; }
        }

        protected int halfHeight = 2;
        public int HalfHeihgt
        {
            get { return halfHeight; }
            set { halfHeight = value; }
        }

        public CDrawPointSquare()
        {
            drawPointType = EDrawPointType.Square;
        }

        /// <summary>
        /// The first argument is the half width and the second the half height.
        /// </summary>
        public CDrawPointSquare(int hw, int hh)
        {
            drawPointType = EDrawPointType.Square;
            halfHeight = hh;
            halfWidth = hw;
        }
    }
}
