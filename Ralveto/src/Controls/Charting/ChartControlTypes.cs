/*
 * Draws a chart axis as a line from an origin along a direction set by two direction cosines, then
 * steps through evenly spaced division marks and raises OnGridPainting once per mark. Each mark
 * gets a label scaled to an SI prefix and a position on the axis. Handlers do the tick and grid
 * drawing with the Graphics, Pen and Brush in AxisGridPaintEventArgs. AxisTypeConverter lets a
 * designer recreate an Axis through its two-float constructor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ralveto.Controls.Charting
{
	public class Axis
	{
		/// <summary>
		/// Screen direction of the axis: (1, 0) runs right, and (0, -1) runs up because GDI+ y
		/// grows downward.
		/// </summary>
		float xDirCosine;
		float yDirCosine;
		/// <summary>
		/// The value range spread over the axis length; min labels the origin and max the far end.
		/// </summary>
		float max = 1.0f;
		float min;
		int numdivision = 4;
		Color foreClr = Color.Black;

		/// <summary>
		/// Index k holds the prefix for ten to the power -3(k+1) or +3(k+1).
		/// </summary>
		string[] negPwrPrefixes = { "m", "µ", "n", "p", "f", "a", "z", "y" };
		string[] posPwrPrefixes = { "k", "M", "G", "T", "P", "E", "Z", "Y" };

		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always), NotifyParentProperty(true), DefaultValue(1.0f)]
		public float MaxValue
		{
			get { return max; }
			set { max = value; }
		}

		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always), NotifyParentProperty(true), DefaultValue(0.0f)]
		public float MinValue
		{
			get { return min; }
			set { min = value; }
		}

		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always), NotifyParentProperty(true), DefaultValue(4)]
		public int NumberOfDivision
		{
			get { return numdivision; }
			// Zero is stored as 1 so that Render never divides by zero when it spaces the marks.
			set { numdivision = (0 == value) ? 1 : value; }
		}

		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always), NotifyParentProperty(true), DefaultValue(typeof(Color), "Black")]
		public Color Color
		{
			get { return foreClr; }
			set { foreClr = value; }
		}

		internal float XDirCosine
		{
			get { return xDirCosine; }
		}

		internal float YDirCosine
		{
			get { return yDirCosine; }
		}

		/// <summary>
		/// Raised numdivision + 1 times per Render, for i from 0 through numdivision.
		/// </summary>
		internal event EventHandler<AxisGridPaintEventArgs> OnGridPainting;

		public Axis(float xDirCosine, float yDirCosine)
		{
			this.xDirCosine = xDirCosine;
			this.yDirCosine = yDirCosine;
		}

		internal void Render(Graphics gUnit, PointF origin, float lenght)
		{
			PointF termination = new PointF(
				origin.X + (xDirCosine * lenght),
				origin.Y + (yDirCosine * lenght)
				);

			using (Brush foreBrush = new SolidBrush(this.foreClr))
			using (Pen p = new Pen(this.foreClr))
			{
				//Draw Axis
				gUnit.DrawLine(p, origin, termination);

				//draw div
				float divRes = (max - min) / numdivision;
				for (int i = 0; i <= numdivision; i++)
				{
					// Only i = 0 and i = numdivision give a remainder of zero, so both end marks
					// are solid and interior marks are dashed.
					p.DashStyle = (i % numdivision == 0) ? System.Drawing.Drawing2D.DashStyle.Solid : System.Drawing.Drawing2D.DashStyle.Dash;
					
					// t is the distance along the axis in drawing units; val is the data value at
					// that mark.
					float t = i * lenght / numdivision;
					float val = min + (i * divRes);

					float absValue = Math.Abs(val);
					// Integer division truncates toward zero, so the decade snaps to a multiple of
					// three nearer zero. For 0.05, Log10 is -1.3, the floor is -2 and the decade
					// becomes 0, giving "0.05"; 1500 gives decade 3, giving "1.50k"; 0.001 gives
					// -3, giving "1.00m".
					int decade = (int)Math.Floor(Math.Log10(absValue == 0 ? 1 : absValue));
					decade /= 3;
					decade *= 3;
					val = (float)Math.Round(val / Math.Pow(10, decade), 3);
					
					AxisGridPaintEventArgs e = new AxisGridPaintEventArgs
					{
						Label = string.Format("{0:##0.00#}{1}", val, decade <= -3 ? negPwrPrefixes[(-1 * decade / 3) - 1] : val == 0 ? "" : decade >= 3 ? posPwrPrefixes[(decade / 3) - 1] : ""),
						Position = new PointF {X = origin.X + (t * xDirCosine), Y = origin.Y + (t * yDirCosine) },
						Graphics = gUnit,
						Pen = p,
						Brush = foreBrush
					};
					
					// The pen and brush are disposed when the loop ends, so handlers may use them
					// only during the call. The dash style on the pen changes from mark to mark.
					OnGridPainting?.Invoke(this, e);
				}
			}
		}
	}

	/// <summary>
	/// Carries caption text, an order-of-magnitude suffix that starts as an empty string, and the
	/// surface and brush to draw them with.
	/// </summary>
	public class AxisCaptionPaintEventArgs : EventArgs
	{
		string title;
		string orderOfMag = "";
		Graphics gUnit;
		Brush brush;

		public string Caption
		{
			get { return title; }
			set { title = value; }
		}

		public string OrderOfMagnitude
		{
			get { return orderOfMag; }
			set { orderOfMag = value; }
		}

		public Graphics Graphics
		{
			get { return gUnit; }
			set { gUnit = value; }
		}

		public Brush Brush
		{
			get { return brush; }
			set { brush = value; }
		}
	}

	public class AxisGridPaintEventArgs : EventArgs
	{
		string label;
		PointF position;
		Graphics gUnit;
		Brush brush;
		Pen pen;

		public string Label
		{
			get { return label; }
			set { label = value; }
		}

		public PointF Position
		{
			get { return position; }
			set { position = value; }
		}

		public Graphics Graphics
		{
			get { return gUnit; }
			set { gUnit = value; }
		}

		public Pen Pen
		{
			get { return pen; }
			set { pen = value; }
		}

		public Brush Brush
		{
			get { return brush; }
			set { brush = value; }
		}
	}

	/// <summary>
	/// Lets the property grid expand an Axis and lets the designer write it as a constructor call.
	/// </summary>
	internal class AxisTypeConverter : ExpandableObjectConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
				return true;

			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) && value is Axis)
			{
				Axis axis = (Axis)value;

				System.Reflection.ConstructorInfo cInfo = typeof(Axis).GetConstructor(new Type[] { typeof(float), typeof(float) });

				if (cInfo == null)
					MessageBox.Show("Crappy constructor for Ralveto_Imaging_Tool.GUI.Components.Charting.Axis");

				// isComplete is false, so the designer also serializes the settable properties
				// after the constructor call.
				return new System.ComponentModel.Design.Serialization.InstanceDescriptor(cInfo, new object[] { axis.XDirCosine, axis.YDirCosine }, false);
			}
			else if (destinationType == typeof(string))
			{
				// An empty string leaves the collapsed node in the property grid without a summary
				// text.
				return "";
			}

			// Always call base, in case of an error
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
