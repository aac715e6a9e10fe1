/*
 * Event handlers of the main form that turn clicks on buttons, radio buttons, track bars and the
 * decorator list into calls on the device wrapper's driver, camera controller, light controller
 * and power meter. Many handlers return at once while Program.LockedUI is set, and many refuse to
 * act until the driver reports it is configured. Device calls sit in try/catch blocks that report
 * failures in a message box. The radio handlers share the initiating flag with btInitialize_Click,
 * so the form can set its controls after initialization without writing those settings back to the
 * device. Capture and light changes stop or gate live capture and image display for their
 * duration, and restore them in a finally block.
 */
using _4lsopalkellyviewer.GUI.Controls;
using Ralveto.Components;
using Ralveto.Drivers.Grabbers;
using Ralveto.Drivers.Grabbers.CameraExtensions;
using Ralveto.Drivers.Grabbers.Events;
using Ralveto.Imaging;
using System;
using System.Collections.Generic;
using _4LSOpalKellyAPI.Camera;
using _4LSOpalKellyAPI.Model;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using _4lsopalkellyviewer.Utilities;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;

namespace _4lsopalkellyviewer.GUI
{
	public partial class MainForm : Form, INotifyPropertyChanged
	{
		#region UI Events

		/// <summary>
		/// Captures a burst of frames and writes each one to the chosen folder as PGM, plus a CSV
		/// copy when that option is selected. Frames are not saved while the UI is locked, while
		/// the driver is missing or unconfigured, or while the folder is empty or does not exist.
		/// </summary>
		private async void btnCapture_Click(object sender, EventArgs e)
		{
			if (Program.LockedUI)
				return;

			if (dsWrapper.Driver == null || !dsWrapper.Driver.IsConfigured)
			{
				MessageBox.Show(this, "The DUT is not initialized!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			if (String.IsNullOrEmpty(txtOutFolder.Text) || !Directory.Exists(txtOutFolder.Text))
			{
				MessageBox.Show(this, "Please select a destination folder.", "Could not save images.", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				return;
			}

			try
			{
				Program.ShowLoading("Saving images...");

                // Live image display is held off while the burst is captured and saved, and is
                // released again in the finally block.
                _canDisplayImage.Reset();

				// The wait passed to the capture call grows with the frame count and shrinks with
				// the FPGA frame rate, and is truncated to int. For example, 10 images at a rate
				// of 100 give 10 * 2250 / 100 = 225.
				int intermissionTime = (int)((float)nudNumImages.Value * 2250f / this.dsWrapper.CameraController.FPGAFrameRate);
				var task = dsWrapper.CameraController.CaptureSequenceAsync((int)nudNumImages.Value, intermissionTime);
				await task;

				// The task has already completed at this point, so Result returns without
				// blocking.
				List<GrayImage> imgLst = task.Result.ToList();

				// Files are saved in parallel on the thread pool. The index is the frame's
				// position in the captured list, so file numbers follow capture order and not the
				// order in which saves finish.
				await Task.Run(() => Parallel.ForEach(imgLst, (img, state, index) =>
				{
					// For example, with serial "123" and Top selected, frame 0 is saved as
					// <folder>/<SystemName>_123_Top_0.pgm. An empty serial drops that part and its
					// underscore.
					string path = txtOutFolder.Text + Path.DirectorySeparatorChar +
									SensorFamily.CurrentSensor.SystemName +
									"_" +
									(!string.IsNullOrEmpty(txtSerialNumber.Text) ? txtSerialNumber.Text + "_" : "") +
									(rbTop.Checked ? "Top" : "Bottom") +
									"_" +
									index +
									".pgm";

					Trace.TraceInformation("Saving image: " + Path.GetFileName(path));
					img.Save(path);

					// if it is to save as csv
					if (rdbSaveAsPGMCSV.Checked)
						img.SaveAsCSV(Path.ChangeExtension(path, ".csv"));
				}));
            }
            catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "Error during snapshots capture", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
            finally
			{
                // Runs on success and on failure, so a failed capture does not leave display
                // blocked or the loading indicator on screen.
                _canDisplayImage.Set();
                Program.HideLoading();
			}
		}

		/// <summary>
		/// CheckedChanged fires for both the button being unchecked and the one being checked, so
		/// only the newly checked one acts. Unlike the other radio handlers, this one does not
		/// check whether the driver is configured.
		/// </summary>
		private void rbTop_CheckedChanged(object sender, EventArgs e)
		{
			if (!((RadioButton)sender).Checked)
				return;

			try
			{
				if (!initiating)
                {
					this.dsWrapper.Driver.SetTap(rbTop.Checked ? Tap.Top : Tap.Bottom);

					// Image processing is rebuilt from the tap the driver now reports, so the
					// display pipeline matches the newly selected tap.
					ClearImageProcessing();
					UpdateImageProcessing(SensorFamily.CurrentSensor.Color, this.dsWrapper.Driver.Tap);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("There was an error: " + ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		
		/// <summary>
		/// Maps the three VDDA radio buttons to the Min, Nominal and Max power levels. The
		/// configuration check runs before the initiating check, so an unconfigured driver shows
		/// the error even during initialization.
		/// </summary>
		private void rbVDDA_CheckedChanged(object sender, EventArgs e)
		{
			if (!(sender as RadioButton).Checked)
				return;

			if (!dsWrapper.Driver.IsConfigured)
			{
				MessageBox.Show(this, "The DUT is not initialized!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			try
			{
				if (!initiating)
				{
					if (rb32V.Checked) this.dsWrapper.Driver.SetVDDA(PowerLevel.Min);
					else if (rb33V.Checked) this.dsWrapper.Driver.SetVDDA(PowerLevel.Nominal);
					else if (rb34V.Checked) this.dsWrapper.Driver.SetVDDA(PowerLevel.Max);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("There was an error: " + ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Same pattern as the VDDA handler, applied to VDDD.
		/// </summary>
		private void rbVDDD_CheckedChanged(object sender, EventArgs e)
		{
			if (!(sender as RadioButton).Checked)
				return;

			if (!dsWrapper.Driver.IsConfigured)
			{
				MessageBox.Show(this, "The DUT is not initialized!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			try
			{
				if (!initiating)
				{
					if (rb17V.Checked) this.dsWrapper.Driver.SetVDDD(PowerLevel.Min);
					else if (rb18V.Checked) this.dsWrapper.Driver.SetVDDD(PowerLevel.Nominal);
					else if (rb19V.Checked) this.dsWrapper.Driver.SetVDDD(PowerLevel.Max);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("There was an error: " + ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Sets VDDD and VDDA together to the same level. VDDD is written first, so if it throws,
		/// VDDA keeps its previous level.
		/// </summary>
		private void rbVDDDVDDA_CheckedChanged(object sender, EventArgs e)
		{
			if (!(sender as RadioButton).Checked)
				return;

			if (!dsWrapper.Driver.IsConfigured)
			{
				MessageBox.Show(this, "The DUT is not initialized!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			try
			{
				if (!initiating)
				{
					if (rb17V32V.Checked)
					{
						this.dsWrapper.Driver.SetVDDD(PowerLevel.Min);
						this.dsWrapper.Driver.SetVDDA(PowerLevel.Min);
					}
					else if (rb18V33V.Checked)
					{
						this.dsWrapper.Driver.SetVDDD(PowerLevel.Nominal);
						this.dsWrapper.Driver.SetVDDA(PowerLevel.Nominal);
					}
					else if (rb19V34V.Checked)
					{
						this.dsWrapper.Driver.SetVDDD(PowerLevel.Max);
						this.dsWrapper.Driver.SetVDDA(PowerLevel.Max);
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("There was an error: " + ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Applies the readout mode of whichever 1:1, 2:1 or 4:1 button is checked. If none is
		/// checked, nothing is sent.
		/// </summary>
		private void rbReadOutModes_CheckedChanged(object sender, EventArgs e)
		{
			if (!(sender as RadioButton).Checked)
				return;

			if (!dsWrapper.Driver.IsConfigured)
			{
				MessageBox.Show(this, "The DUT is not initialized!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			try
			{
				if (!initiating)
				{
					if (rb1TO1.Checked)
					{
						this.dsWrapper.Driver.SetReadOutMode(_4LSOpalKellyAPI.Model.ReadOutMode.Read1TO1);
					}
					else if (rb2TO1.Checked)
					{
						this.dsWrapper.Driver.SetReadOutMode(_4LSOpalKellyAPI.Model.ReadOutMode.Read2TO1);
					}
					else if (rb4TO1.Checked)
					{
						this.dsWrapper.Driver.SetReadOutMode(_4LSOpalKellyAPI.Model.ReadOutMode.Read4TO1);
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("There was an error: " + ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Toggles between live and test mode using the mode the driver reports before the switch.
		/// </summary>
		private void btnTestMode_Click(object sender, EventArgs e)
		{
			if (Program.LockedUI)
				return;

			if (!dsWrapper.Driver.IsConfigured)
			{
				MessageBox.Show(this, "The DUT is not initialized!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			bool testMode = false;
			try
			{
				// testMode is true when the device was live, which is the case where test mode is
				// now enabled.
				testMode = dsWrapper.Driver.IsLiveMode;

				if (testMode)
					this.dsWrapper.Driver.EnableTestMode();
				else
					this.dsWrapper.Driver.EnableLiveMode();

			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				// Set in finally, so the button shows the value that was read, or unchecked when
				// that read threw.
				btnTestMode.Checked = testMode;
			}
		}

		private void rbPixelModes_CheckedChanged(object sender, EventArgs e)
		{
			// This handler is shared by radio buttons and menu items. A radio is ignored when it is
			// being unchecked, and a menu item always: its binding checks its radio, which applies
			// the mode once.
			if ((sender is RadioButton) && !(sender as RadioButton).Checked)
				return;
			else if (sender is ToolStripMenuItem)
				return;

			if (!dsWrapper.Driver.IsConfigured)
			{
				MessageBox.Show(this, "The DUT is not initialized!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			try
			{
				if (!initiating)
				{
					// Any selection other than rb8bit is treated as twelve-bit.
					this.dsWrapper.Driver.SetBitMode(rb8bit.Checked ? BitMode.EightBit : BitMode.TwelveBit);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("There was an error: " + ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		private void btnMaxLineRate_Click(object sender, EventArgs e)
		{
			if (Program.LockedUI)
				return;

			if (!dsWrapper.Driver.IsConfigured)
			{
				MessageBox.Show(this, "The DUT is not initialized!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			try
			{
				this.dsWrapper.Driver.ToggleMaxFrameRate();
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Stops live capture before opening the calibration dialog modally. When the dialog
		/// closes, the tester mode script is reloaded. Capture is not restarted here.
		/// </summary>
		private void btnCalibrateLightSource_Click(object sender, EventArgs e)
		{
			if (Program.LockedUI)
				return;

			if (!dsWrapper.Driver.IsConfigured)
			{
				MessageBox.Show(this, "The DUT is not initialized!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			dsWrapper.CameraController.StopCapture();
			try
			{
				LightCalibratorForm lightCalibratorForm = new LightCalibratorForm(dsWrapper);
				lightCalibratorForm.FormClosed += (a, c) =>
				{
					LoadTesterModeScript();
				};
				lightCalibratorForm?.ShowDialog(this);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Resets the region of interest to the full sensor width. The bounds are widened before
		/// the values are assigned, so XLength = Width stays in range. For example, at width 1024
		/// the length runs from 1 to 1024, XMin can reach at most 1023, and the region becomes 0
		/// with length 1024.
		/// </summary>
		private void btnResetRegionOfInterest_Click(object sender, EventArgs e)
		{
			this.nudLength.Minimum = 1;
			this.nudLength.Maximum = this.dsWrapper.CameraController.Width;
			this.nudXMin.Maximum = this.nudLength.Maximum - 1;
			XMin = 0;
			XLength = this.dsWrapper.CameraController.Width;

		}

		private void panelImageDecorators_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Copies the selected entries' text into imageDecorators, replacing the previous
			// array.
			this.imageDecorators = (sender as ListBox).SelectedItems.Cast<string>().ToArray();
		}

		/// <summary>
		/// Keeps the entry at index 0 exclusive with the other decorators. Selecting a real
		/// decorator unselects index 0. Clicking index 0, or unselecting a decorator, clears
		/// everything and selects only index 0. For example, with A and B selected, clicking B
		/// leaves just index 0 selected.
		/// </summary>
		private void panelImageDecorators_MouseClick(object sender, MouseEventArgs e)
		{
			int selectedIndex = (sender as ListBox).IndexFromPoint(e.Location);
			// A click below the last item returns -1, which is ignored.
			if (selectedIndex < 0)
				return;

			if ((sender as ListBox).Items[selectedIndex].ToString() != "None" && (sender as ListBox).GetSelected(selectedIndex))
				(sender as ListBox).SetSelected(0, false);
			else
			{
				(sender as ListBox).ClearSelected();
				(sender as ListBox).SetSelected(0, true);
			}

			// Called directly so imageDecorators reflects the final selection after these
			// programmatic changes.
			panelImageDecorators_SelectedIndexChanged(sender, e);
		}

		/// <summary>
		/// Sends the red bar's value to the light controller, zeroes the other three bars and
		/// pauses capture for the duration. The light source is initialized before the loading
		/// indicator appears, outside the try block.
		/// </summary>
		private async void tbRedLightAdjustment_MouseUp(object sender, MouseEventArgs e)
        {
			if (Program.LockedUI)
            {
				return;
			}

			await InitLightSource();

			Program.ShowLoading(this, $"Setting Ilumination Red Bightness To {((TrackBar)sender).Value}");

			// Capture is remembered here so that finally restarts it only if it was running
			// before.
			bool wasCapturing = this.dsWrapper.CameraController.IsCapturing;
			try
			{
				if (wasCapturing)
					this.dsWrapper.CameraController.StopCapture();

				tbBlueLightAdjustment.Value = 0;
				tbGreenLightAdjustment.Value = 0;
				tbClearLightAdjustment.Value = 0;
				// The value is read on the UI thread, so the worker task below does not touch the
				// TrackBar.
				var controlValue = ((TrackBar)sender).Value;

				await Task.Run(() =>
				{
					this.dsWrapper.LightController.ControlValue = controlValue;
				});
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "Error while driving light setpoint", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
			finally
			{
				if (wasCapturing)
					this.dsWrapper.CameraController.StartCapture();

				Program.HideLoading();
			}
		}

		private void tbRedLightAdjustment_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Keyboard changes take the same path as a mouse release. The mouse arguments are
			// synthetic and never read by the handler.
			tbRedLightAdjustment_MouseUp(sender, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0 ));
		}

		/// <summary>
		/// Same sequence as the red handler, but the bar's value is offset by 128 before it is
		/// sent.
		/// </summary>
		private async void tbGreenLightAdjustment_MouseUp(object sender, MouseEventArgs e)
		{
			if (Program.LockedUI)
				return;

			await InitLightSource();

			Program.ShowLoading(this, $"Setting Ilumination Green Bightness To {((TrackBar)sender).Value}");

			bool wasCapturing = this.dsWrapper.CameraController.IsCapturing;
			try
			{
				if (wasCapturing)
					this.dsWrapper.CameraController.StopCapture();

				tbBlueLightAdjustment.Value = 0;
				tbRedLightAdjustment.Value = 0;
				tbClearLightAdjustment.Value = 0;
				// For example, a green bar at 10 sends 138.
				var controlValue = ((TrackBar)sender).Value+ 128;

				await Task.Run(() =>
				{
					this.dsWrapper.LightController.ControlValue = controlValue;
				});
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "Error while driving light setpoint", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
			finally
			{
				if (wasCapturing)
					this.dsWrapper.CameraController.StartCapture();

				Program.HideLoading();
			}
		}

		private void tbGreenLightAdjustment_KeyUp(object sender, KeyEventArgs e)
		{
			tbGreenLightAdjustment_MouseUp(sender, new MouseEventArgs(MouseButtons.Left, 1, 0, 0,0));
		}

		/// <summary>
		/// Same sequence with an offset of 256. For example, a blue bar at 10 sends 266.
		/// </summary>
		private async void tbBlueLightAdjustment_MouseUp(object sender, MouseEventArgs e)
		{
			if (Program.LockedUI)
				return;

			await InitLightSource();

			Program.ShowLoading(this, $"Setting Ilumination Blue Bightness To {((TrackBar)sender).Value}");

			bool wasCapturing = this.dsWrapper.CameraController.IsCapturing;
			try
			{
				if (wasCapturing)
					this.dsWrapper.CameraController.StopCapture();

				tbGreenLightAdjustment.Value = 0;
				tbRedLightAdjustment.Value = 0;
				tbClearLightAdjustment.Value = 0;
				var controlValue = ((TrackBar)sender).Value + 256;

				await Task.Run(() =>
				{
					this.dsWrapper.LightController.ControlValue = controlValue;
				});
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "Error while driving light setpoint", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
			finally
			{
				if (wasCapturing)
					this.dsWrapper.CameraController.StartCapture();

				Program.HideLoading();
			}
		}

		private void tbBlueLightAdjustment_KeyUp(object sender, KeyEventArgs e)
		{
			tbBlueLightAdjustment_MouseUp(sender, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
		}

		/// <summary>
		/// Same sequence with an offset of 384. For example, a clear bar at 10 sends 394.
		/// </summary>
		private async void tbClearLightAdjustment_MouseUp(object sender, MouseEventArgs e)
		{
			if (Program.LockedUI)
				return;

			await InitLightSource();

			Program.ShowLoading(this, $"Setting Ilumination Clear Bightness To {((TrackBar)sender).Value}");

			bool wasCapturing = this.dsWrapper.CameraController.IsCapturing;
			try
			{
				if (wasCapturing)
					this.dsWrapper.CameraController.StopCapture();

				tbGreenLightAdjustment.Value = 0;
				tbRedLightAdjustment.Value = 0;
				tbBlueLightAdjustment.Value = 0;
				var controlValue = ((TrackBar)sender).Value + 384;

				await Task.Run(() =>
				{
					this.dsWrapper.LightController.ControlValue = controlValue;
				});
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "Error while driving light setpoint", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
			finally
			{
				if (wasCapturing)
					this.dsWrapper.CameraController.StartCapture();

				Program.HideLoading();
			}
		}

		private void tbClearLightAdjustment_KeyUp(object sender, KeyEventArgs e)
		{
			tbClearLightAdjustment_MouseUp(sender, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
		}

		/// <summary>
		/// Reads voltage and current on both supplies and shows them along with total power. This
		/// requires the driver to be both configured and connected.
		/// </summary>
		private void btnReadVoltage_Click(object sender, EventArgs e)
		{
			if (dsWrapper.Driver.IsConfigured && dsWrapper.Driver.IsConnected)
			{
				try
				{
					var vdddMeasure = dsWrapper.Driver.ReadVoltageVDD();
					var vdddCurr = dsWrapper.Driver.ReadCurrentVDD();
					var vdddaMeasure = dsWrapper.Driver.ReadVoltageVDDA();
					var vdddaCurr = dsWrapper.Driver.ReadCurrentVDDA();

					// Power is the sum of voltage times current for each supply. For example, 1.8
					// V × 0.1 A + 3.3 V × 0.05 A = 0.345 W.
					MessageBox.Show($"Voltage VDDD - {vdddMeasure:0.000}V" + Environment.NewLine +
									$"Voltage VDDA - {vdddaMeasure:0.000}V" + Environment.NewLine +
									$"Current VDDD - {vdddCurr:0.000}A" + Environment.NewLine +
									$"Current VDDA - {vdddaCurr:0.000}A" + Environment.NewLine +
									$"Power Consumption - {vdddMeasure*vdddCurr+ vdddaMeasure * vdddaCurr:0.000}W"
									,"Monitor information", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				catch (Exception ex)
				{
					MessageBox.Show("Error reading electrical measurements" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			else
			{
				MessageBox.Show("DUT needs to be initialized first", "Initialization", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Reads the sensor and ambient temperatures. This requires the driver to be configured and
		/// connected.
		/// </summary>
		private void btnTemperature_Click(object sender, EventArgs e)
		{
			if (dsWrapper.Driver.IsConfigured && dsWrapper.Driver.IsConnected)
			{
				try
				{
					var tSensorMeasure = dsWrapper.Driver.ReadSensorTemperature();
					var tAmbientMeasure = dsWrapper.Driver.ReadAmbientTemperature();

					MessageBox.Show($"Sensor temperature: {tSensorMeasure:0.00}ºC" + Environment.NewLine +
									$"Ambient temp: {tAmbientMeasure:0.00}ºC", "Temperature", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				catch (Exception ex)
				{
					MessageBox.Show("Error reading Temperature" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			else
			{
				MessageBox.Show("DUT needs to be initialized first", "Initialization", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

		}

		/// <summary>
		/// Initializes the power meter before reading it, then shows the clear, red, green and blue
		/// measurements. Only driver configuration is checked.
		/// </summary>
		private async void btnReadPowerMeter_Click(object sender, EventArgs e)
		{
			if (dsWrapper.Driver.IsConfigured)
			{
				try
				{
					await InitPowerMeter();
					StringBuilder sb = new StringBuilder();
					sb.AppendLine($"Clear: {dsWrapper.PowerMeter.Measure}");
					sb.AppendLine($"Red: {dsWrapper.PowerMeter.MeasureRed}");
					sb.AppendLine($"Green: {dsWrapper.PowerMeter.MeasureGreen}");
					sb.AppendLine($"Blue: {dsWrapper.PowerMeter.MeasureBlue}");

					MessageBox.Show(sb.ToString(),"Power Meter",MessageBoxButtons.OK,MessageBoxIcon.Information);
				}
				catch (Exception ex)
				{
					MessageBox.Show("Error reading Light Meter" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			else
			{
				MessageBox.Show("DUT needs to be initialized first", "Initialization", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private async void btInitialize_Click(object sender, EventArgs e)
		{
			if (Program.LockedUI)
				return;

			// While initiating is set, the radio-button handlers skip their driver calls. This
			// lets ResetUIOptions update the UI without sending settings back to the device. It is
			// cleared at the end of this method, also when a step throws.
			initiating = true;
			try
			{
				//Reconfigure the full system with the new configuration
				await dsWrapper.InitializeFullSystem(SensorFamily.CurrentSensor, SelectedBoard);

				if(dsWrapper.CameraController != null)
				{
					// replace previous events
					dsWrapper.CameraController.ImageProcessed -= cameraController_ImageProcessed;
					dsWrapper.CameraController.ImageTransaction -= cameraController_ImageTransaction;

					dsWrapper.CameraController.ImageProcessed += cameraController_ImageProcessed;
					dsWrapper.CameraController.ImageTransaction += cameraController_ImageTransaction;

					this.UpdateImageProcessing(SensorFamily.CurrentSensor.Color, dsWrapper.Driver.Tap);


					// Raises PropertyChanged so anything bound to ImageHeight re-reads it for the
					// new sensor.
					Notify(nameof(ImageHeight));
					// Resets the region of interest to the new controller's width.
					btnResetRegionOfInterest_Click(this, new EventArgs());
				}

				if (dsWrapper.Driver != null)
				{
					// Sets the controls from the driver's current state while initiating is still
					// true, so the radio handlers do not write those values back.
					ResetUIOptions();
				}
			}
			finally
			{
				initiating = false;
			}
		}

		/// <summary>
		/// Asks for confirmation, then prepares the system and starts the test run. If the driver
		/// is not configured, the driver stack is restarted and the camera controller configured
		/// first. Capture is stopped before the light controller and power meter are initialized,
		/// then RunTests is called.
		/// </summary>
		private async void btnRun_Click(object sender, EventArgs e)
		{
			if (Program.LockedUI)
				return;

			var result = MessageBox.Show("You are about to perform device calibration." + Environment.NewLine +
										"Please ensure you have the propper lighting conditions. " + Environment.NewLine +
										"Do you want to proceed?", "Perform light calibration?",
										MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

			if (result == DialogResult.Cancel)
				return;

			if (!dsWrapper.Driver.IsConfigured)
			{
				await dsWrapper.RestartDriverStack();
				await dsWrapper.ConfigureCameraController(SensorFamily.CurrentSensor);
			}
			dsWrapper.CameraController.StopCapture();
			await dsWrapper.InitializeLightController();
			await dsWrapper.InitializePowerMeter();
			RunTests();
		}

		private void btnStopTest_Click(object sender, EventArgs e)
		{
			// Signals the running tests through testCancelationToken. This button does not check
			// the UI lock, so it stays usable while the form is locked.
			testCancelationToken.Cancel();
		}

		private void btnStopTest_MouseHover(object sender, EventArgs e)
		{
			// Shows the normal cursor over the stop button even while the form shows a wait
			// cursor.
			Cursor = Cursors.Default;
		}

		private void btnStopTest_MouseLeave(object sender, EventArgs e)
		{
			// Restores the wait cursor on leaving the button if the UI is still locked.
			Cursor = Program.LockedUI ? Cursors.WaitCursor : Cursors.Default;
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			// Closing is ignored while a locked operation is in progress.
			if (Program.LockedUI)
				return;

			this.Close();
		}
		#endregion
	}
}
