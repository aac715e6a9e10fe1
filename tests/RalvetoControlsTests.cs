using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ralveto.Components;
using Ralveto.Controls;
using Ralveto.Controls.Charting;
using Ralveto.Imaging;
using Xunit;
using static Program.Tests.FormsDialogs;

namespace Program.Tests
{
    public class RalvetoControlsTests
    {
        [Fact]
        public void DisplayAdapterShowsTheImageAndHitTestsItsPixels()
        {
            var img = new PGMImage(20, 10, 8);
            for (int i = 2; i < 6; i++)
                for (int j = 8; j < 12; j++)
                    img[i, j] = 255;
            using (var form = new Form { ClientSize = new Size(100, 100) })
            {
                var view = new DisplayAdapter { Dock = DockStyle.Fill, BackColor = Color.Blue };
                form.Controls.Add(view);
                form.Show();
                view.DrawImage(img);
                var shot = new Bitmap(view.Width, view.Height);
                view.DrawToBitmap(shot, new Rectangle(Point.Empty, shot.Size));

                Assert.True(shot.GetPixel(10, 4).R > 200);
                Assert.True(shot.GetPixel(2, 8).R < 50);
                Assert.Equal(Color.Blue.ToArgb(), shot.GetPixel(60, 60).ToArgb());
                int row, col;
                Assert.True(view.HitTestPixel(new Point(10, 4), out row, out col));
                Assert.Equal(new[] { 4, 10 }, new[] { row, col });
                Assert.False(view.HitTestPixel(new Point(60, 60), out row, out col));
            }
        }

        [Fact]
        public void DisplayAdapterDragStartsFromAScrollMadeInCode()
        {
            using (var form = new Form { ClientSize = new Size(100, 100) })
            {
                var view = new DisplayAdapter { Dock = DockStyle.Fill };
                form.Controls.Add(view);
                form.Show();
                view.DrawImage(new PGMImage(400, 400, 8));
                view.ScrollToCoordinates(150, 150);
                Point scrolled = view.AutoScrollPosition;

                Call(view, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 50, 50, 0));
                Call(view, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 45, 45, 0));

                Assert.Equal(new Point(scrolled.X - 5, scrolled.Y - 5), view.AutoScrollPosition);
            }
        }

        [Fact]
        public void FastPlotDrawsASeriesAndRefusesBadLimits()
        {
            using (var form = new Form { ClientSize = new Size(300, 200) })
            {
                var plot = new FastPlot { Dock = DockStyle.Fill, BackColor = Color.Black };
                form.Controls.Add(plot);
                form.Show();
                int painted = 0;
                plot.ChartPainted += (s, e) => painted++;
                plot.DrawCurve(Enumerable.Range(0, 50).Select(x => new PointF(x, x % 10)));
                var shot = plot.RenderToBitmap(300, 200);

                Assert.True(painted > 0);
                Assert.Contains(Pixels(shot), c => c.ToArgb() == Color.Lime.ToArgb());
                Assert.Throws<ArgumentException>(() => plot.DrawCurve(new PointF[0], 5, 1, 0, 1));
                var five = Enumerable.Repeat(new[] { new PointF(0, 0) }.AsEnumerable(), 5);
                Assert.Throws<ArgumentException>(() => plot.DrawCurve(five, 0, 1, 0, 1));
                Assert.Throws<ArgumentException>(() => plot.DrawCurve(five.Select(s => Tuple.Create(s, Color.Red, "x")), 0, 1, 0, 1));
                // The refused series were not kept: the plot still paints its one curve.
                Assert.Contains(Pixels(plot.RenderToBitmap(300, 200)), c => c.ToArgb() == Color.Lime.ToArgb());
            }
        }

        [Fact]
        public void FastPlotRepaintsTheMouseReadoutAsTheMouseMovesAndLeaves()
        {
            using (var form = new Form { ClientSize = new Size(300, 200) })
            {
                var plot = new FastPlot { Dock = DockStyle.Fill, ShowMouseXYPosition = true };
                form.Controls.Add(plot);
                form.Show();
                plot.DrawCurve(Enumerable.Range(0, 50).Select(x => new PointF(x, x % 10)));
                plot.Update();
                int painted = 0;
                plot.ChartPainted += (s, e) => painted++;

                Call(plot, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 150, 100, 0));
                plot.Update();
                Assert.Equal(1, painted);
                Call(plot, "OnMouseLeave", EventArgs.Empty);
                plot.Update();
                Assert.Equal(2, painted);
            }
        }

        [Fact]
        public void TraceListenerWritesAtTheEndAndDropsWritesQueuedBeforeItCloses()
        {
            using (var form = new Form())
            {
                var box = new RichTextBox { Dock = DockStyle.Fill };
                form.Controls.Add(box);
                form.Show();
                var listener = new TextBoxTraceListener { TextBox = box };
                listener.WriteLine("one");
                box.Select(0, 0); // the user clicks at the start
                listener.WriteLine("two");
                Assert.Equal("one\ntwo\n", box.Text);

                listener.Close();
                // What a write queued from a worker thread before Close runs on the UI thread after it.
                Call(listener, "WriteToTextbox", TraceEventType.Information, "three\n");
                Assert.Equal("one\ntwo\n", box.Text);
            }
        }

        [Fact]
        public void ToastCountsItsFullTimeForANewMessageAndStopsWhenClosed()
        {
            ToastNotification.Show("Run", "toast first", 2);
            Form toast = Application.OpenForms.Cast<Form>().Single(f => f.Controls.OfType<TextBox>().Any(t => t.Text == "toast first"));
            Pump(1300);
            ToastNotification.Show("Run", "toast second", 2);
            Pump(1300);
            Assert.False(toast.IsDisposed);

            toast.Controls.OfType<Panel>().Single().Controls.OfType<Button>().Single().PerformClick();
            Pump(2000);
            Assert.True(toast.IsDisposed);
            Assert.Equal(1, toast.Opacity);
        }

        [Fact]
        public void StepsPanelDisposesTheControlsItRebuilds()
        {
            using (var panel = new StepsAndProgressPanel { Size = new Size(300, 80) })
            {
                panel.Tests = new List<string> { "Dark", "Gain" };
                panel.Draw();
                var old = panel.Controls.Cast<Control>().ToList();
                panel.Draw();

                Assert.All(old, c => Assert.True(c.IsDisposed));
            }
        }

        [Fact]
        public void SuccessToastAfterAnErrorToastShowsAsSuccess()
        {
            ToastNotification.ShowError("Run", "toast test failed", 3600);
            ToastNotification.ShowSuccess("Run", "toast test passed", 3600);
            var toasts = Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Controls.OfType<TextBox>().Any(t => t.Text.StartsWith("toast test"))).ToList();
            var toast = Assert.Single(toasts);
            Assert.Equal("toast test passed", toast.Controls.OfType<TextBox>().Single().Text);
            Assert.Equal("Success", toast.GetType().GetProperty("Notification").GetValue(toast).ToString());
            toast.Dispose();
        }

        private static void Pump(int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            WaitFor(() => DateTime.Now > end);
        }

        private static Color[] Pixels(Bitmap bmp)
        {
            return Enumerable.Range(0, bmp.Width * bmp.Height).Select(k => bmp.GetPixel(k % bmp.Width, k / bmp.Width)).ToArray();
        }
    }
}
