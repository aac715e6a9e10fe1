/*
 * Handles the main window's display and GUI events for a line-sensor camera viewer. Camera frame
 * events arrive on the capture thread and are marshalled to the UI thread. There the raw frame is
 * cropped to the region of interest, kept in the image field, and then either passed to the
 * statistics window or drawn as line profiles and histograms of its first two rows. The
 * processed-image event updates the status labels and draws the frame. Both frame handlers do
 * nothing until Play sets _canDisplayImage, and closing resets it. The other handlers start and
 * stop capture, power down, record video, save plots and rows, and keep menus and buttons mutually
 * exclusive; most of them return at once while Program.LockedUI is true.
 */
using Ralveto.Components;
using Ralveto.Controls;
using Ralveto.Controls.Charting.Events;
using Ralveto.Drivers.Grabbers;
using Ralveto.Drivers.Grabbers.CameraExtensions;
using Ralveto.Drivers.Grabbers.Events;
using Ralveto.Imaging;
using Ralveto.Imaging.Processing;
using Ralveto.Imaging.Statistics;
using _4LSOpalKellyAPI.Camera;
using _4lsopalkellyviewer.Camera.ImageProcessing;
using _4lsopalkellyviewer.GUI.Controls;
using _4lsopalkellyviewer.Properties;
using _4lsopalkellyviewer.Utilities;
using Microsoft.WindowsAPICodePack.Dialogs;
using SensorTestFramework;
using SensorTestFramework.Events;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace _4lsopalkellyviewer.GUI
{
    public partial class MainForm : Form
    {
        #region instance event handlers

        /// <summary>
        /// Raw-frame handler. Off the UI thread it only posts itself to the plot control and
        /// returns, so the real work runs in the second, UI-thread call. It builds nothing unless
        /// display is enabled, the region is at least two columns wide, and either the statistics
        /// window or the bottom plot panel is showing.
        /// </summary>
        private void cameraController_ImageTransaction(object sender, ImageReceivedEventArgs e)
        {
            if (linePlot0.InvokeRequired)
            {
                // Frame events arrive on the capture thread. It waits for the UI to draw the frame,
                // so frames cannot pile up, but only briefly; a frame that comes while the last one
                // is still queued is dropped.
                if (plotFrame?.IsCompleted != false)
                    plotFrame = linePlot0.BeginInvoke(new Action<object, ImageReceivedEventArgs>(cameraController_ImageTransaction), sender, e);
                // The wait is capped at 100 ms; after that the capture thread returns even if the
                // posted call has not yet run.
                plotFrame.AsyncWaitHandle.WaitOne(100);
                return;
            }

            // _canDisplayImage is set by btnPlay_Click and reset when the form closes, so frames
            // delivered before Play or during shutdown are ignored.
            if (!_canDisplayImage.IsSet || XLength < 2)
            {
                return;
            }

            // With the statistics window hidden and the plot panel collapsed nothing would use the
            // frame, so it is not decoded.
            if (StatsForm.GetInstance()?.Visible != true && this.splitContainer1.Panel2Collapsed)
            {
                return;
            }

            // The frame's own bit depth is kept, so 8- and 12-bit frames both wrap correctly
            // before cropping.
            PGMImage imgPGM = new PGMImage(e.Width, e.Height, (int)e.BitsPerPixel, e.PixelData);
            SubImageDecorator subImage = RegionOfInterest(imgPGM);

            FourLSVisualDecorator myImage = new FourLSVisualDecorator(subImage, SensorFamily.CurrentSensor, dsWrapper.Driver.Tap);
            // The last decorated frame is kept so saveImagePlotMenuItem_Click can later save one
            // of its rows.
            image = myImage;

            // The statistics window takes precedence: while it is visible the line plots are not
            // updated, even if the bottom panel is open.
            if (StatsForm.GetInstance()?.Visible == true)
            {
                StatsForm.GetInstance().PlotImageStats(myImage);
                return;
            }
            else if (!splitContainer1.Panel2Collapsed)
            {
                // A one-row view of row 0 at full width feeds the first line's profile and
                // histogram.
                SubImageDecorator subimage = new SubImageDecorator(myImage, 0, 0, myImage.Width, 1);
                List<Tuple<int, float>> profileData = new List<Tuple<int, float>>();
                ImageStatistics.BuildLineProfile(subimage, Rectangle.FromLTRB(0, 0, subimage.Width, subimage.Height), profileData);
                linePlot0.Text = "Line " + myImage.Line0Description;
                // The Y range ends at the profile's peak when auto-scale is on, otherwise at full
                // scale, 2^bpp − 1; for a 12-bit frame that is 1 << 12 − 1 = 4095.
                linePlot0.DrawCurve(profileData.Select(tuple => new PointF(tuple.Item1, tuple.Item2)), 0, subimage.Width - 1, 0, autoScaleY ? profileData.Max(x => x.Item2) : (1 << subimage.BitsPerPixel) - 1);
                float maxval;
                var hist = ImageStatistics.Histogram(subimage, new Rectangle { X = 0, Y = 0, Width = subimage.Width, Height = subimage.Height }, out maxval);
                histogramPlot0.Text = "Line " + myImage.Line0Description;
                // Each bin is divided by the maxval that Histogram returns, so the Y axis is fixed
                // at 0..1 whatever the pixel count.
                histogramPlot0.DrawCurve(Enumerable.Range(0, hist.Length).Select(i => new PointF(i, hist[i] / maxval)), 0, hist.Length - 1, 0, 1);

                // The same steps for row 1, the second line; maxval is overwritten by the second
                // Histogram call.
                SubImageDecorator subimage2 = new SubImageDecorator(myImage, 0, 1, myImage.Width, 1);
                List<Tuple<int, float>> profileData2 = new List<Tuple<int, float>>();
                ImageStatistics.BuildLineProfile(subimage2, Rectangle.FromLTRB(0, 0, subimage2.Width, subimage2.Height), profileData2);
                linePlot1.Text = "Line " + myImage.Line1Description;
                linePlot1.DrawCurve(profileData2.Select(tuple => new PointF(tuple.Item1, tuple.Item2)), 0, subimage2.Width - 1, 0, autoScaleY ? profileData2.Max(x => x.Item2) : (1 << subimage2.BitsPerPixel) - 1);
                var hist2 = ImageStatistics.Histogram(subimage2, new Rectangle { X = 0, Y = 0, Width = subimage2.Width, Height = subimage2.Height }, out maxval);
                histogramPlot1.Text = "Line " + myImage.Line1Description;
                histogramPlot1.DrawCurve(Enumerable.Range(0, hist2.Length).Select(i => new PointF(i, hist2[i] / maxval)), 0, hist2.Length - 1, 0, 1);
            }
        }

        /// <summary>
        /// Processed-frame handler. It uses the same post-and-wait pattern as the raw-frame handler
        /// but keeps its own pending result, displayFrame, so a slow plot does not drop a display
        /// frame. Unlike the raw-frame handler, it has no region-width check.
        /// </summary>
        private void cameraController_ImageProcessed(object sender, ImageProcessedEventArgs e)
        {
            if (myDisplay.InvokeRequired)
            {
                if (displayFrame?.IsCompleted != false)
                    displayFrame = myDisplay.BeginInvoke(new Action<object, ImageProcessedEventArgs>(cameraController_ImageProcessed), sender, e);
                displayFrame.AsyncWaitHandle.WaitOne(100);
                return;
            }

            if (!_canDisplayImage.IsSet)
                return;

            lblFrameCount.Text = string.Format("Frame: {0}", dsWrapper.CameraController.FrameCount);
            // The cast assumes the controller is the Ralveto.Components implementation; any other
            // type throws InvalidCastException here.
            lblFPS.Text = string.Format($"{((Ralveto.Components.CameraController)dsWrapper.CameraController).FPGAFrameRate:0.00} system FPS");
            lblExposureTime.Text = string.Format($"{(dsWrapper.CameraController).ExposureTime:0.000} Exp (µs)");
            lblLineRate.Text = string.Format($"{dsWrapper.CameraController.LineRate:0.00} Line rate (Hz)");
            // The labels are refreshed before the image so that each drawn frame shows the
            // counters read for it.
            myDisplay.DrawImage(e.Image);
        }

        #endregion instance event handlers

        /// <summary>
        /// Crop to the selected horizontal region at full height; XMin and XLength are in
        /// source-image columns. XMin is read once, as the UI changes it on each keystroke, and
        /// kept inside the frame; a region running past the columns left ends at the last one; a
        /// frame grabbed before a height change, or for an odd height (the counter rounds down),
        /// has fewer rows than ImageHeight.
        /// </summary>
        private SubImageDecorator RegionOfInterest(GrayImage img)
        {
            int xMin = Math.Min(XMin, img.Width - 1);
            // Worked example: a 1024-column frame with XMin 1000 and XLength 100 gives xMin 1000
            // and width min(100, 24) = 24. With XMin 2000, xMin is clamped to 1023 and the width
            // is 1.
            return new SubImageDecorator(img, xMin, 0, Math.Min(XLength, img.Width - xMin), Math.Min(ImageHeight, img.Height));
        }

        /// <summary>
        /// Runs the filter chain on a frame under imageLocker. The crop is wrapped with a 12-bit
        /// LSB input format for 12-bit frames and 8-bit LSB for any other depth. If imageDecorators
        /// is empty or holds "None", that unfiltered crop is returned.
        /// </summary>
        private GrayImage ApplyImageProcessing(GrayImage img)
        {
            lock (imageLocker)
            {
                SubImageDecorator subImg = RegionOfInterest(img);
                GrayImage temp_image = new VisualDecorator(subImg)
                {
                    InFormat = img.BitsPerPixel == 12 ? InputFormat.TwelveBitsLSB : InputFormat.EightBitsLSB
                };
                RawImage lastFilter_image = temp_image;
                if (imageDecorators.Count() != 0)
                {
                    if (!imageDecorators.Any(x => x == "None"))
                    {
                        // Filters run in list order, each on the previous result. ToArray fixes
                        // the list for this pass, so later changes to imageDecorators do not
                        // affect the enumeration.
                        foreach (String f in imageDecorators.ToArray())
                        {
                            lastFilter_image = ImageOperatorsFactory.Singleton.GetFlyweight(f.ToString()).ProcessImage(temp_image);
                            // The filter output is copied pixel by pixel, row i and column j, into
                            // a new PGMImage of the same size and depth. That copy is the next
                            // filter's input and, after the last filter, the returned image.
                            temp_image = new PGMImage(lastFilter_image.Width, lastFilter_image.Height, lastFilter_image.BitsPerPixel);
                            for (int i = 0; i < lastFilter_image.Height; i++)
                            {
                                for (int j = 0; j < lastFilter_image.Width; j++)
                                {
                                    temp_image[i, j] = lastFilter_image[i, j];
                                }
                            }
                        }
                    }
                }
                return temp_image;
            }
        }
        
        #region GUI event handlers

        /// <summary>
        /// Posted without waiting, so the test engine keeps running while the status bar updates.
        /// </summary>
        private void testEngine_ProgressMessage(object sender, ProgressMessageEventArgs e)
        {
            if (myDisplay.InvokeRequired)
            {
                myDisplay.BeginInvoke(new Action<object, ProgressMessageEventArgs>(testEngine_ProgressMessage), sender, e);
                return;
            }

            // Drops a generic arity suffix and puts a space before inner capitals. For example,
            // "FpgaConfigurator" becomes "Fpga Configurator" and "List`1" becomes "List". The
            // first letter is untouched because \B does not match at the start.
            Func<String, String> WriteFriendlyName = typeName =>
            {
                int backtick = typeName.IndexOf('`');
                typeName = backtick == -1 ? typeName : typeName.Substring(0, backtick);
                return Regex.Replace(typeName, "(\\B[A-Z]+?(?=[A-Z][^A-Z])|\\B[A-Z]+?(?=[^A-Z]))", " $1");
            };

            if (e.Category == ProgressType.BeginTask || e.Category == ProgressType.ExecutePreCondition)
            {
                // The sender's message is shown if there is one; otherwise the step's type name is
                // shown in a readable form.
                lblStatusMessage.Text = !string.IsNullOrEmpty(e.Message) ? e.Message : string.Format("Executing {0}...", WriteFriendlyName(e.Type.Name));
            }

            if (e.Category == ProgressType.RoutineFinish)
            {
                // Each finished routine advances the taskbar progress, counting toward
                // numOfTestTasks.
                numOfTestTasksSoFar++;
                this.SetTaskbarIconProgressValue(numOfTestTasksSoFar, numOfTestTasks);
                lblStatusMessage.Text = string.Empty;

                // The end of the FPGA configuration step switches the USB link icon to the
                // configured state.
                if (e.Type.Name.Equals("FpgaConfigurator"))
                    USBLinkIcon.Image = Resources.computer_microprocessor;
            }
        }

        private void testEngine_UserMessage(object sender, MessageEventArgs e)
        {
            if (myDisplay.InvokeRequired)
            {
                // Invoke waits for the message box, so the sender's thread reads the reply in
                // e.Result only once the user has answered.
                myDisplay.Invoke(new Action<object, MessageEventArgs>(testEngine_UserMessage), sender, e);
                return;
            }

            // The taskbar shows a warning while the box is open and returns to success once the
            // user has answered.
            this.FlashNotification();
            this.SetTaskbarIconStatusWarning();
            e.Result = MessageBox.Show(e.Message, e.Title, e.Buttons, e.Icon);
            this.SetTaskbarIconStatusSuccess();
        }

        private void btnPlay_Click(object sender, EventArgs e)
        {
            if (Program.LockedUI)
                return;

            if (dsWrapper.Driver == null || !dsWrapper.Driver.IsConfigured)
            {
                MessageBox.Show("The DUT is not initialized!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            try
            {
                // The flag is set before capture starts, so frames that arrive immediately are not
                // discarded by the handlers. If StartCapture throws, the error is shown and the
                // buttons keep their previous state.
                _canDisplayImage.Set();

                dsWrapper.CameraController.StartCapture();
                btnPlay.Enabled = false;
                btnStop.Enabled = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            if (Program.LockedUI)
                return;

            try
            {
                // A null controller is skipped, but the buttons still switch to the stopped state.
                // _canDisplayImage stays set, so a later restart displays frames at once.
                dsWrapper.CameraController?.StopCapture();
                btnPlay.Enabled = true;
                btnStop.Enabled = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnRegisters_Click(object sender, EventArgs e)
        {
            if (Program.LockedUI)
                return;

            // The register window needs a configured driver. It is shown only if it is not already
            // visible, so repeated clicks do not open it again.
            if (dsWrapper.Driver != null && dsWrapper.Driver.IsConfigured)
            {
                if (!RegistersForm.GetInstance(dsWrapper.Driver).Visible)
                {
                    RegistersForm.GetInstance(dsWrapper.Driver).Show();
                }
            }
            else
            {
                MessageBox.Show("DUT needs to be initialized first", "Initialization", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnAdmin_Click(object sender, EventArgs e)
        {
            // Modeless and owned by the main form; disposed when the user closes it.
            AdminForm admW = new AdminForm();
            admW.FormClosed += (s, evt) =>
            {
                admW.Dispose();
            };
            admW.Show(this);
        }

        private void btnAbout_Click(object sender, EventArgs e)
        {
            using (var aboutBox = new CustomAboutBox())
            {
                aboutBox.ShowDialog(this);
            }
        }

        private void logToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Unlike the admin window, the log window is shown without an owner. It is disposed on
            // close.
            LogForm logF = new LogForm();
            logF.FormClosed += (s, evt) =>
            {
                logF.Dispose();
            };
            logF.Show();
        }

        private void myDisplay_DoubleClick(object sender, EventArgs evt)
        {
            MouseEventArgs e = evt as MouseEventArgs;
            int line; int column;

            // A left double-click zooms in and a right double-click zooms out, both around the
            // pixel under the cursor. If the click lands outside the image, HitTestPixel returns
            // false and nothing happens. Point takes column as x and line as y.
            switch (e.Button)
            {
                case MouseButtons.Left:
                    if (myDisplay.HitTestPixel(e.Location, out line, out column))
                    {
                        myDisplay.ZoomIn(new Point(column, line));
                    }
                    break;

                case MouseButtons.Right:
                    if (myDisplay.HitTestPixel(e.Location, out line, out column))
                    {
                        myDisplay.ZoomOut(new Point(column, line));
                    }
                    break;
            }
        }

        private void btnZoomIn_Click(object sender, EventArgs e)
        {
            myDisplay.ZoomIn();
        }

        private void btnZoomOut_Click(object sender, EventArgs e)
        {
            myDisplay.ZoomOut();
        }

        private void linePlot_MouseDownCoordinates(object source, MouseDownCoordinatesEventArgs e)
        {
            // A left click on a plot scrolls the image to the clicked coordinate, rounded to whole
            // pixels.
            if (e.Button == MouseButtons.Left)
                ScrollImageToCoordinates(Point.Round(e.Location));
        }

        private void autoScaleYAxisToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The new setting takes effect on the next plotted frame, and the menu icon shows its
            // state.
            autoScaleY = !autoScaleY;
            (sender as ToolStripMenuItem).Image = autoScaleY ? Resources.check : Resources.uncheck;
        }

        private void savePlotMenuItem_Click(object sender, EventArgs e)
        {
            ContextMenuStrip parent = (sender as ToolStripItem).Owner as ContextMenuStrip;
            // The plot to save is the control whose context menu was opened.
            var plot = parent.SourceControl as Ralveto.Controls.Charting.FastPlot;

            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.Title = "Save Chart";
                saveFileDialog.RestoreDirectory = true;
                saveFileDialog.InitialDirectory = Environment.GetEnvironmentVariable("USERPROFILE") + @"\Documents";
                saveFileDialog.Filter = @"Bitmap Images (*.bmp)|*.bmp|Windows Metafile (*.emf)|*.emf|JPEG (*.jpeg)|*.jpeg|PNG Images (*.png)|*.png|All Files (*.*)|*.*";
                saveFileDialog.FilterIndex = 0;

                if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    try
                    {
                        using (Stream fileStream = saveFileDialog.OpenFile())
                        {
                            using (Image img = plot.RenderToBitmap())
                            {
                                // The format is chosen by an exact, case-sensitive match on the
                                // extension. Any extension not listed, such as ".jpg" or ".PNG",
                                // is saved as BMP.
                                switch (Path.GetExtension(saveFileDialog.FileName))
                                {
                                    case ".emf":
                                        img.Save(fileStream, ImageFormat.Emf);
                                        break;

                                    case ".jpeg":
                                        img.Save(fileStream, ImageFormat.Jpeg);
                                        break;

                                    case ".png":
                                        img.Save(fileStream, ImageFormat.Png);
                                        break;

                                    case ".bmp":
                                    default:
                                        img.Save(fileStream, ImageFormat.Bmp);
                                        break;
                                }
                            }
                        }

                        MessageBox.Show(this, "The chart has been saved!", "Saved successfully", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(this, ex.Message, "Save Image Operation Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        private void saveImagePlotMenuItem_Click(object sender, EventArgs e)
        {
            // If no frame has been plotted yet, there is nothing to save.
            if (image == null)
                return;

            SaveFileDialog saveFIleDlg = new SaveFileDialog();
            saveFIleDlg.DefaultExt = "Ficheiros PGM (*.pgm)|*.pgm";
            saveFIleDlg.Filter = "PGM Files(*.pgm) |*.pgm|CSV files (*.csv)|*.csv";
            if (saveFIleDlg.ShowDialog() == DialogResult.OK)
            {
                ContextMenuStrip parent = (sender as ToolStripItem).Owner as ContextMenuStrip;
                var plot = parent.SourceControl as Ralveto.Controls.Charting.FastPlot;
                // The second line's plots save row 1 and the others row 0, as drawn.
                var subImg = plot.Tag.Equals("line1") ? new SubImageDecorator(image, 0, 1, image.Width, 1) : new SubImageDecorator(image, 0, 0, image.Width, 1);

                // A .csv name is written as CSV, any other name as PGM.
                if (Path.GetExtension(saveFIleDlg.FileName) == ".csv")
                    Utilities.ExtensionMethods.SaveAsCSV(subImg, saveFIleDlg.FileName);
                else
                    subImg.Save(saveFIleDlg.FileName);
                // The confirmation is shown after a save that did not throw, since nothing here
                // catches errors.
                MessageBox.Show(this, "The image has been saved!", "Saved successfully", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void btnCheckableToolStripButton_CheckedChanged(object sender, EventArgs e)
        {
            // Makes the checkable tool buttons exclusive: checking one unchecks every other
            // ToolStripButton across the container's strips. Those uncheck events return here at
            // once, so there is no cascade.
            if (!(sender as ToolStripButton).Checked)
                return;

            (from item in toolStripContainer.Controls.Cast<ToolStrip>().SelectMany(strip => strip.Items.Cast<ToolStripButton>(), (strip, button) => new { strip, button })
             where ReferenceEquals(item.button, sender) == false
             where item.button is ToolStripButton
             where item.strip.Items.Contains(item.button)
             select item.button).ToList().ForEach(button => button.Checked = !(sender as ToolStripButton).Checked);
        }

        private void btnPowerDown_Click(object sender, EventArgs e)
        {
            if (Program.LockedUI)
                return;

            try
            {
                // Capture is stopped through the Stop handler so the Play and Stop buttons also
                // update before power is cut.
                if (dsWrapper.CameraController?.IsCapturing == true)
                    btnStop_Click(sender, e);

                dsWrapper.PowerOff();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error powering down", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnExpandBottom_Click(object sender, EventArgs e)
        {
            // The splitter is set to three quarters of the form height, for example 600 for an
            // 800-pixel form, before the panel is toggled. Collapsing the panel also stops the
            // raw-frame handler from plotting.
            this.splitContainer1.SplitterDistance = ((int)(this.Height * 0.75));
            this.splitContainer1.Panel2Collapsed = !this.splitContainer1.Panel2Collapsed;
        }

        private void SensorFamilySelection_Click(object sender, EventArgs e)
        {
            if (Program.LockedUI)
                return;

            (sender as ToolStripMenuItem).Checked = true;
            // Acts like a radio group: the clicked sensor stays checked and every other item in
            // the device menu is unchecked.
            foreach (var item in deviceToolStripMenuItem.DropDownItems)
                if (item != sender)
                    (item as ToolStripMenuItem).Checked = !(sender as ToolStripMenuItem).Checked;

            var selectedSensorFamily = SensorFamily.Parse((sender as ToolStripMenuItem).Text);
            // Only a change of family stops capture, switches CurrentSensor and reinitialises the
            // device; choosing the current sensor again does nothing else.
            if (selectedSensorFamily != SensorFamily.CurrentSensor)
            {
                btnStop_Click(sender, e);
                SensorFamily.CurrentSensor = selectedSensorFamily;
                InitNewDeviceSelection();
            }
        }

        private void MainForm_Closing(object sender, FormClosingEventArgs e)
        {
            // Power-down also stops capture, but it is skipped while Program.LockedUI is true.
            // Resetting the flag then makes any late frame events return early before the wrapper
            // is disposed.
            btnPowerDown_Click(btnPowerDown, new EventArgs());
            _canDisplayImage.Reset();

            dsWrapper?.CameraController?.StopCapture();
            dsWrapper?.Dispose();
            System.Diagnostics.Trace.Listeners.Remove(twTraceListener);
        }

        private void btnStatistics_Click(object sender, EventArgs e)
        {
            if (dsWrapper.Driver != null && dsWrapper.Driver.IsConfigured)
            {
                // The selection is reset to the full camera frame only when the window is opened.
                // If it is already visible, it keeps its current selection.
                if (!StatsForm.GetInstance().Visible)
                {
                    StatsForm.GetInstance().SelectionX = 0;
                    StatsForm.GetInstance().SelectionY = 0;
                    StatsForm.GetInstance().SelectionWidth = dsWrapper.CameraController.Width;
                    StatsForm.GetInstance().SelectionHeight = dsWrapper.CameraController.Height;
                    StatsForm.GetInstance().Show();
                }
            }
            else
            {
                MessageBox.Show("DUT needs to be initialized first", "Initialization", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        
        #endregion GUI event handlers

        private void btnRecord_Click(object sender, EventArgs e)
        {
            if (Program.LockedUI)
                return;

            // stopVideo also tracks state: null or cancelled means no recording is running, so a
            // click starts one; otherwise the click stops it.
            if (stopVideo == null || stopVideo.IsCancellationRequested)
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.OverwritePrompt = false;
                // The default name is the sensor's system name, then the serial number if one was
                // typed, then Top or Bottom. For example, serial 123 with Top checked gives
                // "<SystemName>_123_Top".
                var filename = SensorFamily.CurrentSensor.SystemName + "_" + (!string.IsNullOrEmpty(txtSerialNumber.Text) ? $"{txtSerialNumber.Text}_" : "") + (this.rbTop.Checked ? "Top" : "Bottom");
                try
                {
                    if (this.rbAwVideo.Checked)
                    {
                        saveFileDialog.FileName = filename;
                        saveFileDialog.Filter = "AwVideo files (*.awvideo)|*.awvideo|All files (*.*)|*.*";
                        // Cancelling the dialog returns before any state changes. Overwrite
                        // prompting is off, so an existing file is chosen without a warning.
                        if (saveFileDialog.ShowDialog() != DialogResult.OK)
                            return;
                        dsWrapper.CameraController.CaptureAwVideoAsync(saveFileDialog.FileName, stopVideo = new CancellationTokenSource(), 0);
                    }
                    else
                    {
                        saveFileDialog.FileName = filename;
                        saveFileDialog.Filter = "Avi files (*.avi)|*.avi|All files (*.*)|*.*";
                        if (saveFileDialog.ShowDialog() != DialogResult.OK)
                            return;
                        dsWrapper.CameraController.CaptureAviVideoAsync(saveFileDialog.FileName, stopVideo = new CancellationTokenSource(), 0);
                    }
                    btnRecord.Text = "Stop recording";
                    // Height and region of interest are locked while recording, so the recorded
                    // frame size cannot change mid-file.
                    btnHeight.Enabled = btnRegionOfInterest.Enabled = false;
                }
                catch (Exception ex)
                {
                    btnRecord.Text = "Capture";
                    btnHeight.Enabled = btnRegionOfInterest.Enabled = true;

                    MessageBox.Show(ex.Message, "Error saving video!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                // Cancelling the token stops the asynchronous capture, and the next click starts a
                // new recording.
                stopVideo.Cancel();
                btnRecord.Text = "Capture";
                btnHeight.Enabled = btnRegionOfInterest.Enabled = true;
            }
        }

        private void btnOutFolder_Click(object sender, EventArgs e)
        {
            if (Program.LockedUI)
                return;

            // A folder picker that starts in the user's Pictures folder. If the dialog is
            // cancelled, the current output folder is kept.
            CommonOpenFileDialog fileDialog = new CommonOpenFileDialog();
            fileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            fileDialog.IsFolderPicker = true;
            if (fileDialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                txtOutFolder.Text = fileDialog.FileName;
            }
        }
    }
}
