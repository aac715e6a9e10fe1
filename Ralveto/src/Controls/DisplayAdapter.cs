/*
 * Shows a RawImage in a scrollable WinForms control with stepped zoom and click-drag panning.
 * DrawImage stores the image, sizes the scroll area from the current scale factors and invalidates
 * the control. OnPaint then either draws the whole image scaled by WidthFactor and HeightFactor
 * or, at the highest zoom, draws each visible pixel as a one-inch cell labelled with its
 * coordinates and value. The zoom field is the shared state: the zoom methods change it, and the
 * scale factors, scroll sizing and painting all read it. The mouse handlers record the press point
 * and the scroll origin so that a drag can move the view.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using Ralveto.Imaging;

namespace Ralveto.Controls
{
	public class DisplayAdapter : ScrollableControl
	{
		#region [- Private Members -]

		/// <summary>
		/// Null until DrawImage supplies an image; painting, zooming and hit testing return early
		/// while it is null.
		/// </summary>
		private RawImage image;
		/// <summary>
		/// For x1 to x8 the numeric value is also the number of screen pixels per image pixel, so
		/// zoom steps multiply or divide it by two.
		/// </summary>
		private ZoomState zoom;
		/// <summary>
		/// Captured once at construction. At OnePixelPerInch each image pixel is drawn dpiX by dpiY
		/// screen pixels.
		/// </summary>
		private int dpiX;
		private int dpiY;
		private bool inHexFormat;     // show image values in hexadecimal.

		/// <summary>
		/// Mouse position at the press, in client coordinates.
		/// </summary>
		private Point clickPosition;
		private Point scrollPosition;
		/// <summary>
		/// AutoScrollPosition at the press or at the last scroll. WinForms reports it negated,
		/// which is why OnMouseMove subtracts it.
		/// </summary>
		private Point lastPosition;

		private Cursor hand_open;
		private Cursor hand_closed;
		/// <summary>
		/// True while a scroll bar thumb is being dragged; drag panning is suppressed meanwhile.
		/// </summary>
		private bool IsUserScrolling;

		#endregion

		#region [- Control Constructor -]

		public DisplayAdapter()
		{
			// Double buffering with all painting in WM_PAINT avoids flicker. ResizeRedraw matters
			// because the fit-to-canvas scale depends on the client size.
			SetStyle(ControlStyles.UserPaint
				   | ControlStyles.ResizeRedraw
				   | ControlStyles.SupportsTransparentBackColor
				   | ControlStyles.AllPaintingInWmPaint
				   | ControlStyles.OptimizedDoubleBuffer,

				   true /* activate */);

			using (Graphics gUnit = CreateGraphics())
			{
				dpiX = (int)gUnit.DpiX;
				dpiY = (int)gUnit.DpiY;
			}

			AutoScroll = true;
			zoom = ZoomState.x1;
			inHexFormat = false;

			// If either cursor resource fails to load, both fall back to the standard hand cursor
			// so the control still works.
			try
			{
				hand_open = new Cursor(new MemoryStream(Properties.Resources.hand_open));
				hand_closed = new Cursor(new MemoryStream(Properties.Resources.hand_closed));
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceError("Exception on display adapter: " + ex.Message);
				hand_open = Cursors.Hand;
				hand_closed = Cursors.Hand;
			}
		}

		#endregion

		#region [- Public interface -]

		#region [- Properties -]

		[Browsable(false)]
		public RawImage Image
		{
			get
			{
				if (IsDisposed)
				{
					throw new ObjectDisposedException(nameof(DisplayAdapter));
				}

				return image;
			}
		}

		[Browsable(true), DefaultValue(false)]
		public bool DisplayAsHexValues
		{
			get
			{
				if (IsDisposed)
				{
					throw new ObjectDisposedException(nameof(DisplayAdapter));
				}
				return inHexFormat;
			}

			set
			{
				if (IsDisposed)
				{
					throw new ObjectDisposedException(nameof(DisplayAdapter));
				}
				if (value != inHexFormat)
				{
					inHexFormat = value;
					Invalidate();
				}
			}
		}

		[Browsable(true), DefaultValue(true)]
		public override bool AutoScroll
		{
			get { return base.AutoScroll; }
			set { base.AutoScroll = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Text
		{
			get { return base.Text; }
			set { base.Text = value; }
		}

		#endregion

		#region [- Methods -]

		/// <summary>
		/// When called from another thread, it reposts itself through BeginInvoke and returns at
		/// once, so the image appears asynchronously. A null image leaves the scroll size as it
		/// was, and the next paint shows only the background.
		/// </summary>
		public virtual void DrawImage(RawImage image)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new Action<RawImage>(DrawImage), image);
				return;
			}

			if (IsDisposed)
			{
				throw new ObjectDisposedException(nameof(DisplayAdapter));
			}

			this.image = image;

			if (image != null)
			{
				UpdateScrollSizeAndPosition();
			}

			Invalidate();
		}

		/// <summary>
		/// row and col are always set. At x2 zoom with a horizontal scroll of 10, point X = 25
		/// gives col (25 + 10) / 2 = 17. The result is true only when an image exists and the point
		/// lies in both the client area and the zoomed image rectangle anchored at the control's
		/// origin.
		/// </summary>
		public bool HitTestPixel(Point e, out int row, out int col)
		{
			if (IsDisposed)
			{
				throw new ObjectDisposedException(nameof(DisplayAdapter));
			}

			col = (int)((e.X + HorizontalScroll.Value) / WidthFactor);
			row = (int)((e.Y + VerticalScroll.Value) / HeightFactor);

			if (image != null) {
				RectangleF imageOutline = new RectangleF(0, 0, image.Width * WidthFactor, image.Height * HeightFactor );
				return ClientRectangle.Contains(e) && imageOutline.Contains(e);
			}
			return false;
		}

		/// <summary>
		/// Only the state changes here; the scroll range and display are not updated until a later
		/// scroll update or repaint.
		/// </summary>
		public void FitToCanvas()
		{
			if (IsDisposed)
			{
				throw new ObjectDisposedException(nameof(DisplayAdapter));
			}

			zoom = ZoomState.FitToCanvas;
		}

		public void ZoomIn()
		{
			if (IsDisposed)
			{
				throw new ObjectDisposedException(nameof(DisplayAdapter));
			}

			if (image == null)
			{
				return;
			}

			// Doubling runs x1, x2, x4, x8, then 16, which is OnePixelPerInch; from there the call
			// returns without changing anything.
			switch (zoom)
			{
				case ZoomState.FitToCanvas:
					zoom = ZoomState.x1;
					break;

				case ZoomState.OnePixelPerInch:
					return;

				default:
					zoom = (ZoomState)((int)zoom * 2);
					break;
			}

			UpdateScrollSizeAndPosition();
			Invalidate();
		}

		public void ZoomIn(Point pixelCoordinates)
		{
			if (IsDisposed)
			{
				throw new ObjectDisposedException(nameof(DisplayAdapter));
			}

			if (image == null)
			{
				return;
			}

			// Coordinates are image pixels and must lie inside the image.
			if (!(0 <= pixelCoordinates.X && pixelCoordinates.X < image.Width) ||
				!(0 <= pixelCoordinates.Y && pixelCoordinates.Y < image.Height))
			{
				throw new ArgumentException("Invalid pixel coordinates");
			}

			// The zoom runs first so that the centering uses the new factors. At x2 with a
			// 400-pixel-wide client, column 300 scrolls to 600 - 200 = 400, which puts that column
			// at the client's centre.
			ZoomIn();

			// Center zoom on specified coordinates
			AutoScrollPosition = new Point
			{
				X = (int)(pixelCoordinates.X * WidthFactor) - ClientRectangle.Width / 2,
				Y = (int)(pixelCoordinates.Y * HeightFactor) - ClientRectangle.Height / 2
			};
		}

		public void ZoomOut()
		{
			if (IsDisposed)
			{
				throw new ObjectDisposedException(nameof(DisplayAdapter));
			}

			if (image == null)
			{
				return;
			}

			// Halving runs from OnePixelPerInch back down to x1. From x1 the zoom goes to
			// FitToCanvas, which is the lowest step, but only when the image at 1:1 does not
			// already fit.
			switch (zoom)
			{
				case ZoomState.FitToCanvas:
					return;

				case ZoomState.x1:
					Rectangle imageSize = new Rectangle(0, 0, image.Width, image.Height);
					if (ClientRectangle.Contains(imageSize))
					{
						return; // frame is smaller than client area?
					}
					zoom = ZoomState.FitToCanvas;
					break;

				default:
					zoom = (ZoomState)((int)zoom / 2);
					break;
			}

			UpdateScrollSizeAndPosition();
			Invalidate();
		}

		public void ZoomOut(Point pixelCoordinates)
		{
			if (IsDisposed)
			{
				throw new ObjectDisposedException(nameof(DisplayAdapter));
			}

			if (image == null)
			{
				return;
			}

			if (!(0 <= pixelCoordinates.X && pixelCoordinates.X < image.Width) ||
				!(0 <= pixelCoordinates.Y && pixelCoordinates.Y < image.Height))
			{
				throw new ArgumentException("Invalid pixel coordinates");
			}

			ZoomOut();

			// Center zoom on specified coordinates
			AutoScrollPosition = new Point
			{
				X = (int)(pixelCoordinates.X * WidthFactor) - ClientRectangle.Width / 2,
				Y = (int)(pixelCoordinates.Y * HeightFactor) - ClientRectangle.Height / 2
			};
		}

		/// <summary>
		/// Uses the same centering arithmetic as the zooming overloads, with no zoom change and no
		/// range check.
		/// </summary>
		public void ScrollToCoordinates(Point location)
		{
			AutoScrollPosition = new Point
			{
				X = (int)(location.X * WidthFactor) - ClientRectangle.Width / 2,
				Y = (int)(location.Y * HeightFactor) - ClientRectangle.Height / 2
			};
		}

		public void ScrollToCoordinates(int x, int y)
		{
			ScrollToCoordinates(new Point(x, y));
		}

		#endregion

		#endregion

		#region [- Private Methods -]

		#region [- Control Message Handling -]

		protected override void OnMouseEnter(EventArgs e)
		{
			Cursor = hand_open;
			base.OnMouseEnter(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			Cursor = hand_closed;

			clickPosition.X = e.X;
			clickPosition.Y = e.Y;
			// The drag starts from the current scroll position, which code may have changed since
			// the last drag or scroll bar move.
			lastPosition.X = AutoScrollPosition.X;
			lastPosition.Y = AutoScrollPosition.Y;

			base.OnMouseDown(e);
		}

		/// <summary>
		/// Records the resulting scroll origin so the next drag continues from it.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			Cursor = hand_open;

			lastPosition.X = AutoScrollPosition.X;
			lastPosition.Y = AutoScrollPosition.Y;

			base.OnMouseUp(e);
		}

		/// <summary>
		/// With the button pressed at X = 100 and a scroll of 50 (lastPosition.X = -50), moving to
		/// X = 80 gives 100 - 80 + 50 = 70. The content follows the cursor 20 pixels to the left.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (!IsUserScrolling && e.Button == MouseButtons.Left)
			{
				scrollPosition.X = clickPosition.X - e.X - lastPosition.X;
				scrollPosition.Y = clickPosition.Y - e.Y - lastPosition.Y;

				AutoScrollPosition = scrollPosition;
			}

			base.OnMouseMove(e);
		}

		protected override void OnScroll(ScrollEventArgs se)
		{
			// Any scroll event other than ThumbTrack clears the flag. lastPosition is resynced so
			// panning resumes from the new scroll origin.
			IsUserScrolling = se.Type == ScrollEventType.ThumbTrack;

			lastPosition.X = AutoScrollPosition.X;
			lastPosition.Y = AutoScrollPosition.Y;

			base.OnScroll(se);
		}

		#endregion

		#region [- Drawing -]

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			using (Brush backBrush = new SolidBrush(BackColor))
			{
				e.Graphics.FillRectangle(backBrush, ClientRectangle);
			}

			// If the control is in design mode 
			// then indicate with a dashed rectangle what the control bounds are
			if (DesignMode)
			{
				Rectangle bounds = ClientRectangle;
				bounds.Inflate(-1, -1);
				using (Pen devPen = new Pen(Color.DimGray) { DashStyle = DashStyle.Dash })
				{
					e.Graphics.DrawRectangle(devPen, bounds);
				}
			}
		}

		/// <summary>
		/// The state is saved and restored because PaintCanvas translates the transform;
		/// base.OnPaint and Paint handlers then see plain client coordinates.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (image == null)
			{
				return;
			}

			// Save the state of the graphics object
			GraphicsState savedState = e.Graphics.Save();

			e.Graphics.SmoothingMode = SmoothingMode.HighSpeed;

			if (zoom == ZoomState.OnePixelPerInch)
			{
				PaintCanvasAtMaxZoom(e.Graphics);
			}
			else
			{
				PaintCanvas(e.Graphics);
			}

			e.Graphics.Restore( savedState);

			base.OnPaint(e);
		}

		#endregion

		#region [- Panning and Zooming -]

		private void PaintCanvas(Graphics gUnit)
		{
			RectangleF imageSize = new RectangleF(0, 0, image.Width * WidthFactor, image.Height * HeightFactor);

			// AutoScrollPosition is negative while scrolled, so the image shifts up and left by
			// the scroll amount.
			gUnit.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
			
			// The whole image is converted to a new bitmap on every paint and scaled into the
			// zoomed rectangle.
			using (Bitmap bitmap = image.ConvertToBitmap())
			{
				gUnit.DrawImage(bitmap, imageSize);
			}
		}

		/// <summary>
		/// Cells are drawn into an off-screen bitmap the size of the control and placed from the
		/// scroll values directly, with no translate transform.
		/// </summary>
		private void PaintCanvasAtMaxZoom(Graphics gUnit)
		{
			using (Bitmap graphBitmap = new Bitmap(Width, Height, gUnit))
			{
				using (Graphics graph = Graphics.FromImage(graphBitmap))
				using (StringFormat sf = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
				{
					// Two extra cells cover the partial cells at both edges; a width of 500 at 96
					// dpi gives 5 + 2 = 7 columns.
					int graphW = Width / dpiX + 2;
					int graphH = Height / dpiY + 2;
					// A horizontal scroll of 250 at 96 dpi gives start column 2 and offset 58, so
					// the first cell is drawn at x = -58.
					int startX = HorizontalScroll.Value / dpiX;
					int startY = VerticalScroll.Value / dpiY;
					int originX = HorizontalScroll.Value % dpiX;
					int originY = VerticalScroll.Value % dpiY;

					// Fill the contents of the graph control
					for (int col = 0; col < graphW; ++col)
					{
						if (startX + col >= image.Width)
						{
							break;
						}

						for (int row = 0; row < graphH; ++row)
						{
							// We reached the end of the image on the Y axis
							if (startY + row >= image.Height)
							{
								break;
							}

							// Paint the pixel at precisely 1"x1"
							Rectangle pixelRect = new Rectangle(dpiX * col - originX, dpiY * row - originY, dpiX, dpiY);

							// The pixel value is used as an ARGB int; red, green and blue come
							// from bits 16, 8 and 0.
							if (image is ColorImage)
							{
								int pixel = image[startY + row, startX + col];
								Color clr = Color.FromArgb(pixel);
								using (Brush fillBrush = new SolidBrush(clr))
								{
									graph.FillRectangle(fillBrush, pixelRect);
								}

								string str = string.Format(this.inHexFormat ? "[{0}, {1}]\nR: 0x{2:X2}\nG: 0x{3:X2}\nB: 0x{4:X2}" : "[{0}, {1}]\nR: {2:D3}\nG: {3:D3}\nB: {4:D3}", startY + row, startX + col, (byte)(pixel >> 16), (byte)(pixel >> 8), (byte)(pixel));

								Pen outlinePen;
								// Hues strictly between 180 and 300 degrees get a white outline
								// and text; other colours get black or white by brightness.
								if (Math.Abs(clr.GetHue() - 240) < 60) // if this pixel's color is blue...
								{
									outlinePen = Pens.White;
								}
								else
								{ 
									// otherwise the border is either black or white depending on color brightness, in order to contrast with it...
									outlinePen = clr.GetBrightness() >= 0.5 ? Pens.Black : Pens.White;
								}

								graph.DrawRectangle(outlinePen, pixelRect);

								graph.DrawString(str, Font, outlinePen.Brush, pixelRect, sf);
							}
							else {

								// The multiplication comes first so that integer division keeps
								// precision. At 12 bits per pixel, 2048 * 255 / 4095 gives gray
								// level 127.
								int pixel = image[startY + row, startX + col] * 255;
								pixel /= (1 << image.BitsPerPixel) - 1;
								Brush fill = new SolidBrush(Color.FromArgb(pixel, pixel, pixel));
								graph.FillRectangle(fill, pixelRect);
								fill.Dispose();

								Pen outline;

								// Dark cells get light outlines and text, and cells at 200 and
								// above get dark ones.
								if (pixel < 100)
								{
									outline = Pens.GhostWhite;
								}
								else if (pixel < 180)
								{
									outline = Pens.WhiteSmoke;
								}
								else if (pixel < 200)
								{
									outline = Pens.Ivory;
								}
								else if (pixel < 225)
								{
									outline = Pens.DimGray;
								}
								else
								{
									outline = Pens.Black;
								}

								graph.DrawRectangle(outline, pixelRect);
								// The label shows the raw image value, not the scaled gray level.
								string str = string.Format(this.inHexFormat ? "[{0}, {1}]\n 0x{2:X4}" : "[{0}, {1}]\n {2:D2}", startY + row, startX + col, image[startY + row, startX + col]);
								graph.DrawString(str, Font, outline.Brush, pixelRect, sf);
							}
						}
					}
				}
				gUnit.DrawImageUnscaled(graphBitmap, 0, 0);
			}
		}

		/// <summary>
		/// The scroll area is the zoomed image size. When it fits inside the client, the scroll
		/// area is cleared. Otherwise the new range is set and the same image pixel is kept at the
		/// scroll origin.
		/// </summary>
		private void UpdateScrollSizeAndPosition()
		{
			Size oldAutoScrollSize = AutoScrollMinSize;
			Size newAutoScrollSize = new Size
			{
				Width = (int)(image.Width * WidthFactor),
				Height = (int)(image.Height * HeightFactor)
			};
			if (oldAutoScrollSize == newAutoScrollSize)
			{
				return;
			}

			if (newAutoScrollSize.Width > ClientRectangle.Width || newAutoScrollSize.Height > ClientRectangle.Height)
			{
				// The scroll offsets are read before the range is changed.
				int x = HorizontalScroll.Value;
				int y = VerticalScroll.Value;

				AutoScrollMinSize = newAutoScrollSize;

				// The old scale must be a whole number of screen pixels per image pixel, otherwise
				// the view resets to the top-left. This happens after FitToCanvas, for example.
				if (oldAutoScrollSize.Width % image.Width != 0 || oldAutoScrollSize.Height % image.Height != 0)
				{
					AutoScrollPosition = Point.Empty;
					return;
				}

				int pixelSizeX = oldAutoScrollSize.Width / image.Width;
				int pixelSizeY = oldAutoScrollSize.Height / image.Height;

				// From x2 to x4 on a 500-pixel-wide image, the old width 1000 gives 2 pixels per
				// image pixel, so a scroll of 300 maps to 300 / 2 = 150, then 4 * 150 = 600. The
				// zero checks avoid dividing by a per-pixel size of zero.
				AutoScrollPosition = new Point
				{
					X = oldAutoScrollSize.Width == 0 ? 0 : (int)(WidthFactor * (x / pixelSizeX)),
					Y = oldAutoScrollSize.Height == 0 ? 0 : (int)(HeightFactor * (y / pixelSizeY))
				};
			}
			else
			{
				AutoScrollMinSize = Size.Empty;
			}
		}

		/// <summary>
		/// Fit-to-canvas uses one uniform scale that keeps the aspect ratio. A 1000x1000 image in
		/// an 800x400 client has ratio 1 against 2, so the scale is 400 * 1 / 1000 = 0.4, the same
		/// value HeightFactor gives.
		/// </summary>
		private float WidthFactor
		{
			get
			{
				if (IsDisposed)
				{
					throw new ObjectDisposedException(nameof(DisplayAdapter));
				}

				switch (zoom)
				{
					case ZoomState.FitToCanvas:
						if (image == null)
						{
							return 1f;
						}

						float canvasRatio = (float)ClientRectangle.Width / (float)ClientRectangle.Height;
						float imageRatio = (float)image.Width / (float)image.Height;

						return imageRatio > canvasRatio ?
							(float)ClientRectangle.Width / (float)image.Width :
							(float)ClientRectangle.Height * imageRatio / (float)image.Width;

					case ZoomState.OnePixelPerInch:
						return dpiX;

					default:
						return (int)zoom;
				}
			}
		}

		private float HeightFactor
		{
			get
			{
				if (IsDisposed)
				{
					throw new ObjectDisposedException(nameof(DisplayAdapter));
				}

				switch (zoom)
				{
					case ZoomState.FitToCanvas:
						if (image == null)
						{
							return 1f;
						}

						float canvasRatio = (float)ClientRectangle.Width / (float)ClientRectangle.Height;
						float imageRatio = (float)image.Width / (float)image.Height;

						return imageRatio > canvasRatio ?
							(float)ClientRectangle.Width / imageRatio / (float)image.Height :
							(float)ClientRectangle.Height / (float)image.Height;

					case ZoomState.OnePixelPerInch:
						return dpiY;

					default:
						return (int)zoom;
				}
			}
		}

		#endregion

		/// <summary>
		/// OnePixelPerInch is reached from x8 by doubling, but its scale comes from the dpi fields,
		/// not from its value 16. ZoomOut handles x1 itself rather than halving it to 0.
		/// </summary>
		private enum ZoomState
		{
			FitToCanvas = 0,
			x1 = 0x01,
			x2 = 0x02,
			x4 = 0x04,
			x8 = 0x08,
			OnePixelPerInch = 0x10,
		}

		private const int WM_HSCROLL = 0x0114;
		private const int WM_VSCROLL = 0x0115;
		private const int SB_ENDSCROLL = 8;

		#endregion
	}
}
