/*
 * Plots named series of x/y sample pairs in the chart rectangle drawRct, with a linear or base-10
 * logarithmic x axis, and overlays value cursors and dotted lines at whole multiples of rotateHz.
 * Series go into the arrS table through AddYPoints. AutomateScaleXY derives the y range from their
 * extremes. CalPoint turns the current x/y window into per-pixel scales, tick label text and pixel
 * points, and DrawContent paints from those cached values, so CalPoint has to run after any range
 * or data change before a repaint shows it. Mouse and key handlers change the shared cursor state
 * (xCursorValue for one cursor, xCursorValues keyed by id for several) and rotateHz, then call
 * DrawPic to repaint.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Threading;

namespace pictureView
{
	/// <summary>
	/// Adds series storage, cursors and zoom behaviour on top of C2DPicviewer, whose drawRct, pens,
	/// brushes, tick lists and style fields are used throughout.
	/// </summary>
	public class CFalse3DPicViewer : C2DPicviewer
	{
		#region y 增加减小-----------------添加日期：2010 04 16
		/// <summary>
		/// Data units per pixel along x; in log mode this is log10 units (decades) per pixel. Only
		/// CalPoint writes it, and every pixel/value conversion in this class reads it, so it is
		/// stale between a range change and the next CalPoint.
		/// </summary>
		protected double xValuePerPixel;
		/// <summary>
		/// Computed with Top minus Bottom as the divisor, so it is negative when Top is above
		/// Bottom: with y 0..10, Top 10 and Bottom 210 it is 10 / -200 = -0.05, and value 5 maps to
		/// 210 + 5 / -0.05 = 110, which is upward on screen.
		/// </summary>
		protected double yValuePerPixel;

		/// <summary>
		/// The Original pair is the range DrawOriginal restores; xMax/xMin below are the window
		/// currently shown, which the zoom and log toggle methods rewrite.
		/// </summary>
		protected double xMaxOriginal = 1000;
		public double XMaxOriginal
		{
			get { return xMaxOriginal; }
			set { xMaxOriginal = value; }
		}
		protected double xMinOriginal = 0;
		public double XMinOriginal
		{
			get { return xMinOriginal; }
			set { xMinOriginal = value; }
		}
		protected double xMax = 1000;
		public double XMax
		{
			get { return xMax; }
			set { xMax = value; }
		}
		protected double xMin = 0;
		public double XMin
		{
			get { return xMin; }
			set { xMin = value; }
		}
		
		/// <summary>
		/// Shown y window; AutomateScaleXY and the y zoom methods rewrite it, and CalPoint plots
		/// only samples inside it.
		/// </summary>
		protected double yMax = 10;
		public virtual double YMax
		{
			get { return yMax; }
			set { yMax = value; }
		}
		protected double yMin = 0;
		public virtual double YMin
		{
			get { return yMin; }
			set { yMin = value; }
		}
		/// <summary>
		/// Y extremes over all series as set by AutomateScaleXY; DrawOriginal copies them into
		/// yMax/yMin.
		/// </summary>
		protected double yMaxOriginal = 10;
		public virtual double YMaxOriginal
		{
			get { return yMaxOriginal; }
			set { yMaxOriginal = value; }
		}
		protected double yMinOriginal = 0;
		public virtual double YMinOriginal
		{
			get { return yMinOriginal; }
			set { yMinOriginal = value; }
		}
		
		/// <summary>
		/// Series table keyed by the yID string, each value a YDataInfo; every compute and draw
		/// loop enumerates it, and AddYPoints caps it at zMaxAccout entries.
		/// </summary>
		public Hashtable arrS = new Hashtable();
		
		protected bool bNeedToCalAll = false;

		/// <summary>
		/// Position of the single cursor used when bAnalysingCursor is false; DrawContent snaps it
		/// onto the nearest sample, and the arrow keys step it from sample to sample.
		/// </summary>
		protected double xCursorValue = 0;
		/// <summary>
		/// Distance of the last arrow-key step, stored only while BXCursorAcrossSpan is set and
		/// then printed as an extra xStep line in the single-cursor label.
		/// </summary>
		public double xCursorAcrossSpan = 0;
		protected bool bXCursorAcrossSpan = false;
		public bool BXCursorAcrossSpan
		{
			get { return bXCursorAcrossSpan; }
			set { bXCursorAcrossSpan = value; }
		}
		
		/// <summary>
		/// Read by XiHua_LeftMouseMove to decide whether to draw the drag box; RightMouseDown
		/// clears it.
		/// </summary>
		protected bool bLeftMouseClicked = false;
		/// <summary>
		/// log10 of xMax/xMin, refreshed by CalPoint in log mode; log-mode pixel conversions are
		/// offsets from logXAxisMin in decades.
		/// </summary>
		protected double logXAxisMax = 0;
		protected double logXAxisMin = 0;
		/// <summary>
		/// Chooses which edge stays put in x zooming: true keeps xMin and moves xMax, false keeps
		/// xMax and moves xMin.
		/// </summary>
		protected bool xScaleLeft2Right = true;
		public bool XScaleLeft2Right
		{
			get { return xScaleLeft2Right; }
			set { xScaleLeft2Right = value; }
		}
		/// <summary>
		/// When true, DrawContent draws the rotateHz multiple lines, and the left mouse handlers
		/// let the first of them be grabbed and dragged.
		/// </summary>
		public bool BViewBeiPin = false;

		/// <summary>
		/// Switches between one cursor (xCursorValue) and many cursors (xCursorValues keyed by id,
		/// with curSelCursor holding the selected id or -1 for none).
		/// </summary>
		public bool bAnalysingCursor = false;
		public Dictionary<int, double> xCursorValues = new Dictionary<int, double>();
		public int curSelCursor = -1;
		/// <summary>
		/// Set when a left press lands on a cursor line and cleared on left release; while set,
		/// left-button moves drag cursor hitCursor.
		/// </summary>
		public bool bHitOneCursor = false;
		public int hitCursor = -1;
		
		/// <summary>
		/// rotateHz as it was when the grabbing press happened; a right press during the grab
		/// copies it back, cancelling the drag.
		/// </summary>
		protected double preRotateHz = 0;
		/// <summary>
		/// True between the press that grabs the first multiple line and the next left press inside
		/// drawRct, which releases it.
		/// </summary>
		protected bool bHaveClickedInBeiPin = false;
		public double rotateHz = 20;

		/// <summary>
		/// Anchor corner of the rubber-band box, set by the left press handlers of the box modes.
		/// </summary>
		protected Point leftMouseClickPos;
		#endregion
		
		/// <summary>
		/// The add and remove accessors update the backing delegate with a compare-and-swap loop: a
		/// new list is built from a snapshot, and the swap only takes effect if no other thread
		/// changed the field in between; otherwise it retries from the fresh value.
		/// </summary>
		public event EventHandler<PicMouseEventArgs> MouseDownCus
		{
			add
			{
				EventHandler<PicMouseEventArgs> oldEventHandler = this.MouseDownCusEvent;
				EventHandler<PicMouseEventArgs> e;
				do
				{
					e = oldEventHandler;
					EventHandler<PicMouseEventArgs> newEventHandler = (EventHandler<PicMouseEventArgs>)System.Delegate.Combine(e, value);
					// CompareExchange returns the value the field held before the call; a mismatch
					// with the snapshot e means the swap did not happen and the loop runs again.
					oldEventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<PicMouseEventArgs>>(ref this.MouseDownCusEvent, newEventHandler, e);
				}while (oldEventHandler != e);
			}
			remove
			{
				EventHandler<PicMouseEventArgs> oldEventHandler = this.MouseDownCusEvent;
				EventHandler<PicMouseEventArgs> e;
				do
				{
					e = oldEventHandler;
					EventHandler<PicMouseEventArgs> newEventHandler = (EventHandler<PicMouseEventArgs>)System.Delegate.Remove(e, value);
					oldEventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<PicMouseEventArgs>>(ref this.MouseDownCusEvent, newEventHandler, e);
				} while (oldEventHandler != e);
			}
		}
		private EventHandler<PicMouseEventArgs> MouseDownCusEvent = null;
		
		/// <summary>
		/// Same lock-free accessor pattern as MouseDownCus.
		/// </summary>
		public event EventHandler<PicMouseEventArgs> MouseUpCus
		{
			add
			{
				EventHandler<PicMouseEventArgs> oldEventHandler = this.MouseUpCusEvent;
				EventHandler<PicMouseEventArgs> e;
				do
				{
					e = oldEventHandler;
					EventHandler<PicMouseEventArgs> newEventHandler = (EventHandler<PicMouseEventArgs>)System.Delegate.Combine(e, value);
					oldEventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<PicMouseEventArgs>>(ref this.MouseUpCusEvent, newEventHandler, e);
				}while (oldEventHandler != e);
			}
			remove
			{
				EventHandler<PicMouseEventArgs> oldEventHandler = this.MouseUpCusEvent;
				EventHandler<PicMouseEventArgs> e;
				do
				{
					e = oldEventHandler;
					EventHandler<PicMouseEventArgs> newEventHandler = (EventHandler<PicMouseEventArgs>)System.Delegate.Remove(e, value);
					oldEventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<PicMouseEventArgs>>(ref this.MouseUpCusEvent, newEventHandler, e);
				} while (oldEventHandler != e);
			}
		}
		private EventHandler<PicMouseEventArgs> MouseUpCusEvent = null;
		
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Draws once at construction, while arrS is still empty.
		/// </summary>
		public CFalse3DPicViewer()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			DrawPic();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if( components != null )
					components.Dispose();
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// CFalse3DPicViewer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "CFalse3DPicViewer";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CFalse3DPicViewer_KeyDown);
			this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.CFalse3DPicViewer_MouseClick);
			this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.CFalse3DPicViewer_MouseDoubleClick);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CFalse3DPicViewer_MouseDown);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.CFalse3DPicViewer_MouseMove);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CFalse3DPicViewer_MouseUp);
			this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.CFalse3DPicViewer_PreviewKeyDown);
			this.ResumeLayout(false);
		}
		#endregion
		
		#region CalPointBetweenAxislable
		/// <summary>
		/// Drops one series without repainting, so callers follow with CalPoint/DrawPic as needed.
		/// A null yID makes Hashtable.Contains throw, and the empty catch absorbs it.
		/// </summary>
		public void RemovePoints( string yID)
		{
			try
			{
				if( arrS.Contains(yID) ) arrS.Remove(yID);
			}
			catch (Exception)
			{
			}			
		}
		
		/// <summary>
		/// Stores a new series or replaces the one with the same yID. Only the first arrLen entries
		/// of xArr and yArr are used, and the arrays are kept by reference, so later edits to them
		/// appear at the next CalPoint. Nothing is rescaled or repainted here; callers run
		/// AutomateScaleXY and/or CalPoint, then DrawPic.
		/// </summary>
		public void AddYPoints( string yID, int arrLen, double[] xArr, double[] yArr, Color color, string yCursorPrecisionStr = "")
		{
			//超过，则不增加
			if( arrS.Count >= zMaxAccout) return;
			
			//有效值判断
			if ( yID == null || yID == "" || arrLen <= 0
			     || xArr == null || xArr.Length < arrLen 
			     || yArr == null || yArr.Length < arrLen ) return;
		
			// The count check runs before the argument checks, so once the table holds zMaxAccout
			// series even a replacement for an existing yID returns silently; an empty or null
			// yID, an arrLen of 0 or less, or a null or too-short array also returns without a
			// change.
			YDataInfo obj = new YDataInfo();		       //y的数据信息
			obj.yID = yID;
			obj.arrLen = arrLen;
			
			obj.yArr = yArr;
			obj.xArr = xArr;
			// One screen point per sample; CalPoint fills only the entries whose sample lies
			// inside the window, and the draw loops read only those.
			obj.pts = new Point[ arrLen];
			
			// Extremes are seeded from the first sample and the scan starts at index 1; yArr {3,
			// -2, 7} with arrLen 3 gives yMin -2 and yMax 7.
			obj.yMax = yArr[ 0];
			obj.yMin = yArr[ 0];
			obj.picLineStyle = new CLineStyle();
			obj.picLineStyle.Color = color;
			// Dash style and width are copied from the viewer's current line style; only the
			// colour comes from the caller.
			obj.picLineStyle.Style = this.picLineStyle.Style ;
			obj.picLineStyle.Width = this.picLineStyle.Width ;
			obj.yCursorPrecisionStr = yCursorPrecisionStr;
			
			for( int i = 1; i < arrLen; i++)
			{
				if ( yArr[ i] > obj.yMax) obj.yMax = yArr[ i];
				if ( yArr[ i] < obj.yMin) obj.yMin = yArr[ i];
			}

			//存储
			if( arrS.Contains( yID)) arrS[ yID] = obj;					//覆盖
			 else arrS.Add( yID, obj);
		}
		
		/// <summary>
		/// Unknown ids are ignored; a known series is recoloured and repainted at once, without
		/// CalPoint, since colour does not move any point.
		/// </summary>
		public void ChangeYColor( string yID, Color color)
		{
			try
			{
				if( arrS.Contains(yID) ) 
				{
					((YDataInfo)arrS[yID]).picLineStyle.Color = color;
					DrawPic();
				}
			}
			catch (Exception)
			{
			}						
		}
		
		/// <summary>
		/// Sets the original y range from the extremes of all series, then resizes the shown window
		/// only if the new maximum falls outside a band of plus or minus 0.125 around
		/// autoKeepIntervalOnYChange times the current yMax. If that factor were 0.8 with yMax 10,
		/// a maximum between 6.75 and 9.25 leaves the window alone, while a maximum of 12 sets yMax
		/// to 12 / 0.8 = 15.
		/// </summary>
		public virtual void AutomateScaleXY()
		{
			// NaN stands for "no series seen yet", so with an empty arrS both stay NaN and the
			// original range is not overwritten.
			double yInfo_MaxOutside = double.NaN;
			double yInfo_MinOutside = double.NaN;
			
			//y;
			IEnumerator EmuYOnXY_Another = arrS.Keys.GetEnumerator();

			while ( EmuYOnXY_Another.MoveNext()) 
			{
				YDataInfo YInfoAnother = (YDataInfo)arrS[EmuYOnXY_Another.Current];
				
				if( double.IsNaN(yInfo_MaxOutside))
				{
					yInfo_MaxOutside = YInfoAnother.yMax;
				}
				else 
				{
					if ( YInfoAnother.yMax > yInfo_MaxOutside) {
						yInfo_MaxOutside = YInfoAnother.yMax;							
					}
				}

				if( double.IsNaN(yInfo_MinOutside))
				{
					yInfo_MinOutside = YInfoAnother.yMin;
				}
				else 
				{
					if ( YInfoAnother.yMin < yInfo_MinOutside) {
						yInfo_MinOutside = YInfoAnother.yMin;							
					}
				}
			}

			// Data whose maximum and minimum are both 0 keeps the previous original range instead
			// of collapsing it to a single value.
			if( yInfo_MaxOutside == yInfo_MinOutside && yInfo_MinOutside == 0) 
			{
				
			} 
			else {
				if ( !double.IsNaN( yInfo_MaxOutside)) yMaxOriginal = yInfo_MaxOutside;
				if ( !double.IsNaN( yInfo_MinOutside)) yMinOriginal = yInfo_MinOutside;
			}
			
			//y轴原点位置设定
			if( originalPointYPercent == 1)
			{
				// With originalPointYPercent equal to 1 the axis starts at zero: the original
				// minimum is forced to 0, and samples below 0 fall outside the window, so CalPoint
				// and DrawContent skip them.
				yMinOriginal = 0;
				if ( yMaxOriginal > yMax * (autoKeepIntervalOnYChange + 0.125) || yMaxOriginal < yMax * (autoKeepIntervalOnYChange - 0.125)  )	
				{
					yMax = yMaxOriginal / autoKeepIntervalOnYChange;
					yMin = yMinOriginal;
				}
			}
			else
			{
				// Otherwise the range becomes symmetric about zero using the larger magnitude: max
				// 5 and min -8 give magnitudes 5 and 8, then 8 and -8, so the original range is
				// -8..8.
				yMaxOriginal = Math.Abs( yMaxOriginal);
				yMinOriginal = Math.Abs( yMinOriginal);
				if( yMaxOriginal > yMinOriginal)
				{
					yMinOriginal = - yMaxOriginal;
				}
				else
				{
					yMaxOriginal = yMinOriginal;
					yMinOriginal = - yMinOriginal;
				}
				// Same tolerance band as above; when it is exceeded yMin mirrors the new yMax so
				// the window stays centred on zero.
				if ( yMaxOriginal > yMax * (autoKeepIntervalOnYChange + 0.125) || yMaxOriginal < yMax * (autoKeepIntervalOnYChange - 0.125)  )	
				{
					yMax = yMaxOriginal / autoKeepIntervalOnYChange;
					yMin = - yMax;
				}
			}
		}
		/// <summary>
		/// Recomputes the per-pixel scales, tick label text and series pixel points from the
		/// current window and drawRct, after the base pass. Tick positions (start) are only read
		/// here; only their coorStr text is written. Anything that changes xMin, xMax, yMin, yMax,
		/// bIsLogCoordinate or drawRct has to be followed by this call before drawing.
		/// </summary>
		public override void CalPoint()
		{
			base.CalPoint();
			
			if( bIsLogCoordinate)
			{
				// Log mode needs xMin above 0, since Math.Log10(0) is negative infinity;
				// XLogViewClicked raises xMin to at least 1 before switching log mode on.
				logXAxisMax = Math.Log10( xMax);
				logXAxisMin = Math.Log10( xMin);
				
				// For x 1..1000 over 300 pixels: (3 - 0) / 300 = 0.01 decades per pixel.
				xValuePerPixel = (logXAxisMax - logXAxisMin) / (drawRct.Right - drawRct.Left);	//x log 坐标 1 pixel : N m
			}
			else
			{
				// For x 0..1000 over 500 pixels: 2 units per pixel.
				xValuePerPixel = (xMax - xMin) / (drawRct.Right - drawRct.Left);	//x 坐标 1 pixel : N m
			}			
			 yValuePerPixel = (yMax - yMin) / (drawRct.Top - drawRct.Bottom);	//y 坐标 1 pixel : N bar
			
			//坐标集确定
			//xPointCoordinatePos
			LinkedListNode<CCoordinatePos> next = xPointCoordinatePos.First;
			LinkedListNode<CCoordinatePos> prev = next;
			while ( prev != null)
			{
				double cv = 0;
				
				if( bIsLogCoordinate)
				{
					// A tick's value comes back from its pixel: in log mode 10 raised to
					// logXAxisMin plus the offset in decades, so with the 0.01 decades/px example
					// a tick 150 px from Left reads 10^1.5, about 31.62.
					cv = Math.Pow( 10, logXAxisMin + xValuePerPixel * (prev.Value.start.X - drawRct.Left));
				}
				else
				{
					cv = xMin + xValuePerPixel * (prev.Value.start.X - drawRct.Left);
				}
				
				// An empty precision format falls back to two decimals, so 31.6227 shows as 31.62.
				if( xCoordinatePrecisionStr != "")                  
				{
					prev.Value.coorStr = cv.ToString(xCoordinatePrecisionStr);
				}
				else
				{
					prev.Value.coorStr = cv.ToString("0.00");
				}
				prev = prev.Next;
			}
			
			//yPointCoordinatePos
			LinkedListNode<CCoordinatePos> next_y = yPointCoordinatePos.Last;
			// The y ticks are walked from last to first, but each label is computed on its own, so
			// the direction does not change the text.
			prev = next_y;
			while( prev != null)
			{
				// The pixel offset from Bottom is negative for ticks above it, and so is
				// yValuePerPixel, so their product adds a positive amount to yMin.
				double cv = yMin + (prev.Value.start.Y - drawRct.Bottom) * yValuePerPixel;
				if( yCoordinatePrecisionStr != "")
				{
					prev.Value.coorStr = cv.ToString(yCoordinatePrecisionStr);
				}
				else
				{
					prev.Value.coorStr = cv.ToString("0.00");
				}
				prev = prev.Previous;
			}
			
			//point array
			
			//y;
			IEnumerator EmuYOnXY_Another = arrS.Keys.GetEnumerator();

			while (EmuYOnXY_Another.MoveNext()) 
			{
				YDataInfo YInfoAnother = (YDataInfo)arrS[EmuYOnXY_Another.Current];
				// Only samples inside both windows get a point; the others keep whatever pts held
				// before, and DrawContent repeats the same window test so those entries are never
				// drawn.
				for( int i = 0; i < YInfoAnother.arrLen; i++)
				{
					if( YInfoAnother.xArr[ i] >= xMin && YInfoAnother.xArr[ i] <= xMax &&
			   		YInfoAnother.yArr[ i] >= yMin && YInfoAnother.yArr[ i] <= yMax)
					{
						YInfoAnother.pts[ i] = new Point();
						if( bIsLogCoordinate)
							YInfoAnother.pts[ i].X = drawRct.Left + (int)((Math.Log10( YInfoAnother.xArr[ i]) - logXAxisMin) / xValuePerPixel);
						else
							YInfoAnother.pts[ i].X = drawRct.Left + (int)((YInfoAnother.xArr[ i] - xMin) / xValuePerPixel);
						// The (int) casts truncate toward zero, so a point can land up to one
						// pixel short; at 2 units per pixel, a sample 5 units past xMin lands 2 px
						// from Left, not 2.5.
						YInfoAnother.pts[ i].Y = drawRct.Bottom + (int)((YInfoAnother.yArr[ i] - yMin) / yValuePerPixel);
					}
				}
			}
		}
		#endregion

		#region bAnalysingCursor---------添加日期：2010-07-12
		/// <summary>
		/// Snaps a requested x onto a real sample. For each series it finds the first sample
		/// strictly greater than the request and takes it or its predecessor, whichever is closer
		/// (on a tie the greater one). It records that choice in the series'
		/// xCursorIndex/xCursorValue, and it returns the choice nearest the request over all
		/// series. The scan gives the nearest sample only for ascending xArr. With xArr {0, 10, 20}
		/// and a request of 14, the first greater sample is 20 (distance 6) and 10 is closer
		/// (distance 4), so index 1 and value 10 are chosen. Returns NaN only when arrS is empty.
		/// </summary>
		protected double GetMostRencentXValue( double xCursorValue)
		{
			double retXValue = double.NaN;
			
			IEnumerator EmuYOnXY_Another = arrS.Keys.GetEnumerator();

			while ( EmuYOnXY_Another.MoveNext()) 
			{
				YDataInfo YInfoAnother = (YDataInfo)arrS[EmuYOnXY_Another.Current];
				
				int i = 0;
				for( i = 0; i < YInfoAnother.arrLen; i++)
				{
					if( YInfoAnother.xArr[ i] > xCursorValue)
					{
						int index = i;
						//去较近者
						double diffValue = YInfoAnother.xArr[ i] - xCursorValue;
						if( i - 1 >= 0 && diffValue > Math.Abs( YInfoAnother.xArr[ i - 1] - xCursorValue))
						{
							index = i - 1;
						}

						//取相应的y值，多条曲线值取最近者
						YInfoAnother.xCursorIndex = index;
						YInfoAnother.xCursorValue = YInfoAnother.xArr[ index];
						
						if( double.IsNaN( retXValue))
						{
							retXValue = YInfoAnother.xCursorValue;
						}
						else 
						{
							// Across series the snapped value nearest the request is kept; on
							// equal distances the series enumerated first wins.
							if ( Math.Abs( retXValue - xCursorValue) > Math.Abs( YInfoAnother.xCursorValue - xCursorValue))
								retXValue = YInfoAnother.xCursorValue;
						}
				    	break;
					}
				}
				
				// Reached when the loop ends without a break, meaning every sample is at or below
				// the request; a request of 25 with xArr {0, 10, 20} takes the last index, 2.
				if( i >= YInfoAnother.arrLen)
				{
					YInfoAnother.xCursorIndex = YInfoAnother.arrLen - 1;
					YInfoAnother.xCursorValue = YInfoAnother.xArr[ YInfoAnother.xCursorIndex];
						
					if( double.IsNaN( retXValue))
					{
						retXValue = YInfoAnother.xCursorValue;
					}
					else 
					{
						if ( Math.Abs( retXValue - xCursorValue) > Math.Abs( YInfoAnother.xCursorValue - xCursorValue))
							retXValue = YInfoAnother.xCursorValue;
					}
				}
			}
			
			return retXValue;
		}
		
		/// <summary>
		/// Returns the series whose last snapped xCursorValue equals the given value exactly; the
		/// double comparison with == matches only when the value came from the same
		/// GetMostRencentXValue pass that set those fields.
		/// </summary>
		public List< YDataInfo> HitYPointByXCursorValue( double xCursorValue)
		{
			List< YDataInfo> retList = new List< YDataInfo>();
			
			//y;
			IEnumerator EmuYOnXY_Another = arrS.Keys.GetEnumerator();

			while ( EmuYOnXY_Another.MoveNext()) 
			{
				YDataInfo YInfoAnother = (YDataInfo)arrS[EmuYOnXY_Another.Current];
				
				if( YInfoAnother.xCursorValue == xCursorValue)
				{
					retList.Add( YInfoAnother);
				}
			}
			
			return retList;
		}
		/// <summary>
		/// Builds the small handle box drawn around the selected cursor, using the linear
		/// value-to-pixel mapping. It is centred on the cursor's pixel x and is 8 px tall. With a
		/// cursor width of 1, lineWidth is 3 and the half width truncates to 1, so the box spans
		/// x-10 to x+10. With no selection it returns an empty rectangle at the origin.
		/// </summary>
		public Rectangle GetSelCurThinRct()
		{
			Rectangle retRct = new Rectangle();
			
			if( curSelCursor >= 0)
			{
				retRct.X = (int)((xCursorValues[ curSelCursor] - xMin) / xValuePerPixel ) + drawRct.Left;
				int lineWidth = (int)cursorLineStyle.Width + 2;
				int left = retRct.X - lineWidth / 2 - 1;
				int right = retRct.X + lineWidth / 2 + 1;
				left -= 8;
				right += 8;
				retRct.X = left;
				retRct.Width = right - left;
				// Height/4*3 is integer arithmetic: with Height 200 it is 150, so the box centre
				// sits 50 px below Top and the box spans 46 to 54 px below it.
				int bottom = drawRct.Bottom - drawRct.Height / 4 * 3;
				retRct.Y = bottom - 4;
				retRct.Height = 8;
			}

			return retRct;
		}
		#endregion
		
		#region DrawContent--------------添加日期：2010-07-12
		/// <summary>
		/// Paints on top of the base drawing: tick labels, axis titles, the picture name, optional
		/// sample markers, the series polylines, cursors and the rotateHz multiple lines. Series
		/// pixels come from CalPoint's cache; only cursor and multiple-line positions are converted
		/// here. The shared sbrForDrawing and penForDrawing are restyled before each use, so each
		/// block sets every property it depends on.
		/// </summary>
		protected override void DrawContent(Graphics graphicsObject)
		{
			base.DrawContent(graphicsObject);
			
			PointF start = new PointF();		//float 型坐标绘制坐标轴坐标
			SizeF sizeStr = new SizeF();		//保存坐标轴上坐标值绘制的矩形范围
			
			//coordinate point
			sbrForDrawing.Color = coordinateStrStyle.Color;
			LinkedListNode<CCoordinatePos> next = xPointCoordinatePos.First;
			while ( next != null)
			{
				sizeStr = graphicsObject.MeasureString( next.Value.coorStr, coordinateStrStyle.Font);
				// The first x label is left-aligned at its tick, the last right-aligned so it ends
				// at its tick, and the others are centred.
				if( next == xPointCoordinatePos.First)
					graphicsObject.DrawString( next.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing, next.Value.start.X, next.Value.start.Y);
				else
				{
					if( next == xPointCoordinatePos.Last)
						graphicsObject.DrawString( next.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing, next.Value.start.X - sizeStr.Width, next.Value.start.Y);
					else
						graphicsObject.DrawString( next.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing, next.Value.start.X - sizeStr.Width / 2, next.Value.start.Y);
				}
				next = next.Next;
			}
			// Height of the last x label measured, reused to put the x title one text line under
			// the axis and to place the picture name; it is 0 when there are no x ticks.
			float xHeight = sizeStr.Height;
			
			next = yPointCoordinatePos.First;
			while( next != null)
			{
				sizeStr = graphicsObject.MeasureString( next.Value.coorStr, coordinateStrStyle.Font);
				// Y labels are right-aligned just left of their tick; the first is drawn below its
				// tick, the last above it, and the others are vertically centred.
				if( next == yPointCoordinatePos.First)
					graphicsObject.DrawString( next.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing, next.Value.start.X - sizeStr.Width, next.Value.start.Y);
				else
				{
					if( next == yPointCoordinatePos.Last)
						graphicsObject.DrawString( next.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing, next.Value.start.X - sizeStr.Width, next.Value.start.Y - sizeStr.Height);
					else
						graphicsObject.DrawString( next.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing, next.Value.start.X - sizeStr.Width, next.Value.start.Y - sizeStr.Height / 2);
				}
				next = next.Next;
			}
			
			//coordinate string
			sbrForDrawing.Color = xUnitStrStyle.Color;
			sizeStr = graphicsObject.MeasureString( xCoordinateName + "/" + xCoordinateUnitName, xUnitStrStyle.Font);
			graphicsObject.DrawString( xCoordinateName + "/" + xCoordinateUnitName, xUnitStrStyle.Font, sbrForDrawing, drawRct.Right - sizeStr.Width, drawRct.Bottom + xHeight);
			
			sbrForDrawing.Color = yUnitStrStyle.Color;
			sizeStr = graphicsObject.MeasureString( yCoordinateName + "/" + yCoordinateUnitName, yUnitStrStyle.Font);
			// The y title is pulled left by its width but by no more than leftReminderOfDrawPart,
			// so a wide title runs to the right over the chart instead of past that margin.
			graphicsObject.DrawString( yCoordinateName + "/" + yCoordinateUnitName, yUnitStrStyle.Font, sbrForDrawing, (float)(drawRct.Left - (sizeStr.Width >= leftReminderOfDrawPart ? leftReminderOfDrawPart : sizeStr.Width)), drawRct.Top - sizeStr.Height);

			//picName
			if( picName != "")
			{
				sbrForDrawing.Color = picNameStrStyle.Color;
				sizeStr = graphicsObject.MeasureString( picName, picNameStrStyle.Font);
				int picNamePosX = this.ClientRectangle.Width / 2 - (int)(sizeStr.Width / 2);
				int picNamePosY = (int)(this.ClientRectangle.Bottom - xHeight * 3 / 2);
				// A nonzero distance overrides centring: a positive one measures from the left (or
				// top) edge and a negative one from the right (or bottom), so -120 puts the name's
				// left edge 120 px in from the right.
				if( PicNameHorizontalDistance != 0) picNamePosX = PicNameHorizontalDistance > 0 ? this.ClientRectangle.Left + PicNameHorizontalDistance : this.ClientRectangle.Right + PicNameHorizontalDistance;
				if( PicNameVerticalDistance != 0) picNamePosY = PicNameVerticalDistance > 0 ? this.ClientRectangle.Top + PicNameVerticalDistance : this.ClientRectangle.Bottom + PicNameVerticalDistance;
				graphicsObject.DrawString( picName, picNameStrStyle.Font, sbrForDrawing, picNamePosX, picNamePosY);
			}
			
			//draw points
			switch( drawPointStyle.DrawPointType )
			{
				case EDrawPointType.None: break;
				case EDrawPointType.Circle:
					// The casts rely on drawPointStyle being the subclass that matches its
					// DrawPointType; a mismatch throws InvalidCastException.
					int rad = ((CDrawPointCircle)drawPointStyle).Radius;
					int diameter = rad * 2;				//直径
					
					//y;
					IEnumerator EmuYOnXY_BeginDrawP = arrS.Keys.GetEnumerator();
		
					while (EmuYOnXY_BeginDrawP.MoveNext()) 
					{
						YDataInfo YInfoBeginDrawP = (YDataInfo)arrS[EmuYOnXY_BeginDrawP.Current];
						sbrForDrawing.Color = YInfoBeginDrawP.picLineStyle.Color;
						
						for( int i = 0; i < YInfoBeginDrawP.arrLen; i++)
						{
							if( YInfoBeginDrawP.xArr[ i] >= xMin && YInfoBeginDrawP.xArr[ i] <= xMax &&
					   		YInfoBeginDrawP.yArr[ i] >= yMin && YInfoBeginDrawP.yArr[ i] <= yMax)
							{
								graphicsObject.FillEllipse( sbrForDrawing, 
						      YInfoBeginDrawP.pts[ i].X - rad, 
						      YInfoBeginDrawP.pts[ i].Y - rad, 
						      diameter, diameter);
							}
						}
					}
					break;
				case EDrawPointType.Square:
					int halfH = ((CDrawPointSquare)drawPointStyle).HalfHeihgt;
					int halfW = ((CDrawPointSquare)drawPointStyle).HalfWidth;
					int height = halfH * 2;				//高
					int width = halfW * 2;				//宽
					
					//y;
					IEnumerator EmuYOnXY_BeginDrawP_S = arrS.Keys.GetEnumerator();
		
					while (EmuYOnXY_BeginDrawP_S.MoveNext()) 
					{
						YDataInfo YInfoBeginDrawP = (YDataInfo)arrS[EmuYOnXY_BeginDrawP_S.Current];
						sbrForDrawing.Color = YInfoBeginDrawP.picLineStyle.Color;
						
						for( int i = 0; i < YInfoBeginDrawP.arrLen; i++)
						{
							if( YInfoBeginDrawP.xArr[ i] >= xMin && YInfoBeginDrawP.xArr[ i] <= xMax &&
					   		YInfoBeginDrawP.yArr[ i] >= yMin && YInfoBeginDrawP.yArr[ i] <= yMax)
							{
								graphicsObject.FillRectangle( sbrForDrawing, 
						      YInfoBeginDrawP.pts[ i].X - halfW, 
						      YInfoBeginDrawP.pts[ i].Y - halfH, 
						      width, height);
							}
						}
					}
					break;
			}
			
			//y;
			IEnumerator EmuYOnXY = arrS.Keys.GetEnumerator();
		
			while (EmuYOnXY.MoveNext()) 
			{
				YDataInfo YInfo = (YDataInfo)arrS[EmuYOnXY.Current];
				penForDrawing.Color = YInfo.picLineStyle.Color;
				penForDrawing.DashStyle = YInfo.picLineStyle.Style;
				penForDrawing.Width = YInfo.picLineStyle.Width;
				
				// A segment joins samples i and i+1 and is drawn only when both ends are inside
				// the window, so a series that leaves the window shows a gap rather than a clipped
				// line.
				for( int i = 0; i < YInfo.arrLen - 1; i++)
				{
					if( YInfo.xArr[ i] >= xMin && YInfo.xArr[ i] <= xMax &&
			   		YInfo.yArr[ i] >= yMin && YInfo.yArr[ i] <= yMax &&
					   YInfo.xArr[ i + 1] >= xMin && YInfo.xArr[ i + 1] <= xMax &&
			   		YInfo.yArr[ i + 1] >= yMin && YInfo.yArr[ i + 1] <= yMax)
					{
				   		graphicsObject.DrawLine( penForDrawing, YInfo.pts[ i], YInfo.pts[ i+1]);
					}
			   }
			}
			
			#region bAnalysingCursor
			if( (leftMousePurpose & ELeftMousePurpose.CursorValue) == ELeftMousePurpose.CursorValue)
			{
				if( bAnalysingCursor)
				{
					// The entries are copied into a separate list so the loop below can write
					// snapped values back into xCursorValues without enumerating that dictionary
					// at the same time.
					List< KeyValuePair<int, double>> allCV = new List<KeyValuePair<int, double>>();
					IEnumerator enumerator = xCursorValues.Keys.GetEnumerator();
					while( enumerator.MoveNext())
					{
						int i = (int)enumerator.Current;
						double cv = xCursorValues[ i];
						allCV.Add( new KeyValuePair<int, double>( i, cv));
					}
					
					foreach( KeyValuePair<int, double> kv in allCV)
					{
						int cIdx = kv.Key;
						double cv = kv.Value;
						// Each stored cursor is snapped to its nearest sample and the snapped
						// value is saved back, so cursors move onto data at every repaint; cursors
						// outside the window are skipped.
						cv = GetMostRencentXValue(cv);

						if(! double.IsNaN( cv) && cv >= xMin && cv <= xMax)
						{
							xCursorValues[ cIdx] = cv;
							string xcStr = cv.ToString( xCursorPrecisionStr);
							Rectangle rect = new Rectangle();
							int x = (int)((cv - xMin) / xValuePerPixel ) + drawRct.Left;
							
							rect.X = x;
							rect.Y = drawRct.Top + 2;
							penForDrawing.Color = cursorLineStyle.Color;
	  			 			penForDrawing.DashStyle = cursorLineStyle.Style;
	  			 			penForDrawing.Width = cursorLineStyle.Width;
	  			 			
	  			 			if( cIdx == curSelCursor)
	  			 			{
	  			 				// The selected cursor line is drawn 2 px wider than the others.
	  			 				penForDrawing.Width = cursorLineStyle.Width + 2;
	  			 			}
	  			 			
							graphicsObject.DrawLine( penForDrawing, rect.X, drawRct.Top, rect.X, drawRct.Bottom);
							rect.X = rect.X + 1;
							
							//绘光标选择框
							if( cIdx == curSelCursor)
							{
								// The six strokes form two small arrowheads inside the handle box,
								// tips at X+8 and Right-8, each pointing in toward the cursor
								// line.
								Rectangle retRct = GetSelCurThinRct();
								
								penForDrawing.Width = 1;
								
								graphicsObject.DrawLine( penForDrawing, retRct.X, retRct.Y + 4, retRct.X + 8, retRct.Y + 4);
								graphicsObject.DrawLine( penForDrawing, retRct.X + 4, retRct.Top, retRct.X + 8, retRct.Y + 4);
								graphicsObject.DrawLine( penForDrawing, retRct.X + 4, retRct.Bottom, retRct.X + 8, retRct.Y + 4);
								graphicsObject.DrawLine( penForDrawing, retRct.Right, retRct.Y + 4, retRct.Right - 8, retRct.Y + 4);
								graphicsObject.DrawLine( penForDrawing, retRct.Right - 4, retRct.Top, retRct.Right - 8, retRct.Y + 4);
								graphicsObject.DrawLine( penForDrawing, retRct.Right - 4, retRct.Bottom, retRct.Right - 8, retRct.Y + 4);
							}
							
							sizeStr = graphicsObject.MeasureString( xcStr, cursorStrStyle.Font);
							rect.Width = (int)sizeStr.Width;
							rect.Height = (int)sizeStr.Height;
							// The label starts 1 px right of the line; if that would cross the
							// right edge, subtracting width+2 moves it so its right edge sits 1 px
							// left of the line.
							if( rect.Right > drawRct.Right) rect.X = rect.X - rect.Width - 2;	//显示在图区域范围内
							
							//恢复背景
							if( cursorBackGroundColor != Color.Transparent)
							{
								sbrForDrawing.Color = cursorBackGroundColor;
								graphicsObject.FillRectangle( sbrForDrawing, rect);
							}

							sbrForDrawing.Color = cursorStrStyle.Color;
							graphicsObject.DrawString( xcStr, cursorStrStyle.Font, sbrForDrawing, rect.X, rect.Y);
							
							//！获取该光标对用的坐标y值标识
							List<YDataInfo> retList = HitYPointByXCursorValue( cv);
							// For each series snapped to this cursor: a dotted line from the
							// cursor to the right edge at the sample's height, a red 6x6 square on
							// the sample, and the y value printed just above that line at the
							// right edge, formatted with the series' own precision when it has one
							// and the viewer's yCursorPrecisionStr otherwise.
							foreach ( YDataInfo infoTmp in retList)
							{
								int y = (int)((infoTmp.yArr[ infoTmp.xCursorIndex] - yMin) / yValuePerPixel + drawRct.Bottom );
	  			 				penForDrawing.Color = infoTmp.picLineStyle.Color;
	  			 				penForDrawing.DashStyle = DashStyle.Dot;
	  			 				penForDrawing.Width = cursorLineStyle.Width;
								graphicsObject.DrawLine( penForDrawing, x, y, drawRct.Right, y);
								
								graphicsObject.FillRectangle( Brushes.Red, x - 3, y - 3, 6, 6);

								//获取真实光标对应y值
								if( infoTmp.yCursorPrecisionStr != "") xcStr = infoTmp.yArr[ infoTmp.xCursorIndex].ToString( infoTmp.yCursorPrecisionStr);
								else xcStr = infoTmp.yArr[ infoTmp.xCursorIndex].ToString( yCursorPrecisionStr);

								sizeStr = graphicsObject.MeasureString( xcStr, cursorStrStyle.Font);
								rect.Width = (int)sizeStr.Width;
								rect.Height = (int)sizeStr.Height;
								rect.X = drawRct.Right - (int)(sizeStr.Width) - 2;
								rect.Y = y - (int)sizeStr.Height - 2;
								
								//恢复背景
								if( cursorBackGroundColor != Color.Transparent)
								{
									sbrForDrawing.Color = cursorBackGroundColor;
									graphicsObject.FillRectangle( sbrForDrawing, rect);
								}
								
								sbrForDrawing.Color = infoTmp.picLineStyle.Color;
								graphicsObject.DrawString( xcStr, cursorStrStyle.Font, sbrForDrawing, rect.X, rect.Y);
							}
						}
					}
				}
				else
				{
					// Single-cursor mode: the cursor is drawn only if its stored value is in the
					// window, and the stored value is then replaced by the snapped sample value.
					if( xCursorValue >= xMin && xCursorValue <= xMax)
					{
						double cv = GetMostRencentXValue(xCursorValue);
						
						if( ! double.IsNaN( cv) && cv >= xMin && cv <= xMax)
						{
							xCursorValue = cv;
							
							// Label lines are kept as key/text pairs, series lines keyed by yID
							// and the extra lines by XV and XA; at draw time a key found in arrS
							// selects that series' colour and any other key uses the cursor text
							// colour.
							List<KeyValuePair<string, string>> allYCoordinatePrecisionStr = new List<KeyValuePair<string, string>>();
							
							string xcStr = xCoordinateName + ":" + xCursorValue.ToString( xCursorPrecisionStr) + xCoordinateUnitName + "\r\n";

							allYCoordinatePrecisionStr.Add( new KeyValuePair<string, string>( "XV", xcStr));
							
							//y;
							IEnumerator emuYOnXY_STime = arrS.Keys.GetEnumerator();
							while ( emuYOnXY_STime.MoveNext()) 
							{
								YDataInfo YInfoAnother = (YDataInfo)arrS[emuYOnXY_STime.Current];
								
								// The exact comparison matches series whose snap chose this same
								// value in the call just above.
								if( YInfoAnother.xCursorValue == xCursorValue)
								{
									string ycStr = YInfoAnother.yID + ":" + YInfoAnother.yArr[ YInfoAnother.xCursorIndex].ToString( yCursorPrecisionStr) + yCoordinateUnitName + "\r\n";
									xcStr += ycStr;
									allYCoordinatePrecisionStr.Add( new KeyValuePair<string, string>( YInfoAnother.yID, ycStr));
								}
							}
								
							//add x step
							if( BXCursorAcrossSpan)
							{
								string xStepStr = "xStep:" + xCursorAcrossSpan.ToString( XCursorPrecisionStr) + XCoordinateUnitName + "\r\n";
								xcStr += xStepStr;
								
								allYCoordinatePrecisionStr.Add( new KeyValuePair<string, string>( "XA", xStepStr));
							}

							Rectangle rect = new Rectangle();
							// In log mode the pixel comes from log10 of the value, matching the
							// log tick scale.
							if( bIsLogCoordinate) rect.X = (int)((Math.Log10( xCursorValue) - logXAxisMin) / xValuePerPixel ) + drawRct.Left;
							else rect.X = (int)((xCursorValue - xMin) / xValuePerPixel ) + drawRct.Left;

							rect.Y = drawRct.Top + 2;
							penForDrawing.Color = cursorLineStyle.Color;
	  			 			penForDrawing.DashStyle = cursorLineStyle.Style;
	  			 			penForDrawing.Width = cursorLineStyle.Width;
							graphicsObject.DrawLine( penForDrawing, rect.X, drawRct.Top, rect.X, drawRct.Bottom);
							rect.X = rect.X + 1;							
							
							// The whole multi-line text is measured once to size the background
							// box, then each line is drawn separately, moving down by its own
							// height rounded up.
							sizeStr = graphicsObject.MeasureString( xcStr, cursorStrStyle.Font);
							rect.Width = (int)sizeStr.Width;
							rect.Height = (int)sizeStr.Height;
							if( rect.Right > drawRct.Right) rect.X = rect.X - rect.Width - 2;	//显示在图区域范围内

							//恢复背景
							if( cursorBackGroundColor != Color.Transparent)
							{
								sbrForDrawing.Color = cursorBackGroundColor;
								graphicsObject.FillRectangle( sbrForDrawing, rect);
							}
							
							int totalHetight = rect.Y;
							foreach( KeyValuePair<string, string> ycKV in allYCoordinatePrecisionStr)
							{
								if( arrS.Contains( ycKV.Key))
								{
									sbrForDrawing.Color = ((YDataInfo)arrS[ ycKV.Key]).picLineStyle.Color;;
								}
								else
								{
									sbrForDrawing.Color = cursorStrStyle.Color;
								}
								sizeStr = graphicsObject.MeasureString( ycKV.Value, cursorStrStyle.Font);
								graphicsObject.DrawString( ycKV.Value, cursorStrStyle.Font, sbrForDrawing, rect.X, totalHetight);
								totalHetight += (int)Math.Ceiling(sizeStr.Height);
							}
						}
					}
				}
			}
			#endregion
			
			// Draws lines at rotateHz times 1 through 10, but only when rotateHz itself is inside
			// the window, and skips any multiple outside it; the first line is 2 px wide and the
			// rest 1 px. With rotateHz 20 on a 0..100 axis, lines appear at 20, 40, 60, 80 and
			// 100.
			if( BViewBeiPin && rotateHz >= xMin && rotateHz <= xMax)
			{
				double headCV = rotateHz;
				for( int i = 1; i <= 10; i++)
				{
					headCV = rotateHz * i;
					
					if( headCV >= xMin && headCV <= xMax)
					{
						Rectangle rect = new Rectangle();
						if( bIsLogCoordinate) rect.X = (int)((Math.Log10( headCV) - logXAxisMin) / xValuePerPixel ) + drawRct.Left;
						else rect.X = (int)((headCV - xMin) / xValuePerPixel ) + drawRct.Left;
						rect.Y = drawRct.Top + 2;
						
						penForDrawing.Color = Color.LightSkyBlue;
						penForDrawing.DashStyle = DashStyle.Dot;
						
						if( i == 1) penForDrawing.Width = 2;
						else penForDrawing.Width = 1;
						
						graphicsObject.DrawLine( penForDrawing, rect.X, drawRct.Top, rect.X, drawRct.Bottom);
						rect.X = rect.X + 1;
						
						sizeStr = graphicsObject.MeasureString( headCV.ToString( xCursorPrecisionStr), cursorStrStyle.Font);
						rect.Width = (int)sizeStr.Width;
						rect.Height = (int)sizeStr.Height;
						if( rect.Right > drawRct.Right) rect.X = rect.X - rect.Width - 2;	//显示在图区域范围内
						
						//恢复背景
						if( cursorBackGroundColor != Color.Transparent)
						{
							sbrForDrawing.Color = cursorBackGroundColor;
							graphicsObject.FillRectangle( sbrForDrawing, rect);
						}

						sbrForDrawing.Color = cursorStrStyle.Color;
						graphicsObject.DrawString( headCV.ToString( xCursorPrecisionStr), cursorStrStyle.Font, sbrForDrawing, rect.X, rect.Y);
					}				
				}
			}
		}
		#endregion
		
		#region 增加减小 返回众显--------添加日期：2010-07-13
		/// <summary>
		/// Halves the x span, with at least 1 unit kept; 0..1000 becomes 0..500, or 500..1000 when
		/// XScaleLeft2Right is false. Any exception is absorbed and the view is left as it was at
		/// that point.
		/// </summary>
		public override void MakeXBigger()
		{
			try
			{
				base.MakeXBigger ();
				
				double xR = xMax - xMin;
				double next = xR / 2;
				if( next < 1) next = 1;
				if( XScaleLeft2Right)
					xMax = xMin + next;
				else
					xMin += next;
				CalPoint();
				DrawPic();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Doubles the x span, capped at 1.024e6 units; 0..600000 would need 1.2e6, so it becomes
		/// 0..1.024e6.
		/// </summary>
		public override void MakeXSmaller()
		{
			try
			{
				double xR = xMax - xMin;
				double next = xR * 2;
				if( next > 1.024e6) next = 1.024e6;
				if( XScaleLeft2Right)
					xMax = xMin + next;
				else
					xMin = xMax - next;
				CalPoint();
				DrawPic();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Restores both axes to the stored original ranges and switches the x axis back to linear
		/// before recomputing.
		/// </summary>
		public override void DrawOriginal()
		{
			try
			{
				//测量值坐标区域初始化
				xMax = xMaxOriginal;
				xMin = xMinOriginal;
				yMax = yMaxOriginal;
				yMin = yMinOriginal;
				bIsLogCoordinate = false;
				CalPoint();
				DrawPic();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// If yMin and yMax share a sign (product of 0 or more), the span halves with yMin kept, so
		/// 0..10 becomes 0..5, and it never goes below 1e-6. If they straddle zero, each bound
		/// halves toward zero, so -8..8 becomes -4..4, but neither bound ends up closer to zero
		/// than 1.
		/// </summary>
		public override void MakeYBigger()
		{
			try
			{
				if( yMin * yMax >= 0)
				{
					double yR = yMax - yMin;
					double next = yR / 2;
					if( next < 1e-6) next = 1e-6;
					
					yMax = yMin + next;
				}
				else
				{
					double next1 = yMax / 2;
					double next2 = yMin / 2;
					if( next1 < 1) next1 = 1;
					if( next2 > -1) next2 = -1;
					yMax = next1;
					yMin = next2;
				}
				
				CalPoint();
				DrawPic();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Counterpart of MakeYBigger: the span, or each bound when the range straddles zero,
		/// doubles with magnitudes capped at 1.024e6, so -8..8 becomes -16..16.
		/// </summary>
		public override void MakeYSmaller()
		{
			try
			{
				if( yMin * yMax >= 0)
				{
					double yR = yMax - yMin;
					double next = yR * 2;
					if( next > 1.024e6) next = 1.024e6;
					
					yMax = yMin + next;
				}
				else
				{
					double next1 = yMax * 2;
					double next2 = yMin * 2;
					if( next1 > 1.024e6) next1 = 1.024e6;
					if( next2 < -1.024e6) next2 = -1.024e6;
					yMax = next1;
					yMin = next2;
				}
				
				CalPoint();
				DrawPic();
			}
			catch (Exception)
			{
			}
		}

		#region 倍频
		/// <summary>
		/// Toggles the rotateHz multiple lines and repaints; no CalPoint is needed since only
		/// overlays change.
		/// </summary>
		public override void BeiPinClicked()
		{
			try {
				base.BeiPinClicked();
				
				BViewBeiPin = !BViewBeiPin;
				
				DrawPic();
			}
			catch (Exception)
			{
			}
		}
		#endregion
		
		#region 添加光标
		/// <summary>
		/// Repaints after the base handling of the add-cursor command.
		/// </summary>
		public override void AddCursorClicked()
		{
			try {
				base.AddCursorClicked();
				
				DrawPic();
			}
			catch (Exception)
			{
			}
		}
		#endregion
		
		#region 鼠标 区域缩放
		public override void AreaScaleClicked()
		{
			try {
				base.AreaScaleClicked();
				
				// Entering exactly the AreaScale purpose hides the rotateHz multiple lines.
				if( LeftMousePurpose == ELeftMousePurpose.AreaScale) BViewBeiPin = false;
				DrawPic();
			}
			catch (Exception)
			{
			}
		}
		#endregion
		#region 曲线平滑
		public override void XiHuaClicked()
		{
			try {
				base.XiHuaClicked();
				
				// Entering exactly the XiHua purpose hides the rotateHz multiple lines as well.
				if( LeftMousePurpose == ELeftMousePurpose.XiHua) BViewBeiPin = false;
				DrawPic();
			}
			catch (Exception)
			{
			}
		}
		#endregion
		#endregion
		
		#region---------key
		/// <summary>
		/// Raised by the key handler, in place of a repaint, when a step moves the cursor below
		/// xMin; same lock-free accessors as the mouse events.
		/// </summary>
		public event EventHandler CursorLeftLeft
		{
		  add
		  {
		    EventHandler oldEventHandler = CursorLeftLeftEvent;
		    EventHandler e;
		    do
		    {
		      e = oldEventHandler;
		      EventHandler newEventHandler = (EventHandler)Delegate.Combine(e, value);
		      oldEventHandler = Interlocked.CompareExchange<EventHandler>(ref CursorLeftLeftEvent, newEventHandler, e);
		    }
		    while (oldEventHandler != e);
		  }
		  remove
		  {
		    EventHandler oldEventHandler = CursorLeftLeftEvent;
		    EventHandler e;
		    do
		    {
		      e = oldEventHandler;
		      EventHandler newEventHandler = (EventHandler)Delegate.Remove(e, value);
		      oldEventHandler = Interlocked.CompareExchange<EventHandler>(ref CursorLeftLeftEvent, newEventHandler, e);
		    }
		    while (oldEventHandler != e);
		  }
		}
		
		private EventHandler CursorLeftLeftEvent;
		
		/// <summary>
		/// Raised in place of a repaint when a step moves the cursor above xMax.
		/// </summary>
		public event EventHandler CursorRightRight
		{
		  add
		  {
		    EventHandler oldEventHandler = CursorRightRightEvent;
		    EventHandler e;
		    do
		    {
		      e = oldEventHandler;
		      EventHandler newEventHandler = (EventHandler)Delegate.Combine(e, value);
		      oldEventHandler = Interlocked.CompareExchange<EventHandler>(ref CursorRightRightEvent, newEventHandler, e);
		    }
		    while (oldEventHandler != e);
		  }
		  remove
		  {
		    EventHandler oldEventHandler = CursorRightRightEvent;
		    EventHandler e;
		    do
		    {
		      e = oldEventHandler;
		      EventHandler newEventHandler = (EventHandler)Delegate.Remove(e, value);
		      oldEventHandler = Interlocked.CompareExchange<EventHandler>(ref CursorRightRightEvent, newEventHandler, e);
		    }
		    while (oldEventHandler != e);
		  }
		}
		
		private EventHandler CursorRightRightEvent;
		
		/// <summary>
		/// Left/Up move the cursor to the nearest sample strictly below it across all series, and
		/// Right/Down to the nearest strictly above. In multi-cursor mode the selected cursor's
		/// value is loaded into xCursorValue first and written back after the step. If the new
		/// value is outside the window and the matching edge event has a subscriber, that event is
		/// raised; otherwise the control repaints.
		/// </summary>
		public void CFalse3DPicViewer_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				if( bAnalysingCursor && curSelCursor >= 0)
				    xCursorValue = xCursorValues[ curSelCursor];
				
				double xpos = double.NaN;
				
				IEnumerator EmuYOnXY_GetCursorXpos = arrS.Keys.GetEnumerator();
				switch( e.KeyCode)
				{
					case Keys.Left:
					case Keys.Up:
					    while ( EmuYOnXY_GetCursorXpos.MoveNext()) 
								{
						    YDataInfo YInfo = (YDataInfo)arrS[EmuYOnXY_GetCursorXpos.Current];
						    // Scanning from the end, the first sample below the cursor is taken,
						    // and the largest such value across series is kept: a cursor at 14
						    // with series {0, 10, 20} and {5, 12} gives candidates 10 and 12, so
						    // 12.
						    for( int i = YInfo.arrLen - 1; i >= 0; i--)
						    {
							    if( YInfo.xArr[ i] < xCursorValue)
							    {
								    if( double.IsNaN( xpos)) xpos = YInfo.xArr[ i];
								    else 
								    {
									    if ( xpos < YInfo.xArr[ i]) 
									    {
										    xpos = YInfo.xArr[ i];
									    }
								    }
								    break;
							    }
						    }
					    }
						break;
						
					case Keys.Right:
					case Keys.Down:
					    while ( EmuYOnXY_GetCursorXpos.MoveNext()) 
					    {
						    YDataInfo YInfo = (YDataInfo)arrS[EmuYOnXY_GetCursorXpos.Current];
						    // Mirror case: the smallest value above the cursor, so a cursor at 14
						    // with series {0, 10, 20} and {15, 30} moves to 15.
						    for( int i = 0; i < YInfo.arrLen; i++)
						    {
							    if( YInfo.xArr[ i] > xCursorValue)
							    {
								    if( double.IsNaN( xpos)) xpos = YInfo.xArr[ i];
								    else 
								    {
									    if ( xpos > YInfo.xArr[ i]) 
									    {
										    xpos = YInfo.xArr[ i];
									    }
								    }
								    break;
							    }
						    }
					    }
					    break;
				}
					
				// With no sample beyond the cursor in that direction, or any other key, xpos stays
				// NaN and nothing changes.
				if( ! double.IsNaN( xpos))
				{
					// The step width is taken before xCursorValue is overwritten; a move from 14
					// to 12 stores 2.
					if( BXCursorAcrossSpan) xCursorAcrossSpan = Math.Abs( xCursorValue - xpos);

					xCursorValue = xpos;
					
					if( bAnalysingCursor && curSelCursor >= 0)
					    xCursorValues[ curSelCursor] = xCursorValue;
					
					if( xCursorValue < xMin && CursorLeftLeftEvent != null)
					{
						CursorLeftLeftEvent(this, new EventArgs());
					}
					else
					{
						if( xCursorValue > xMax && CursorRightRightEvent != null)
						{
							CursorRightRightEvent(this, new EventArgs());
						}
						else DrawPic();
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Empties the series table and repaints; cursor values in xCursorValues are kept.
		/// </summary>
		public void RemoveAllPoints()
		{
			try
			{
				arrS.Clear();
				DrawPic();
			}
			catch (Exception)
			{

			}
		}

		private void CFalse3DPicViewer_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
		}
		#endregion
		
		#region 鼠标 按下 移动 响应---------添加日期：2010-07-14
		/// <summary>
		/// For a left press: if the multiple lines are shown and the purpose is not exactly
		/// CursorValue, the grab logic runs first; then the AreaScale flag takes precedence over
		/// the CursorValue flag. A right press goes to RightMouseDown.
		/// </summary>
		private void CFalse3DPicViewer_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try {
				if( e.Button == MouseButtons.Left)
				{
					if( BViewBeiPin && LeftMousePurpose != ELeftMousePurpose.CursorValue) 
						BeiPin_LeftMouseDown(sender, e);
					
					if( (leftMousePurpose & ELeftMousePurpose.AreaScale) == ELeftMousePurpose.AreaScale)
					{
						AreaScale_LeftMouseDown(sender, e);
					}
					else
					{
						if( (leftMousePurpose & ELeftMousePurpose.CursorValue) == ELeftMousePurpose.CursorValue)
						{
							AddCursor_LeftMouseDown(sender, e);
						}
					}
				}
				else
				{
					if( e.Button == MouseButtons.Right)
					{
						RightMouseDown(sender, e);
					}
				}
			} catch (System.Exception)
			{
			}
		}
		
		/// <summary>
		/// Location of the last left press that landed on a cursor line.
		/// </summary>
		public Point hitLocation;
		/// <summary>
		/// Handles a left press inside drawRct in cursor mode. If the first multiple line is
		/// grabbed, the press just releases it. Otherwise a press within 3 px of that line, when
		/// shown, grabs it. In multi-cursor mode, a press in the selected cursor's handle box
		/// deselects it, a press on a cursor line selects that cursor and starts a drag, and any
		/// other press moves the selected cursor there. In single-cursor mode the cursor moves to
		/// the pressed x.
		/// </summary>
		protected virtual void AddCursor_LeftMouseDown(object sender,  System.Windows.Forms.MouseEventArgs e)
		{
			if( drawRct.Contains( e.Location))
			{
				if( bHaveClickedInBeiPin)
				{
					bHaveClickedInBeiPin = false;
				}
				else
				{
					// Saved so a right press can cancel a grab and restore rotateHz.
					preRotateHz = rotateHz;
					
					double valueOnXAxis = 0;

					int x = -1;
					
					if( bIsLogCoordinate)
					{
						// Pixel to value in log mode: decades from the pixel offset, then 10
						// raised to that; with logXAxisMin 0 and 0.01 decades/px, a press 200 px
						// right of Left gives 10^2 = 100.
						valueOnXAxis = Math.Pow( 10, ( e.X - drawRct.Left) * xValuePerPixel + logXAxisMin );
						double rH = Math.Log10( rotateHz);
						if( rH >= logXAxisMin && rH <= logXAxisMax)
						{
							x = (int)((rH - logXAxisMin) / xValuePerPixel ) + drawRct.Left;
						}
					}
					else
					{
						valueOnXAxis = ( e.X - drawRct.Left) * xValuePerPixel + xMin;
						if( rotateHz >= xMin && rotateHz <= xMax)
						{
							x = (int)((rotateHz - xMin) / xValuePerPixel ) + drawRct.Left;
						}
					}
					
					// Hit tolerance is 3 px either side; x stays -1 when rotateHz is outside the
					// window, which fails the x >= drawRct.Left test whenever Left is not
					// negative.
					if( BViewBeiPin && x >= drawRct.Left && x <= drawRct.Right && e.X >= x - 3 && e.X <= x + 3)
					{
						bHaveClickedInBeiPin = true;
						Cursor.Current = Cursors.Hand;
					}
					else
					{
						if( bAnalysingCursor)
						{
							// The handle box is tested before the lines, so a press on the handle
							// deselects even though the box overlaps the selected line.
							Rectangle rect = GetSelCurThinRct();
							if( rect.Contains( e.Location))
							{
								curSelCursor = -1;
							}
							else
							{
								int hitC = HitCursor( e.Location);
								if( hitC >= 0)
								{
									bHitOneCursor = true;
									hitCursor = hitC;
									curSelCursor = hitC;
									hitLocation = e.Location;
								}
								else
								{
									if( curSelCursor >= 0)
									{
										bHitOneCursor = false;
										// With a cursor selected and no line hit, the press moves
										// that cursor to the pressed value; with none selected
										// nothing changes.
										xCursorValues[ curSelCursor] = valueOnXAxis;
									}
								}
							}
						}
						else
						{
							xCursorValue = valueOnXAxis;
						}
					}
				}
				
				DrawPic();
			}
		}

		/// <summary>
		/// Same grab and release test for the first multiple line as in AddCursor_LeftMouseDown,
		/// with no cursor handling. Both methods toggle bHaveClickedInBeiPin, so when MouseDown
		/// calls both for one press, their order decides the final state.
		/// </summary>
		protected virtual void BeiPin_LeftMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if( drawRct.Contains( e.Location))
			{
				if( bHaveClickedInBeiPin)
				{
					bHaveClickedInBeiPin = false;
				}
				else
				{
					preRotateHz = rotateHz;
					
					double valueOnXAxis = 0;

					int x = -1;
					
					if( bIsLogCoordinate)
					{
						valueOnXAxis = Math.Pow( 10, ( e.X - drawRct.Left) * xValuePerPixel + logXAxisMin );
						double rH = Math.Log10( rotateHz);
						if( rH >= logXAxisMin && rH <= logXAxisMax)
						{
							x = (int)((rH - logXAxisMin) / xValuePerPixel ) + drawRct.Left;
						}
					}
					else
					{
						valueOnXAxis = ( e.X - drawRct.Left) * xValuePerPixel + xMin;
						if( rotateHz >= xMin && rotateHz <= xMax)
						{
							x = (int)((rotateHz - xMin) / xValuePerPixel ) + drawRct.Left;
						}
					}
					
					if( x >= drawRct.Left && x <= drawRct.Right && e.X >= x - 3 && e.X <= x + 3)
					{
						bHaveClickedInBeiPin = true;
						Cursor.Current = Cursors.Hand;
					}
				}
				
				DrawPic();
			}
		}
		
		/// <summary>
		/// Records the box anchor; the box is drawn while the mouse moves.
		/// </summary>
		protected virtual void AreaScale_LeftMouseDown(object sender,  System.Windows.Forms.MouseEventArgs e)
		{
			leftMouseClickPos = e.Location;
		}
		
		/// <summary>
		/// Records the box anchor for the XiHua box.
		/// </summary>
		protected virtual void XiHua_LeftMouseDown(object sender,  System.Windows.Forms.MouseEventArgs e)
		{
			leftMouseClickPos = e.Location;
		}
		
		/// <summary>
		/// Builds the box between the anchor and the mouse as a rectangle with positive size. It
		/// clips the box to drawRct, draws it on a clone of frImage and passes the clone to
		/// ShowBoxImage, so frImage itself is left unchanged from one move to the next. With the
		/// anchor at (100, 50) and the mouse at (40, 80), the box is X 40, width 60, Y 50, height
		/// 30.
		/// </summary>
		protected virtual void AreaScale_LeftMouseMove(object sender,  System.Windows.Forms.MouseEventArgs e)
		{
			Rectangle rect = new Rectangle();
			
			if( e.X >= leftMouseClickPos.X)
			{
				rect.X = leftMouseClickPos.X;
				rect.Width = e.X - leftMouseClickPos.X;
			}
			else
			{
				rect.X = e.X;
				rect.Width = leftMouseClickPos.X - e.X;
			}
			
			if( e.Y >= leftMouseClickPos.Y)
			{
				rect.Y = leftMouseClickPos.Y;
				rect.Height = e.Y - leftMouseClickPos.Y;
			}
			else
			{
				rect.Y = e.Y;
				rect.Height = leftMouseClickPos.Y - e.Y;
			}
			
			// Intersect leaves an empty rectangle when the box lies wholly outside drawRct, and
			// the size test below then skips drawing.
			rect.Intersect( drawRct);		
			
			if( rect.Width != 0 && rect.Height != 0)
			{
				Image newFrImage = (Image)frImage.Clone();
				Graphics graphics = System.Drawing.Graphics.FromImage( newFrImage);
			
				
				penForDrawing.Color = cursorLineStyle.Color;
  			 	penForDrawing.DashStyle = cursorLineStyle.Style;
  			 	penForDrawing.Width = cursorLineStyle.Width;
				graphics.DrawRectangle( penForDrawing, rect);
				graphics.Dispose();
				
				ShowBoxImage(newFrImage);
			}
		}
		
		/// <summary>
		/// Like AreaScale_LeftMouseMove but only while bLeftMouseClicked, and the boxed copy is
		/// assigned to FrImage rather than passed to ShowBoxImage.
		/// </summary>
		protected virtual void XiHua_LeftMouseMove(object sender,  System.Windows.Forms.MouseEventArgs e)
		{
			if( bLeftMouseClicked)
			{
				Rectangle rect = new Rectangle();
			
				if( e.X >= leftMouseClickPos.X)
				{
					rect.X = leftMouseClickPos.X;
					rect.Width = e.X - leftMouseClickPos.X;
				}
				else
				{
					rect.X = e.X;
					rect.Width = leftMouseClickPos.X - e.X;
				}
				
				if( e.Y >= leftMouseClickPos.Y)
				{
					rect.Y = leftMouseClickPos.Y;
					rect.Height = e.Y - leftMouseClickPos.Y;
				}
				else
				{
					rect.Y = e.Y;
					rect.Height = leftMouseClickPos.Y - e.Y;
				}
				
				rect.Intersect( drawRct);		
				
				if( rect.Width > 0 && rect.Height > 0)
				{
					Image newFrImage = (Image)frImage.Clone();
					Graphics graphics = System.Drawing.Graphics.FromImage( newFrImage);
				
					
					penForDrawing.Color = cursorLineStyle.Color;
	  			 	penForDrawing.DashStyle = cursorLineStyle.Style;
	  			 	penForDrawing.Width = cursorLineStyle.Width;
					graphics.DrawRectangle( penForDrawing, rect);
					
					FrImage = newFrImage;
				}
			}
		}
		
		protected virtual void AreaScale_LeftMouseUp(object sender,  System.Windows.Forms.MouseEventArgs e)
		{
		}
		
		/// <summary>
		/// Rebuilds the released box the same way and converts its right and left pixel edges back
		/// to x values, x1 from the right edge and x2 from the left, in the current linear or log
		/// scale.
		/// </summary>
		protected virtual void XiHua_LeftMouseUp(object sender,  System.Windows.Forms.MouseEventArgs e)
		{
			Rectangle rect = new Rectangle();
			
			if( e.X >= leftMouseClickPos.X)
			{
				rect.X = leftMouseClickPos.X;
				rect.Width = e.X - leftMouseClickPos.X;
			}
			else
			{
				rect.X = e.X;
				rect.Width = leftMouseClickPos.X - e.X;
			}
			
			if( e.Y >= leftMouseClickPos.Y)
			{
				rect.Y = leftMouseClickPos.Y;
				rect.Height = e.Y - leftMouseClickPos.Y;
			}
			else
			{
				rect.Y = e.Y;
				rect.Height = leftMouseClickPos.Y - e.Y;
			}
			
			rect.Intersect( drawRct);		
			
			if( rect.Width > 0 && rect.Height > 0)
			{
				double x1 = 0, x2 = 0;
				if( bIsLogCoordinate)
				{
					x1 = Math.Pow( 10, (rect.Right - drawRct.Left) * xValuePerPixel + logXAxisMin );
					x2 = Math.Pow( 10, (rect.Left - drawRct.Left) * xValuePerPixel + logXAxisMin );
				}
				else
				{
					x1 = (rect.Right - drawRct.Left) * xValuePerPixel + xMin;
					x2 = (rect.Left - drawRct.Left) * xValuePerPixel + xMin;
				}
			}
		}

		/// <summary>
		/// Clamps a screen point into drawRct and converts it to data coordinates, truncated to
		/// int; on a linear 0..1000 axis over 500 px, a point 250 px right of Left gives X 500.
		/// </summary>
		public void GetXY( ref int X, ref int Y, Point pt)
		{
			if( pt.X > drawRct.Right) X = drawRct.Right;
			else X = pt.X < drawRct.Left ? drawRct.Left : pt.X;
			if( pt.Y > drawRct.Bottom) Y = drawRct.Bottom;
			else Y = pt.Y < drawRct.Top ? drawRct.Top : pt.Y;
	
			if( bIsLogCoordinate)
			{
				X = (int)Math.Pow( 10, ( X - drawRct.Left) * xValuePerPixel + logXAxisMin );
			}
			else
			{
				X = (int)((X - drawRct.Left) * xValuePerPixel + xMin);
			}
			// Y - Bottom is zero or negative after clamping, and yValuePerPixel is negative, so
			// the result is at least yMin, counting upward from the bottom edge.
			Y = (int)((Y - drawRct.Bottom) * yValuePerPixel + yMin);	
		}
		
		/// <summary>
		/// Same clamp and conversion as the int overload, without truncation.
		/// </summary>
		public void GetXY( ref double X, ref double Y, Point pt)
		{
			if( pt.X > drawRct.Right) X = drawRct.Right;
			else X = pt.X < drawRct.Left ? drawRct.Left : pt.X;
			if( pt.Y > drawRct.Bottom) Y = drawRct.Bottom;
			else Y = pt.Y < drawRct.Top ? drawRct.Top : pt.Y;
	
			if( bIsLogCoordinate)
			{
				X = Math.Pow( 10, ( X - drawRct.Left) * xValuePerPixel + logXAxisMin );
			}
			else
			{
				X = (X - drawRct.Left) * xValuePerPixel + xMin;
			}
			Y = (Y - drawRct.Bottom) * yValuePerPixel + yMin;	
		}

		/// <summary>
		/// Its only effect is to end a cursor drag in multi-cursor mode when the left button is
		/// released.
		/// </summary>
		private void CFalse3DPicViewer_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				if( e.Button == MouseButtons.Left)
				{
					if( (leftMousePurpose & ELeftMousePurpose.AreaScale) == ELeftMousePurpose.AreaScale)
					{
					}
					else
					{
						if( (leftMousePurpose & ELeftMousePurpose.CursorValue) == ELeftMousePurpose.CursorValue)
						{
							if( bAnalysingCursor && bHitOneCursor)
								bHitOneCursor = false;
						}
					}
				}
				else
				{
					if( e.Button == MouseButtons.Right)
					{
					}
				}
			} catch (System.Exception)
			{
			}
		}
		
		/// <summary>
		/// Cancels a grab of the first multiple line by restoring rotateHz and the default mouse
		/// pointer, clears bLeftMouseClicked, and repaints.
		/// </summary>
		protected virtual void RightMouseDown(object sender,  System.Windows.Forms.MouseEventArgs e)
		{
			//倍频相关设定
			if( bHaveClickedInBeiPin)
			{
				bHaveClickedInBeiPin = false;
				Cursor.Current = Cursors.Default;
				
				rotateHz = preRotateHz;
			}
			
			bLeftMouseClicked = false;
				
			DrawPic();
		}

		/// <summary>
		/// While the first multiple line is grabbed, rotateHz follows the mouse x in the current
		/// scale; otherwise a hover within 3 px of that line shows the hand pointer. Repaints on
		/// every move inside drawRct.
		/// </summary>
		protected virtual void BeiPin_MouseMove(object sender,  System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				if( drawRct.Contains( e.Location))
				{
					double xpos = 0;
					if( bHaveClickedInBeiPin)
					{
						if( bIsLogCoordinate)
						{
							xpos = Math.Pow( 10, ( e.X - drawRct.Left) * xValuePerPixel + logXAxisMin );
						}
						else
						{
							xpos = ( e.X - drawRct.Left) * xValuePerPixel + xMin;
						}
						rotateHz = xpos;
					}
					else
					{
						int x = -1;

						if( bIsLogCoordinate)
						{
							double xP = Math.Log10( rotateHz);
							if( xP >= logXAxisMin && xP <= logXAxisMax)
							{
								x = (int)((xP - logXAxisMin) / xValuePerPixel ) + drawRct.Left;
							}
						}
						else
						{
							if( rotateHz >= xMin && rotateHz <= xMax)
							{
								x = (int)((rotateHz - xMin) / xValuePerPixel ) + drawRct.Left;
							}
						}
						
						if( x >= drawRct.Left && x <= drawRct.Right && e.X >= x - 3 && e.X <= x + 3)
						{
							Cursor.Current = Cursors.Hand;
						}
					}

					DrawPic();
				}
			} catch (System.Exception)
			{
			}
		}
		
		/// <summary>
		/// Handed to RenderToolTip subscribers together with a ToolTipType; the subscriber decides
		/// what to show on it.
		/// </summary>
		protected ToolTip t = new ToolTip();
		
		public event EventHandler<ToolTipEventArgs> RenderToolTip
		{
			add
			{
				EventHandler<ToolTipEventArgs> oldEventHandler = this.RenderToolTipEvent;
				EventHandler<ToolTipEventArgs> e;
				do
				{
					e = oldEventHandler;
					EventHandler<ToolTipEventArgs> newEventHandler = (EventHandler<ToolTipEventArgs>)System.Delegate.Combine(e, value);
					oldEventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<ToolTipEventArgs>>(ref this.RenderToolTipEvent, newEventHandler, e);
				}while (oldEventHandler != e);
			}
			remove
			{
				EventHandler<ToolTipEventArgs> oldEventHandler = this.RenderToolTipEvent;
				EventHandler<ToolTipEventArgs> e;
				do
				{
					e = oldEventHandler;
					EventHandler<ToolTipEventArgs> newEventHandler = (EventHandler<ToolTipEventArgs>)System.Delegate.Remove(e, value);
					oldEventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<ToolTipEventArgs>>(ref this.RenderToolTipEvent, newEventHandler, e);
				} while (oldEventHandler != e);
			}
		}
		private EventHandler<ToolTipEventArgs> RenderToolTipEvent = null;
		
		/// <summary>
		/// With the left button held: the multiple-line drag runs first, then the area box or, in
		/// multi-cursor mode, the cursor drag. With no button in multi-cursor mode, hovering over a
		/// cursor line sets the hand pointer and raises RenderToolTip with a type saying whether a
		/// click would select it, deselect it (on the selected cursor's handle) or start a drag;
		/// moving off every line restores the arrow and sends NoToolTip.
		/// </summary>
		private void CFalse3DPicViewer_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				if( e.Button == MouseButtons.Left)
				{
					BeiPin_MouseMove(sender, e);
					if( (leftMousePurpose & ELeftMousePurpose.AreaScale) == ELeftMousePurpose.AreaScale)
					{
						AreaScale_LeftMouseMove(sender, e);
					}
					else
					{
						if( (leftMousePurpose & ELeftMousePurpose.CursorValue) == ELeftMousePurpose.CursorValue)
						{
							if( bAnalysingCursor && bHitOneCursor)
							{
								double val = 0;
								// The dragged value uses the linear mapping and is clamped to the
								// window: 600 px right of Left at 2 units/px with xMin 0 gives
								// 1200, clamped to an xMax of 1000.
								val = ( e.X - drawRct.Left) * xValuePerPixel + xMin;
								if( val < xMin) val = xMin;
								if( val > xMax) val = xMax;
								xCursorValues[ hitCursor] = val;
								DrawPic();
							}
						}
					}
				}
				else
				{
					if( e.Button == MouseButtons.Right)
					{
						return;
					}
					
					if( e.Button == MouseButtons.None)
					{
						if( (leftMousePurpose & ELeftMousePurpose.AreaScale) == ELeftMousePurpose.AreaScale)
						{
						}
						else
						{
							if( (leftMousePurpose & ELeftMousePurpose.CursorValue) == ELeftMousePurpose.CursorValue)
							{
								if( bAnalysingCursor)
								{
									// This local hitCursor hides the field of the same name, so
									// hovering never changes the drag target.
									int hitCursor = HitCursor( e.Location);
									if( hitCursor >= 0)
									{
										if( curSelCursor == hitCursor)
										{
											
											Rectangle rect = GetSelCurThinRct();
											
											if( rect.Contains( e.Location))
											{
												if( RenderToolTipEvent != null) RenderToolTipEvent(this, new ToolTipEventArgs( ToolTipType.ClickToDeTargetCursor, t));
											}
											else
											{
												if( RenderToolTipEvent != null) RenderToolTipEvent(this, new ToolTipEventArgs( ToolTipType.LeftMouseDownToDragCursor, t));
											}
										}
										else
										{
											if( RenderToolTipEvent != null) RenderToolTipEvent(this, new ToolTipEventArgs( ToolTipType.ClickToTargetCursor, t));
										}

										this.Cursor = Cursors.Hand;
									}
									else
									{
										this.Cursor = Cursors.Arrow;
										if( RenderToolTipEvent != null) RenderToolTipEvent(this, new ToolTipEventArgs( ToolTipType.NoToolTip, t));
									}
								}
							}
						}
					}
				}
			} catch (System.Exception){}
		}
		#endregion
		
		#region WndProc
		/// <summary>
		/// When focus enters in multi-cursor mode with no cursors placed yet, subscribers are asked
		/// to show the double-click hint.
		/// </summary>
		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);

			//测量
			if( bAnalysingCursor && xCursorValues != null && xCursorValues.Count <= 0 && RenderToolTipEvent != null)
			{
				RenderToolTipEvent(this, new ToolTipEventArgs( ToolTipType.DoubleClickToolTip, t));
			}
		}
		
		/// <summary>
		/// Arrow keys are claimed as input keys so they reach the KeyDown handler instead of moving
		/// focus to another control.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			switch(keyData)
			{
			case Keys.Right:
			case Keys.Left:
			case Keys.Up:
			case Keys.Down:
			    return true;
			}
			
			return base.IsInputKey(keyData);
		}
		#endregion
		

		#region-------------z 增加 添加日期：2012-08-03
		/// <summary>
		/// Cap on how many series AddYPoints accepts; lowering it does not drop series already
		/// stored.
		/// </summary>
		public int ZMaxAccout
		{
			get {return zMaxAccout;}
			set {zMaxAccout = value;}
		}
		protected int zMaxAccout = 12;
		
		/// <summary>
		/// Stores the caller's style object itself, so later changes to that object affect this
		/// series at the next repaint; unknown ids are ignored.
		/// </summary>
		public void ChangePicLineStyle( string yID, CLineStyle picLineStyle)
		{
			try
			{
				if( arrS.Contains( yID))
				{
					((YDataInfo)arrS[yID]).picLineStyle = picLineStyle;
					DrawPic();
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion
		
		private void CFalse3DPicViewer_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				if( e.Button == MouseButtons.Left)
				{
				}
				else
				{
					if( e.Button == MouseButtons.Right)
					{
					}
				}
			}
			catch (System.Exception)
			{
			}
		}
		
		/// <summary>
		/// xMin saved when log mode is switched on and put back when it is switched off.
		/// </summary>
		protected double tmpForXMin = 0;
		/// <summary>
		/// Toggles the log x axis. Switching on raises xMin to 1 if it is below, so 0..1000 becomes
		/// 1..1000 (0 to 3 decades), and the next toggle restores 0..1000. DrawOriginal clears log
		/// mode without using this saved value.
		/// </summary>
		public override void XLogViewClicked()
		{
			try {
				base.XLogViewClicked();
				
				bIsLogCoordinate = !bIsLogCoordinate;
				
				if( bIsLogCoordinate)
				{
					tmpForXMin = xMin;
					if( xMin < 1) xMin = 1;
				}
				else
				{
					xMin = tmpForXMin;
				}
				
				CalPoint();
				DrawPic();
			}
			catch (Exception)
			{
			}
		}
		
		#region HitCursor
		/// <summary>
		/// Returns the first cursor id whose pixel position, from the linear mapping, is within 3
		/// px of the given x, or -1 if none is; with overlapping cursors the dictionary's
		/// enumeration order decides which one is returned.
		/// </summary>
		public int HitCursor( int cursorPos)
		{
			IEnumerator enumerator = xCursorValues.Keys.GetEnumerator();
			while( enumerator.MoveNext())
			{
				int x = (int)((xCursorValues[ (int)enumerator.Current] - xMin) / xValuePerPixel ) + drawRct.Left;
				
				if( cursorPos >= x - 3 && cursorPos <= x + 3)
				{
					return (int)enumerator.Current;
				}
			}
			
			return -1;
		}
		public int HitCursor( Point pt)
		{
			return HitCursor( pt.X);
		}
		
		/// <summary>
		/// Lowest id from 0 to 29 not yet in xCursorValues, so removed ids are reused and at most
		/// 30 cursors exist; -1 when all are taken.
		/// </summary>
		public int AutoCursorID
		{
			get
			{
				for( int i = 0; i < 30; i++)
				{
					if( ! xCursorValues.ContainsKey(i)) return i;
				}
				
				return -1;
			}
		}
		#endregion
		/// <summary>
		/// In multi-cursor mode a left double-click on a cursor line removes that cursor and
		/// deselects it if it was selected; a double-click elsewhere inside drawRct adds a cursor
		/// at the clicked x under the next free id, and nothing is added once all 30 ids are used.
		/// </summary>
		private void CFalse3DPicViewer_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if( e.Button == MouseButtons.Left && (leftMousePurpose & ELeftMousePurpose.CursorValue) == ELeftMousePurpose.CursorValue)
			{
				if( bAnalysingCursor)
				{
					int curHit = HitCursor( e.Location);
					
					if( curHit >= 0 && xCursorValues.ContainsKey( curHit))
					{
						if( curSelCursor == curHit) curSelCursor = -1;
						xCursorValues.Remove( curHit);
					}
					else
					{
						if( drawRct.Contains( e.Location))
						{
							double clickPos = ( e.Location.X - drawRct.Left) * xValuePerPixel + xMin;
							int keyTmp = AutoCursorID;
							if( keyTmp >= 0)
							{
								xCursorValues[ keyTmp] = clickPos;
							}
						}
					}
					
					DrawPic();
				}
			}
		}
	}
}
