using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using pictureView;
using pictureView.Pic2D;
using Xunit;

namespace Tests.PictureView
{
    public class CFalse3DPicViewerTests
    {
        class Probe : CFalse3DPicViewer
        {
            public Rectangle Rct { get { return drawRct; } }
        }

        [Fact]
        public void AddYPointsSkipsShortArraysAndSeriesPastTheLimit()
        {
            CFalse3DPicViewer v = new CFalse3DPicViewer { ZMaxAccout = 1 };
            v.AddYPoints("a", 3, new double[2], new double[3], Color.Red);
            Assert.Equal(0, v.arrS.Count);
            v.AddYPoints("a", 3, new double[] { 0, 1, 2 }, new double[] { 4, -1, 7 }, Color.Red);
            v.AddYPoints("b", 1, new double[] { 0 }, new double[] { 1 }, Color.Blue);
            v.AddYPoints("a", 1, new double[] { 0 }, new double[] { 100 }, Color.Blue);
            Assert.Equal(1, v.arrS.Count);
            YDataInfo a = (YDataInfo)v.arrS["a"];
            Assert.Equal(7, a.yMax);
            Assert.Equal(-1, a.yMin);
        }

        [Fact]
        public void AutomateScaleXYRescalesOnlyWhenTheTopLeavesTheKeepBand()
        {
            CFalse3DPicViewer v = new CFalse3DPicViewer();
            v.AddYPoints("a", 2, new double[] { 0, 1 }, new double[] { 1, 12 }, Color.Red);
            v.AutomateScaleXY();
            Assert.Equal(12 / 0.625, v.YMax, 9);
            Assert.Equal(0, v.YMin);
            // 13 lies within 19.2 * (0.625 +- 0.125), so the axis stays.
            v.AddYPoints("a", 2, new double[] { 0, 1 }, new double[] { 1, 13 }, Color.Red);
            v.AutomateScaleXY();
            Assert.Equal(12 / 0.625, v.YMax, 9);
        }

        [Fact]
        public void AutomateScaleXYIsSymmetricWhenTheOriginIsNotAtTheBottom()
        {
            CFalse3DPicViewer v = new CFalse3DPicViewer { OriginalPointYPercent = .5 };
            v.AddYPoints("a", 2, new double[] { 0, 1 }, new double[] { -3, 2 }, Color.Red);
            v.AutomateScaleXY();
            Assert.Equal(3, v.YMaxOriginal);
            Assert.Equal(-3, v.YMinOriginal);
            Assert.Equal(4.8, v.YMax, 9);
            Assert.Equal(-4.8, v.YMin, 9);
        }

        [Fact]
        public void GetXYClampsToThePlotAndTheIntOverloadTruncates()
        {
            Probe v = new Probe();
            v.CalPoint();
            double x = 0, y = 0;
            v.GetXY(ref x, ref y, new Point(10000, -50));
            Assert.Equal(1000, x, 9);
            Assert.Equal(10, y, 9);

            Point mid = new Point(v.Rct.Left + 260, v.Rct.Bottom);
            double expected = 260 * 1000.0 / v.Rct.Width;
            int ix = 0, iy = 0;
            v.GetXY(ref ix, ref iy, mid);
            v.GetXY(ref x, ref y, mid);
            Assert.Equal(expected, x, 9);
            Assert.Equal((int)expected, ix);
            Assert.Equal(0, iy);
        }
    }

    public class C2DPicSingleTargetPtTests
    {
        class Probe : C2DPicSingleTargetPt
        {
            public Point[] Pts { get { return pts; } }
            public void Press(MouseButtons b, Point p) { OnMouseDown(new MouseEventArgs(b, 1, p.X, p.Y, 0)); }
            public void Drag(Point p) { OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, p.X, p.Y, 0)); }
            public void Key(Keys k) { OnKeyDown(new KeyEventArgs(k)); }
        }

        [Fact]
        public void ADraggedPointStaysBetweenItsNeighboursAndInsideTheYRange()
        {
            Probe v = new Probe { XMinOriginal = 0, XMaxOriginal = 100, DrawPointStyle = new CDrawPointCircle(3) };
            double[] xs = { 10, 50, 60 };
            double[] ys = { 5, 5, 5 };
            v.AddPoints(3, xs, ys);
            v.CalPoint();
            v.Press(MouseButtons.Left, v.Pts[1]);
            v.Drag(new Point(v.Pts[2].X + 100, v.Pts[1].Y - 1000));
            Assert.Equal(60, xs[1]);
            Assert.Equal(10, ys[1]);

            // The keys: Up raises a peak and Down lowers a valley (their neighbours are no limit that way).
            ys[1] = 8;
            v.selectedPointIdx = 1;
            v.Key(Keys.Up);
            Assert.Equal(9, ys[1]);
            ys[1] = 2;
            v.Key(Keys.Down);
            Assert.Equal(1, ys[1]);
        }
    }

    public class DrawOriginalTests
    {
        [Fact]
        public void DrawOriginalUndoesTheLowerYBoundOfAnAreaZoom()
        {
            C2DPicSingleTargetPt single = new C2DPicSingleTargetPt { YMinOriginal = -5, YMaxOriginal = 50 };
            single.YMin = 12;
            single.DrawOriginal();
            Assert.Equal(-5, single.YMin);

            C2DPicViewerXTime xTime = new C2DPicViewerXTime { YMinOriginal = -5 };
            xTime.YMin = 12;
            xTime.DrawOriginal();
            Assert.Equal(-5, xTime.YMin);
        }
    }

    public class CTure3DPicViewerTests
    {
        class Probe : CTure3DPicViewer
        {
            public int Count { get { return dataList.Count; } }
            public int ZCursor { get { return zCursorValue; } }
            public double XCursor { get { return xCursorValue; } }
            public LinkedList<CCoordinatePos> X { get { return xPointCoordinatePos; } }
            public LinkedList<CCoordinatePos> Z { get { return zPointCoordinatePos; } }
            public void Press(Point p) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0)); }
        }

        [Fact]
        public void ASpeedPastZMaxSlidesTheZWindowAndDropsOlderSpectra()
        {
            Probe v = new Probe();
            double[] xs = { 10, 20 };
            v.AddPoints(2, 3000, xs, new double[] { 1, 2 });
            v.AddPoints(2, 6000, xs, new double[] { 1, 2 });
            v.AddPoints(2, 6500, xs, new double[] { 1, 2 });
            Assert.Equal(6500, v.ZMax);
            Assert.Equal(5500, v.ZMin);
            Assert.Equal(2, v.Count);
        }

        [Fact]
        public void AClickOnTheFloorMapsBackToSpeedAndFrequency()
        {
            Probe v = new Probe { LeftMousePurpose = ELeftMousePurpose.CursorValue };
            v.CalPoint();
            // The origin corner of the floor is zMin and xMin.
            v.Press(v.X.First.Value.start);
            Assert.Equal(0, v.ZCursor);
            Assert.Equal(0, v.XCursor, 9);
            // The far corner, up the slanted axis from the end of the X axis, is zMax and xMax.
            v.Press(v.Z.Last.Value.start);
            Assert.InRange(v.ZCursor, 5900, 6000);
            Assert.InRange(v.XCursor, 990, 1010);
            // Above the floor nothing changes.
            v.Press(new Point(v.Z.Last.Value.start.X, v.Z.Last.Value.start.Y - 5));
            Assert.InRange(v.ZCursor, 5900, 6000);
        }
    }
}
