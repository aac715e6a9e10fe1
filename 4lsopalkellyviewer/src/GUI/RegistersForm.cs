/*
 * Shows the camera driver's register table in a filterable grid. The user can read registers from
 * the device into the table, or write table values to the device, either one row at a time with
 * the Get/Send buttons or in batches from the toolbar. On load, the form binds the table, adds the
 * button columns, and sets column order, headers and editability from Register attributes; a
 * binding-complete pass then enables each row's buttons from its access. Batches run on worker
 * tasks, report to the status strip through ProgressChanged, and stop after the current register
 * when the shared token is canceled. The formatting, parsing and validating handlers all check the
 * column format to choose between hex and grouped decimal.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using _4lsopalkellyviewer.GUI.Controls;
using _4lsopalkellyviewer.Properties;
using _4lsopalkellyviewer.Utilities;
using _4LSOpalKellyAPI.Camera;
using _4LSOpalKellyAPI.Model;
using Zuby.ADGV;

namespace _4lsopalkellyviewer.GUI
{
    /// <summary>
    /// Single-window form for register access; callers get it through GetInstance because the
    /// constructor is private.
    /// </summary>
    public class RegistersForm : Form
    {
        /// <summary>
        /// Source of the register table and of every device read, write and capture start or stop
        /// made by this form.
        /// </summary>
        private _4LSOpalKellyAPI.Camera.Driver4LS driver;
        /// <summary>
        /// Carries a percentage and a status message; batch operations subscribe
        /// Statusbar_ProgressChanged while they run and unsubscribe in their continuation.
        /// </summary>
        public event Action<float, string> ProgressChanged;

        /// <summary>
        /// Set when a batch starts and cleared in that batch's continuation; Read All and Write All
        /// return early while it is set.
        /// </summary>
        private bool busyOperation;
        /// <summary>
        /// Static slot for the one open window; GetInstance fills it and the FormClosed handler
        /// empties it.
        /// </summary>
        private static RegistersForm openForm;
        /// <summary>
        /// A new source is created at the start of each batch, and the cancel button cancels
        /// whichever source is current.
        /// </summary>
        private CancellationTokenSource cancelToken;

        private RegistersForm(Driver4LS driver)
        {
            this.driver = driver;
            InitializeComponent();
        }

        /// <summary>
        /// With advanced functionality on, every register is marked visible before binding, so the
        /// IsVisible clause added to every filter keeps them all in view.
        /// </summary>
        private void RegistersForm_Load(object sender, EventArgs e)
        {
            dgRegisters.SetDoubleBuffered();
            if (Settings.Default.IsActiveAdvancedFunctionality)
            {
                foreach (var reg in driver.Registers)
                {
                    reg.IsVisible = true;
                }
            }
            // The button columns are added before binding, so the first binding-complete pass
            // finds them and can enable each row's buttons.
            InitializeDataGridView();
            BindDataGridView(driver.Registers.Table);
        }

        /// <summary>
        /// Appends the Get and Send button columns and removes the grid's header filter and sort
        /// from both of them.
        /// </summary>
        private void InitializeDataGridView()
        {
            #region Read Button

            DataGridViewDisableButtonColumn btnRead = new DataGridViewDisableButtonColumn();
            btnRead.HeaderText = @"Read";
            btnRead.Text = @"Get";
            btnRead.Name = "btnRead";
            btnRead.UseColumnTextForButtonValue = true;
            // Inserting at Count appends the column after the ones generated from the table.
            dgRegisters.Columns.Insert(dgRegisters.Columns.Count, btnRead);
            dgRegisters.DisableFilterAndSort(btnRead);

            #endregion

            #region Write Button

            DataGridViewDisableButtonColumn btnWrite = new DataGridViewDisableButtonColumn();
            btnWrite.HeaderText = @"Write";
            btnWrite.Text = @"Send";
            btnWrite.Name = "btnWrite";
            btnWrite.UseColumnTextForButtonValue = true;
            dgRegisters.Columns.Insert(dgRegisters.Columns.Count, btnWrite);
            dgRegisters.DisableFilterAndSort(btnWrite);

            // The chained assignment sets Read to the last index first and then Write to the same
            // index, which moves Read one place left, so Read and Write end up as the last two
            // columns in that order.
            btnWrite.DisplayIndex = btnRead.DisplayIndex = dgRegisters.Columns.Count - 1;

            #endregion
        }

        /// <summary>
        /// Binds the driver's register table to the grid through the binding source, shapes the
        /// columns, runs one binding pass and applies the initial hex format and filter.
        /// </summary>
        private void BindDataGridView(object source)
        {
            // The handler is removed while the source is replaced so it does not run for every
            // intermediate bind, then attached once and run once explicitly with Reset.
            dgRegisters.DataBindingComplete -= dgRegisters_DataBindingComplete;
            try
            {
                bindingSource.DataSource = source;
                dgRegisters.DataSource = bindingSource;

                // Turned off after DataSource is set, so the columns already generated from the
                // table stay in place and are found by name in the step that follows.
                dgRegisters.AutoGenerateColumns = false;

                dgRegisters.DataBindingComplete += dgRegisters_DataBindingComplete;
                DatagridColumnsVisibilityAndSort();
                dgRegisters_DataBindingComplete(dgRegisters, new DataGridViewBindingCompleteEventArgs(ListChangedType.Reset));

                // The grid starts in hex format, matching btnHexDec, which begins checked in the
                // designer.
                dgRegisters.Columns["Value"].DefaultCellStyle.Format = "X2";
                dgRegisters.Columns["Address"].DefaultCellStyle.Format = "X2";
                // Raises the filter event once so dgRegisters_FilterStringChanged adds the
                // IsVisible clause even before the user filters anything.
                dgRegisters.TriggerFilterStringChanged();
                // Reporting 100 shows the count briefly; Statusbar_ProgressChanged clears it two
                // seconds later.
                Statusbar_ProgressChanged(100, $"Added {driver.Registers.Count} registers.");
            }
            catch (Exception ex)
            {
                // If binding or column setup throws, the error is shown and the form stays open
                // with whatever part of the grid was already set up.
                MessageBox.Show(this, ex.Message, "Error Loading Registers", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Uses the public properties of Register to set each grid column's position, header,
        /// visibility and read-only state.
        /// </summary>
        private void DatagridColumnsVisibilityAndSort()
        {
            PropertyInfo[] properties = typeof(Register).GetProperties();
            // Names of properties that carry Browsable(false); the loop below hides their columns.
            IEnumerable<string> propertyNames = properties.Where(x => x.GetCustomAttributes().Contains(BrowsableAttribute.No)).Select(x => x.Name);
            // Each Register property becomes a column whose display order and header come from its
            // Display attribute; properties marked Browsable(false) are hidden, and only Value
            // stays editable.
            var columnsToReorder = properties.Select(p => new Tuple<string, string, int>(p.Name, p.GetCustomAttributes<System.ComponentModel.DataAnnotations.DisplayAttribute>().First()?.Name, p.GetCustomAttributes<System.ComponentModel.DataAnnotations.DisplayAttribute>().First()?.Order ?? 99));

            // Each Register property needs a Display attribute and a grid column with the same
            // name, because First() throws on a property without the attribute and the column
            // indexer is used unchecked.
            foreach (var tuple in columnsToReorder)
            {
                // Order values are used directly as display indices, and the grid shifts the other
                // columns each time one index is set.
                dgRegisters.Columns[tuple.Item1].DisplayIndex = tuple.Item3;
                if (!string.IsNullOrEmpty(tuple.Item2))
                {
                    dgRegisters.Columns[tuple.Item1].HeaderCell.Value = tuple.Item2;
                }
                if (propertyNames.Contains(tuple.Item1))
                {
                    dgRegisters.Columns[tuple.Item1].Visible = false;
                }
                // Every column except Value is locked, so CellParsing and CellValidating in
                // practice only run for Value edits.
                dgRegisters.Columns[tuple.Item1].ReadOnly = tuple.Item1 != "Value";
            }
        }

        /// <summary>
        /// Only one register window exists at a time; the same instance is returned until it
        /// closes, and later calls reuse the driver it was created with.
        /// </summary>
        public static RegistersForm GetInstance(Driver4LS driver)
        {
            if (openForm == null)
            {
                openForm = new RegistersForm(driver);
                openForm.FormClosed += (a, b) => { openForm = null; };
            }
            return openForm;
        }

        /// <summary>
        /// Builds a Register from the row and writes it to the device. A sensor row must hold Tap
        /// and Segment values, because (int) unboxing throws on DBNull. Non-sensor rows pass null
        /// for both.
        /// </summary>
        private void WriteRegister(DataRowView reg)
        {
            // Capture is stopped around the register access and restarted only if it was running
            // before, so a stopped camera stays stopped.
            bool wasCapturing = driver.IsCapturing;
            if (wasCapturing)
            {
                driver.StopCapture();
            }
            try
            {
                // Each unboxing cast needs the column's stored type to match exactly (int, uint,
                // bool), or an InvalidCastException is raised before the device is touched.
                driver.WriteRegister(new Register(
                     (int)reg["Id"],
                     (string)reg["Name"],
                     (uint)reg["Address"],
                     (bool)reg["IsSensorRegister"],
                     (!(bool)reg["IsSensorRegister"]) ? (Tap?)null : (Tap?)(int)reg["Tap"],
                     (!(bool)reg["IsSensorRegister"]) ? (Segment?)null : (Segment?)(int)reg["Segment"],
                     (uint)reg["Value"],
                     (uint)reg["Length"],
                     (Access)((int)reg["Accessibility"])));
            }
            finally
            {
                // Also after a failed write.
                if (wasCapturing)
                {
                    driver.StartCapture();
                }
            }
        }

        /// <summary>
        /// Reads the register described by the row and returns the device's value without storing
        /// it. Callers store the value themselves. Unlike WriteRegister, a DBNull Tap or Segment
        /// becomes null through "as int?".
        /// </summary>
        private uint ReadRegister(DataRowView reg)
        {
            bool wasCapturing = driver.IsCapturing;
            if (wasCapturing)
            {
                driver.StopCapture();
            }

            // Assigned only in the try block; if the read throws, the exception leaves the method
            // after capture is restarted.
            uint res;
            try
            {
                res = driver.ReadRegister(new Register(
                     (int)reg["Id"],
                     (string)reg["Name"],
                     (uint)reg["Address"],
                     (bool)reg["IsSensorRegister"],
                     (!(bool)reg["IsSensorRegister"]) ? (Tap?)null : (Tap?)(reg["Tap"] as int?),
                     (!(bool)reg["IsSensorRegister"]) ? (Segment?)null : (Segment?)(reg["Segment"] as int?),
                     (uint)reg["Value"],
                     (uint)reg["Length"],
                     (Access)((int)reg["Accessibility"])));
            }
            finally
            {
                // Also after a failed read.
                if (wasCapturing)
                {
                    driver.StartCapture();
                }
            }

            return res;
        }

        /// <summary>
        /// Starts a batch read from the UI thread and returns at once. The loop runs on a worker
        /// task, and the continuation is scheduled on the form's context captured here. Every
        /// register in the batch stops and restarts capture separately through ReadRegister.
        /// </summary>
        private void ReadSelection(IEnumerable<DataGridViewRow> readableRows)
        {
            busyOperation = true;
            cancelToken = new CancellationTokenSource();
            dgRegisters.ClearSelection();
            // With an empty selection this divides by zero and gives Infinity, so the first
            // progress report would be Infinity.
            float progressIncrement = 100f / readableRows.Count();
            float progress = 0;
            // Binding-complete handling is detached for the whole batch so that updating each
            // value does not rerun the per-row button setup; the continuation reattaches it.
            dgRegisters.DataBindingComplete -= dgRegisters_DataBindingComplete;
            // Layout stays suspended while values are written back row by row.
            dgRegisters.SuspendLayout();
            try
            {
                // Subscribed before the task starts, so the first progress report reaches the
                // status strip.
                ProgressChanged += Statusbar_ProgressChanged;
                // Started from the UI thread, where the current scheduler is the default one, so
                // the loop runs on a thread-pool thread.
                Task.Factory.StartNew(() =>
                {
                    // A plain context is set on the worker thread before the loop, so anything
                    // inside that captures the current context does not capture the form's.
                    SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
                    foreach (DataGridViewRow row in readableRows)
                    {
                        DataRowView reg = (DataRowView)row.DataBoundItem;
                        // Progress is reported before each read, so with 4 rows the reports are
                        // 25, 50, 75 and 100. The last one appears while the final register is
                        // still being read, and it starts the two-second clear.
                        ProgressChanged?.Invoke(progress += progressIncrement, $"Reading: {reg["Name"]}{((bool)reg["IsSensorRegister"] ? ", Seg: " + (Segment)reg["Segment"] : "")}...");
                        uint value = ReadRegister(reg);
                        // DataRowView changes fire list notifications that the bound grid handles,
                        // so each value is stored through Invoke on the UI thread.
                        Invoke((MethodInvoker)delegate { reg["Value"] = value; });

                        // Cancellation is checked only after a register finishes, so the register
                        // in progress always completes and its value is stored before the loop
                        // stops.
                        if (cancelToken.IsCancellationRequested)
                        {
                            // Reporting 100 hides the cancel button and triggers the delayed
                            // status clear.
                            ProgressChanged?.Invoke(100, $"Canceled!");
                            break;
                        }
                    }
                }).ContinueWith(task =>
                {
                    // This runs on the form's thread, which owns the grid.
                    dgRegisters.ResumeLayout();
                    dgRegisters.Invalidate();
                    // Reattached only here, once every value has been stored, so later rebinds
                    // again set each row's buttons.
                    dgRegisters.DataBindingComplete += dgRegisters_DataBindingComplete;
                    ProgressChanged -= Statusbar_ProgressChanged;
                    busyOperation = false;
                    // A read that failed inside the task is reported as the catch below reports it.
                    if (task.IsFaulted)
                    {
                        Statusbar_ProgressChanged(0, "");

                        // The task's AggregateException wraps what the loop threw; its inner
                        // exception is the one the read raised.
                        MessageBox.Show(task.Exception.InnerException.Message + Environment.NewLine + "Read operation will stop.", task.Exception.InnerException.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception ex)
            {
                Statusbar_ProgressChanged(0, "");

                MessageBox.Show(ex.Message + Environment.NewLine + "Read operation will stop.", ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // This runs as soon as the task has been started, not when the loop ends.
                dgRegisters.ResumeLayout();
            }
        }

        /// <summary>
        /// Starts a batch write and returns at once. Setup, the loop and the continuation all run
        /// off the UI thread, so the continuation marshals its error dialog through Invoke.
        /// </summary>
        private void WriteSelection(IEnumerable<DataGridViewRow> writableRows)
        {
            busyOperation = true;
            cancelToken = new CancellationTokenSource();
            dgRegisters.ClearSelection();
            // The count is taken on the calling thread before the worker starts; for N rows each
            // step adds 100/N percent.
            float totalWritableRows = writableRows.Count();
            float progressIncrement = 100f / totalWritableRows;
            float progress = 0;
            Task.Run(() =>
            {
                try
                {
                    // Subscribed from the worker, before the first report is raised.
                    ProgressChanged += Statusbar_ProgressChanged;
                    // For batch writes capture is stopped once around the whole loop;
                    // WriteRegister then sees capture already off and does not toggle it per
                    // register.
                    bool wascapturing = driver.IsCapturing;
                    if (wascapturing)
                    {
                        driver.StopCapture();
                    }
                    // Inside Task.Run the current scheduler is the default one, so this inner task
                    // also runs on the thread pool.
                    Task.Factory.StartNew(() =>
                    {
                        SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
                        try
                        {
                            foreach (DataGridViewRow row in writableRows)
                            {
                                DataRowView reg = (DataRowView)row.DataBoundItem;
                                ProgressChanged?.Invoke(progress += progressIncrement, $"Writing: {reg["Name"]}{((bool)reg["IsSensorRegister"] ? ", Seg: " + (Segment)reg["Segment"] : "")}...");
                                // Sends whatever Value the row holds at that moment, including
                                // values changed by earlier reads or edits.
                                WriteRegister(reg);
                                if (cancelToken.IsCancellationRequested)
                                {
                                    ProgressChanged?.Invoke(100, $"Canceled!");
                                    break;
                                }
                            }
                        }
                        finally
                        {
                            // Capture is restarted after a canceled or failed loop too.
                            if (wascapturing)
                            {
                                driver.StartCapture();
                            }
                        }
                    }).ContinueWith(task =>
                    {
                        // A write that failed inside the task is reported on the form's thread as
                        // the catch below reports it, before the window takes a new batch.
                        if (task.IsFaulted)
                        {
                            // Invoke blocks until the message box is closed, so the busy flag is
                            // cleared only afterward.
                            Invoke((MethodInvoker)delegate
                            {
                                Statusbar_ProgressChanged(0, "");

                                MessageBox.Show(task.Exception.InnerException.Message + Environment.NewLine + "Write operation will stop.", task.Exception.InnerException.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            });
                        }
                        ProgressChanged -= Statusbar_ProgressChanged;
                        busyOperation = false;
                    });
                }
                catch (Exception ex)
                {
                    Statusbar_ProgressChanged(0, "");

                    MessageBox.Show(ex.Message + Environment.NewLine + "Write operation will stop.", ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            });
        }

        /// <summary>
        /// Routes clicks on the Get and Send button cells to a single synchronous read or write on
        /// the UI thread.
        /// </summary>
        private void dgRegisters_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks report an index of -1 and are ignored.
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }

            var dg = (DataGridView)sender;
            DataRowView reg = (DataRowView)dg.Rows[e.RowIndex].DataBoundItem;

            if (dg.Columns[e.ColumnIndex] is DataGridViewDisableButtonColumn)
            {
                switch (dg.Columns[e.ColumnIndex].Name)
                {
                    case "btnRead":
                        try
                        {
                            // A disabled cell still raises the click, so its Enabled flag is
                            // checked before anything is sent to the device.
                            if (((DataGridViewDisableButtonCell)dg.Rows[e.RowIndex].Cells[e.ColumnIndex]).Enabled)
                            {
                                // A failed read is shown here with the exception text, and the row
                                // keeps its previous value.
                                btnRead_Click(reg);
                            }
                        }
                        catch (Exception exc)
                        {
                            System.Windows.Forms.MessageBox.Show(exc.Message, exc.Message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        }
                        break;
                    case "btnWrite":
                        try
                        {
                            if (((DataGridViewDisableButtonCell)dg.Rows[e.RowIndex].Cells[e.ColumnIndex]).Enabled)
                            {
                                btnWrite_Click(reg);
                            }
                        }
                        catch (Exception exc)
                        {
                            System.Windows.Forms.MessageBox.Show(exc.Message, exc.Message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Formats hex-mode number cells with a 0x prefix and shows the Tap column as a name.
        /// </summary>
        private void dgRegisters_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            var dg = sender as DataGridView;
            string format = dg.Columns[e.ColumnIndex].DefaultCellStyle.Format;
            uint val;
            // The Value and Address columns carry "X2" while hex view is on; the stored number is
            // reparsed in decimal and printed as "0x" plus at least two uppercase hex digits, so
            // 255 shows as 0xFF and 4096 as 0x1000.
            if (format == "X2" && uint.TryParse(e.Value.ToString().TrimStart("0x"), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out val))
            {
                e.Value = "0x" + uint.Parse(e.Value.ToString()).ToString(format);
                e.FormattingApplied = true;
            }

            if (dgRegisters.Columns[e.ColumnIndex].Name == "Tap")
            {
                var tap = ((DataRowView)dg.Rows[e.RowIndex].DataBoundItem)["Tap"];
                // Rows with no tap, which are the non-sensor rows, show "FPGA". Otherwise the
                // nullable Tap's ToString gives the enum name, or the number if it is undefined.
                e.Value = tap is DBNull ? "FPGA" : ((Tap?)((int)tap)).ToString();
            }
        }

        /// <summary>
        /// Turns edited text back into a uint for the bound column, according to the column's
        /// current format.
        /// </summary>
        private void dgRegisters_CellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {
            if (e.DesiredType == typeof(uint))
            {
                try
                {
                    // Hex input is read in base 16, so "1F" becomes 31, and decimal input as N0
                    // shows it, so "5,000" becomes 5000; rejected text keeps the row's current
                    // Value and sets a row error instead of throwing.
                    e.Value = e.InheritedCellStyle.Format == "X2" ? Convert.ToUInt32(e.Value.ToString(), 16) : uint.Parse(e.Value.ToString(), NumberStyles.Integer | NumberStyles.AllowThousands, CultureInfo.CurrentCulture);
                    e.ParsingApplied = true;
                }
                catch (Exception)
                {
                    // The error is set on the row, which is separate from the cell error text that
                    // CellValidating sets and clears.
                    e.Value = dgRegisters.Rows[e.RowIndex].Cells["Value"].Value;
                    dgRegisters.Rows[e.RowIndex].ErrorText = "Introduce a valid hexadecimal byte.";
                }
            }
        }

        /// <summary>
        /// A right click selects the row under the pointer before the context menu opens.
        /// </summary>
        private void dgRegisters_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                var dg = sender as DataGridView;
                if (e.RowIndex != -1)
                {
                    dg.Rows[e.RowIndex].Selected = dg.Rows[e.RowIndex].Cells[0].Selected = true;
                    dgRegisters_RowEnter(sender, new DataGridViewCellEventArgs(e.ColumnIndex, e.RowIndex));
                }
            }
        }

        /// <summary>
        /// Rejects a Value edit that is not a number in the current format or that needs more bits
        /// than the row's Length.
        /// </summary>
        private void dgRegisters_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (dgRegisters.Columns[e.ColumnIndex].Name == "Value")
            {
                string errorMsg = string.Empty;
                // Length is the register width in bits and bounds the accepted value.
                int maxLen = System.Convert.ToInt32(((DataRowView)((DataGridView)sender).Rows[e.RowIndex].DataBoundItem)["Length"]);
                // An empty cell is checked as zero, so clearing a cell passes validation.
                object val = string.IsNullOrEmpty(e.FormattedValue.ToString()) ? 0 : e.FormattedValue;
                NumberStyles formatStyle = dgRegisters.Columns[e.ColumnIndex].DefaultCellStyle.Format == "X2" ? NumberStyles.HexNumber : NumberStyles.Integer | NumberStyles.AllowThousands;
                // The text is parsed as an int with the current culture, using hex digits in hex
                // mode or digits with thousands separators in decimal mode.
                if (int.TryParse(val.ToString().TrimStart("0x"), formatStyle, CultureInfo.CurrentCulture, out int aux))
                {
                    // The bit count of a positive value is floor(log2(v)) + 1, so 255 needs 8 bits
                    // and 256 needs 9; a value is refused when this exceeds the register's Length.
                    if (((int)Math.Log(aux, 2) + 1) > maxLen)
                    {
                        errorMsg = "Value is not accepted";
                    }
                }
                else
                {
                    errorMsg = "Value is not numeric.";
                }

                if (!string.IsNullOrEmpty(errorMsg))
                {
                    dgRegisters.Rows[e.RowIndex].Cells[e.ColumnIndex].ErrorText = errorMsg;
                    // In decimal mode the message text and the caption are the same.
                    MessageBox.Show(formatStyle == NumberStyles.HexNumber ? "Introduce a valid hexadecimal number." : "Value is not accepted", errorMsg, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Canceling keeps the cell in edit mode, so the bad text never reaches parsing
                    // or the table.
                    e.Cancel = true;
                    return;
                }

                dgRegisters.Rows[e.RowIndex].Cells[e.ColumnIndex].ErrorText = "";
            }
        }

        /// <summary>
        /// Enables or disables each row's Get and Send buttons from its access after a reset or
        /// added rows.
        /// </summary>
        private void dgRegisters_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            // This can be raised from a worker thread, so it reruns itself on the grid's thread
            // before touching cells.
            if (dgRegisters.InvokeRequired)
            {
                dgRegisters.Invoke((Action<object, DataGridViewBindingCompleteEventArgs>)dgRegisters_DataBindingComplete, sender, e);
                return;
            }

            DataGridView dg = sender as DataGridView;
            dg.SuspendLayout();
            foreach (DataGridViewRow row in dg.Rows)
            {
                DataRow reg = ((DataRowView)row.DataBoundItem).Row;
                // Value changes raise other list change types, so they skip this button setup.
                if (e.ListChangedType == ListChangedType.ItemAdded || e.ListChangedType == ListChangedType.Reset)
                {
                    // Set Grid Columns
                    if (dg.Columns.Contains("btnWrite") && dg.Columns.Contains("btnRead"))
                    {
                        var cellWrite = row.Cells["btnWrite"] as DataGridViewDisableButtonCell;
                        var cellRead = row.Cells["btnRead"] as DataGridViewDisableButtonCell;
                        // Pins both button columns to the last display position each time rows are
                        // rebound, since column reordering can move them.
                        dg.Columns["btnWrite"].DisplayIndex = dg.Columns["btnRead"].DisplayIndex = dg.Columns.Count - 1;

                        // With advanced functionality on, every row is treated as read/write
                        // whatever its stored access.
                        switch (Settings.Default.IsActiveAdvancedFunctionality ? Access.ReadWrite : (Access)reg["Accessibility"])
                        {
                            case Access.ReadOnly:
                                cellWrite.Enabled = false;
                                cellRead.Enabled = true;
                                break;
                            case Access.WriteOnly:
                                cellWrite.Enabled = true;
                                cellRead.Enabled = false;
                                break;
                            case Access.ReadWrite:
                                cellWrite.Enabled = true;
                                cellRead.Enabled = true;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }

            dg.ResumeLayout();
        }

        private void dgRegisters_FilterStringChanged(object sender, AdvancedDataGridView.FilterEventArgs e)
        {
            // Every filter the grid produces is extended to also require IsVisible, so hidden
            // registers stay out of view whatever the user filters on.
            const string visibleFilter = "([IsVisible] = True)";
            // A user filter "([Name] LIKE '%x%')" becomes "([Name] LIKE '%x%') AND ([IsVisible] =
            // True)"; an empty one becomes just the visibility clause.
            e.FilterString = $"{e.FilterString}{(string.IsNullOrEmpty(e.FilterString) ? "" : " AND ")}{visibleFilter}";
        }

        private void dgRegisters_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            var dg = (DataGridView)sender;
        }

        /// <summary>
        /// Runs on the UI thread, so Invoke here stores the value at once, before the grid is
        /// repainted.
        /// </summary>
        private void btnRead_Click(DataRowView reg)
        {
            uint value = ReadRegister(reg);
            Invoke((MethodInvoker)delegate { reg["Value"] = value; });
            dgRegisters.Invalidate();
        }

        /// <summary>
        /// Exceptions from the write propagate to the catch in dgRegisters_CellContentClick.
        /// </summary>
        private void btnWrite_Click(DataRowView reg)
        {
            WriteRegister(reg);
        }

        /// <summary>
        /// CheckOnClick has already flipped Checked before Click fires, so the new state decides
        /// the format for both number columns.
        /// </summary>
        private void btnHexDec_Click(object sender, EventArgs e)
        {
            // Decimal view uses "N0", which groups thousands, so 4096 shows as 4,096.
            dgRegisters.Columns["Value"].DefaultCellStyle.Format = (sender as ToolStripButton).Checked ? "X2" : "N0";
            dgRegisters.Columns["Address"].DefaultCellStyle.Format = (sender as ToolStripButton).Checked ? "X2" : "N0";
            // The menu item is labeled with the mode that the next click switches to.
            toggleHexDecValuesToolStripMenuItem.Text = (sender as ToolStripButton).Checked ? "Decimal View" : "Hexadecimal View";
            btnHexDec.Checked = dgRegisters.Columns["Value"].DefaultCellStyle.Format == "X2";
            // Mono does not repaint the grid when a column's format changes.
            dgRegisters.Invalidate();
        }

        /// <summary>
        /// A programmatic call does not get CheckOnClick, so the check state is flipped by hand
        /// before the shared handler is reused.
        /// </summary>
        private void toggleHexDecValuesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            btnHexDec.Checked = !btnHexDec.Checked;
            btnHexDec_Click(btnHexDec, e);
        }

        private void btnWriteAll_Click(object sender, EventArgs e)
        {
            if (busyOperation)
            {
                return;
            }

            // Write-all takes only visible rows that are not read-only; read-all takes visible
            // rows that are not write-only.
            WriteSelection(dgRegisters.Rows.Cast<DataGridViewRow>().Where(x => (Access)((DataRowView)x.DataBoundItem)["Accessibility"] != Access.ReadOnly && (bool)((DataRowView)x.DataBoundItem)["IsVisible"]));
        }

        /// <summary>
        /// Does nothing while another all-registers batch is still running.
        /// </summary>
        private void btnReadAll_Click(object sender, EventArgs e)
        {
            if (busyOperation)
            {
                return;
            }

            ReadSelection(dgRegisters.Rows.Cast<DataGridViewRow>().Where(x => (Access)((DataRowView)x.DataBoundItem)["Accessibility"] != Access.WriteOnly && (bool)((DataRowView)x.DataBoundItem)["IsVisible"]));
        }

        /// <summary>
        /// Applies the same access and visibility filter as Read All, but only to the selected
        /// rows.
        /// </summary>
        private void btnReadSelected_Click(object sender, EventArgs e)
        {
            ReadSelection(dgRegisters.SelectedRows.Cast<DataGridViewRow>().Where(x => (Access)((DataRowView)x.DataBoundItem)["Accessibility"] != Access.WriteOnly && (bool)((DataRowView)x.DataBoundItem)["IsVisible"]));
        }

        private void btnWriteSelected_Click(object sender, EventArgs e)
        {
            WriteSelection(dgRegisters.SelectedRows.Cast<DataGridViewRow>().Where(x => (Access)((DataRowView)x.DataBoundItem)["Accessibility"] != Access.ReadOnly && (bool)((DataRowView)x.DataBoundItem)["IsVisible"]));
        }

        /// <summary>
        /// Updates the status strip from any thread. Off the UI thread it queues itself with
        /// BeginInvoke and returns without waiting.
        /// </summary>
        private void Statusbar_ProgressChanged(float progress, string message)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<float, string>(Statusbar_ProgressChanged), progress, message);
                return;
            }
            // A progress of 0 hides the whole status group; any other value shows it.
            toolStripProgressBar.Visible = lblStatusProgress.Visible = lblStatusMessage.Visible = btnCancel.Visible = !(progress == 0);
            // The progress bar's value must stay within its default 0 to 100 range.
            toolStripProgressBar.Value = System.Convert.ToInt32(progress);
            // Convert.ToInt32 rounds to the nearest value, with ties going to even. With 3 rows,
            // steps of 33.33 show as 33%, 67% and 100%.
            lblStatusProgress.Text = System.Convert.ToInt32(progress).ToString() + "%";
            lblStatusMessage.Text = message;

            // At 100 the cancel button is hidden at once and the status clears two seconds later
            // on the UI thread.
            if (Math.Round(progress) == 100)
            {
                btnCancel.Visible = false;
                // The two-second delay runs on a pool thread, and the clear is sent back to the UI
                // thread through Invoke.
                Task.Factory.StartNew(() =>
                {
                    Thread.Sleep(2000);
                    this.Invoke((Action)(() =>
                    {
                        Statusbar_ProgressChanged(0, "");
                    }));
                });
            }
        }

        /// <summary>
        /// Only marks the token; a running loop notices it after its current register is done.
        /// </summary>
        private void btnCancel_ButtonClick(object sender, EventArgs e)
        {
            cancelToken.Cancel();
        }

        private void btnRemoveFilter_Click(object sender, EventArgs e)
        {
            dgRegisters.CleanFilterAndSort();
        }

        /// <summary>
        /// Opens the register filter dialog modally and disposes it after it closes; the button
        /// starts hidden in the designer.
        /// </summary>
        private void btnFilter_Click(object sender, EventArgs e)
        {
            using (var frm = new FilterRegistersForm(driver.Registers))
            {
                frm.ShowDialog(this);
            }
        }

        /// <summary>
        /// Lets the user pick an XML file and writes the register table to it.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = @"XML files (*.xml)|*.xml";
            saveFileDialog.InitialDirectory = Settings.Default.PreviousRegisterXmlLocation;

            // The default file name carries the current day as day-month-two-digit-year, for
            // example RegistersDB_05-03-24.xml.
            saveFileDialog.FileName = $"RegistersDB_{DateTime.Now:dd-MM-yy}.xml";

            Settings.Default.Save();
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // DataTable.WriteXml with only a file name writes the rows without an inline
                // schema; Load checks the file against the embedded schema instead.
                driver.Registers.Table.WriteXml(saveFileDialog.FileName);
            }
        }

        /// <summary>
        /// Lets the user pick an XML file, validates it against the embedded schema, and replaces
        /// the register table with its contents only if validation passes.
        /// </summary>
        private void btnLoad_Click(object sender, EventArgs e)
        {
            using (var openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = @"XML Files|*.xml";
                openFileDialog.InitialDirectory = Settings.Default.PreviousRegisterXmlLocation;
                DialogResult dialogResult = openFileDialog.ShowDialog();
                Settings.Default.Save();

                if (dialogResult == DialogResult.OK && !string.IsNullOrWhiteSpace(openFileDialog.FileName))
                {
                    // Detached so clearing and reloading the table do not run the button setup for
                    // each intermediate change.
                    dgRegisters.DataBindingComplete -= dgRegisters_DataBindingComplete;

                    try
                    {
                        string schemaname = "_4lsopalkellyviewer.ScriptSchema.RegistersSchema.xsd";

                        // GetManifestResourceStream returns null when no resource has this name;
                        // creating the schema reader from it then throws, and the catch below
                        // reports the error.
                        using (Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(schemaname))
                        {
                            bool errors = false;
                            XmlReaderSettings rs = new XmlReaderSettings();
                            // The schema is an embedded resource; identity constraints are
                            // processed and warnings are reported as well as errors.
                            rs.Schemas.Add(null, System.Xml.XmlReader.Create(stream));
                            rs.CloseInput = true;
                            rs.ValidationType = ValidationType.Schema;
                            rs.ValidationFlags |= XmlSchemaValidationFlags.ProcessIdentityConstraints;
                            rs.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;

                            StringBuilder errorMsg = new StringBuilder();
                            // Validation problems are collected with line and position rather than
                            // stopping at the first one, then raised together as one exception.
                            rs.ValidationEventHandler += (object o, ValidationEventArgs exc) =>
                            {
                                errors = true;
                                errorMsg.Append($"[Line {exc.Exception.LineNumber}, Position {exc.Exception.LinePosition}] - ");
                                errorMsg.AppendLine(exc.Message);
                            };
                            // The validation handler runs while this reader is read, appending to
                            // errorMsg and setting errors.
                            XmlReader xReader = XmlReader.Create(openFileDialog.FileName, rs);
                            // ReadXml reads through the validating reader into a copy of the
                            // table, so the collected errors are complete once it returns and a
                            // refused file leaves the registers as they were.
                            driver.Registers.Table.Clone().ReadXml(xReader);

                            using (xReader)
                            {
                                if (errors)
                                {
                                    throw new InvalidDataException(errorMsg.ToString());
                                }
                            }

                            // empty current information
                            driver.Registers.Table.Clear();
                            driver.Registers.Clear();
                            // Reload the registers table
                            driver.Registers.Table.ReadXml(openFileDialog.FileName);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure, whether a schema problem or a read error, is shown in one
                        // dialog with the collected text.
                        MessageBox.Show(this, ex.Message, "Error Loading Registers", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    finally
                    {
                        dgRegisters.DataBindingComplete += dgRegisters_DataBindingComplete;
                        // The binding pass is rerun after loading, even after a failure, so button
                        // enabling matches the new rows.
                        dgRegisters_DataBindingComplete(dgRegisters, new DataGridViewBindingCompleteEventArgs(ListChangedType.Reset));
                    }
                }
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The form stops viewing the shared register table when it closes.
        /// </summary>
        private void RegistersForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closing detaches the grid from the shared table and clears its row filter, so other
            // users of the driver's table see every row.
            bindingSource.DataSource = null;
            driver.Registers.Table.DefaultView.RowFilter = null;
        }

        /// <summary>
        /// Because a handler is attached, the grid does not show its default error dialog when a
        /// data error occurs.
        /// </summary>
        private void dgRegisters_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {

        }

        /// <summary>
        /// Disposes the designer container, which holds the tooltip, context menu and binding
        /// source, then the form itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: menu, toolbar, the filterable grid in a tool strip container, and the
        /// status strip.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegistersForm));
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.btnCancel = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.lblStatusProgress = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblStatusMessage = new System.Windows.Forms.ToolStripStatusLabel();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.dgRegisters = new Zuby.ADGV.AdvancedDataGridView();
            this.ctxDataGrid = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toggleHexDecValuesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.btnSave = new System.Windows.Forms.ToolStripButton();
            this.btnLoad = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnHexDec = new System.Windows.Forms.ToolStripButton();
            this.btnRemoveFilter = new System.Windows.Forms.ToolStripButton();
            this.btnFilter = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.btnReadSelected = new System.Windows.Forms.ToolStripButton();
            this.btnWriteSelected = new System.Windows.Forms.ToolStripButton();
            this.btnReadAll = new System.Windows.Forms.ToolStripButton();
            this.btnWriteAll = new System.Windows.Forms.ToolStripButton();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.statusStrip.SuspendLayout();
            this.menuStrip.SuspendLayout();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgRegisters)).BeginInit();
            this.ctxDataGrid.SuspendLayout();
            this.toolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnCancel,
            this.toolStripProgressBar,
            this.lblStatusProgress,
            this.lblStatusMessage});
            this.statusStrip.Location = new System.Drawing.Point(0, 539);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(824, 22);
            this.statusStrip.TabIndex = 13;
            this.statusStrip.Text = "statusStrip1";
            // 
            // btnCancel
            // 
            this.btnCancel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnCancel.Image = global::_4lsopalkellyviewer.Properties.Resources.close_button;
            this.btnCancel.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(32, 20);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.ToolTipText = "Cancel action ASAP!";
            this.btnCancel.Visible = false;
            this.btnCancel.ButtonClick += new System.EventHandler(this.btnCancel_ButtonClick);
            // 
            // toolStripProgressBar
            // 
            this.toolStripProgressBar.Name = "toolStripProgressBar";
            this.toolStripProgressBar.Size = new System.Drawing.Size(100, 16);
            this.toolStripProgressBar.Visible = false;
            // 
            // lblStatusProgress
            // 
            this.lblStatusProgress.BackColor = System.Drawing.Color.Transparent;
            this.lblStatusProgress.Name = "lblStatusProgress";
            this.lblStatusProgress.Size = new System.Drawing.Size(87, 17);
            this.lblStatusProgress.Text = "Status progress";
            this.lblStatusProgress.Visible = false;
            // 
            // lblStatusMessage
            // 
            this.lblStatusMessage.BackColor = System.Drawing.Color.Transparent;
            this.lblStatusMessage.Name = "lblStatusMessage";
            this.lblStatusMessage.Size = new System.Drawing.Size(88, 17);
            this.lblStatusMessage.Text = "Status message";
            this.lblStatusMessage.Visible = false;
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(824, 24);
            this.menuStrip.TabIndex = 14;
            this.menuStrip.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.loadToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.toolStripSeparator3,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // loadToolStripMenuItem
            // 
            this.loadToolStripMenuItem.Name = "loadToolStripMenuItem";
            this.loadToolStripMenuItem.Size = new System.Drawing.Size(100, 22);
            this.loadToolStripMenuItem.Text = "Load";
            this.loadToolStripMenuItem.Click += new System.EventHandler(this.btnLoad_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(100, 22);
            this.saveToolStripMenuItem.Text = "Save";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(97, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(100, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // toolStripContainer1
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.dgRegisters);
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(824, 490);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer1.Location = new System.Drawing.Point(0, 24);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.Size = new System.Drawing.Size(824, 515);
            this.toolStripContainer1.TabIndex = 15;
            this.toolStripContainer1.Text = "toolStripContainer1";
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip);
            // 
            // dgRegisters
            // 
            this.dgRegisters.AllowUserToAddRows = false;
            this.dgRegisters.AllowUserToResizeColumns = false;
            this.dgRegisters.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgRegisters.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dgRegisters.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgRegisters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgRegisters.ContextMenuStrip = this.ctxDataGrid;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.NullValue = null;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgRegisters.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgRegisters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgRegisters.FilterAndSortEnabled = true;
            this.dgRegisters.FilterStringChangedInvokeBeforeDatasourceUpdate = true;
            this.dgRegisters.Location = new System.Drawing.Point(0, 0);
            this.dgRegisters.Name = "dgRegisters";
            this.dgRegisters.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.dgRegisters.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dgRegisters.RowHeadersVisible = false;
            this.dgRegisters.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgRegisters.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgRegisters.Size = new System.Drawing.Size(824, 490);
            this.dgRegisters.SortStringChangedInvokeBeforeDatasourceUpdate = true;
            this.dgRegisters.TabIndex = 12;
            this.dgRegisters.VirtualMode = true;
            this.dgRegisters.FilterStringChanged += new System.EventHandler<Zuby.ADGV.AdvancedDataGridView.FilterEventArgs>(this.dgRegisters_FilterStringChanged);
            this.dgRegisters.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgRegisters_CellContentClick);
            this.dgRegisters.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgRegisters_CellFormatting);
            this.dgRegisters.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgRegisters_CellMouseDown);
            this.dgRegisters.CellParsing += new System.Windows.Forms.DataGridViewCellParsingEventHandler(this.dgRegisters_CellParsing);
            this.dgRegisters.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgRegisters_CellValidating);
            this.dgRegisters.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgRegisters_DataError);
            this.dgRegisters.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgRegisters_RowEnter);
            // 
            // ctxDataGrid
            // 
            this.ctxDataGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toggleHexDecValuesToolStripMenuItem});
            this.ctxDataGrid.Name = "ctxDataGrid";
            this.ctxDataGrid.Size = new System.Drawing.Size(145, 26);
            // 
            // toggleHexDecValuesToolStripMenuItem
            // 
            this.toggleHexDecValuesToolStripMenuItem.Name = "toggleHexDecValuesToolStripMenuItem";
            this.toggleHexDecValuesToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.toggleHexDecValuesToolStripMenuItem.Text = "Decimal view";
            this.toggleHexDecValuesToolStripMenuItem.Click += new System.EventHandler(this.toggleHexDecValuesToolStripMenuItem_Click);
            // 
            // toolStrip
            // 
            this.toolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnSave,
            this.btnLoad,
            this.toolStripSeparator1,
            this.btnHexDec,
            this.btnRemoveFilter,
            this.btnFilter,
            this.toolStripSeparator2,
            this.btnReadSelected,
            this.btnWriteSelected,
            this.btnReadAll,
            this.btnWriteAll});
            this.toolStrip.Location = new System.Drawing.Point(3, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(649, 25);
            this.toolStrip.TabIndex = 0;
            // 
            // btnSave
            // 
            this.btnSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnSave.Image = global::_4lsopalkellyviewer.Properties.Resources.save_as;
            this.btnSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(23, 22);
            this.btnSave.Text = "Save";
            this.btnSave.ToolTipText = "Save current register settings.";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnLoad
            // 
            this.btnLoad.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnLoad.Image = global::_4lsopalkellyviewer.Properties.Resources.file;
            this.btnLoad.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.Size = new System.Drawing.Size(23, 22);
            this.btnLoad.Text = "Load";
            this.btnLoad.ToolTipText = "Load previous register settings.";
            this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // btnHexDec
            // 
            this.btnHexDec.Checked = true;
            this.btnHexDec.CheckOnClick = true;
            this.btnHexDec.CheckState = System.Windows.Forms.CheckState.Checked;
            this.btnHexDec.Image = global::_4lsopalkellyviewer.Properties.Resources.variable;
            this.btnHexDec.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnHexDec.Name = "btnHexDec";
            this.btnHexDec.Size = new System.Drawing.Size(100, 22);
            this.btnHexDec.Text = "Hex Numbers";
            this.btnHexDec.ToolTipText = "Change number formatting.";
            this.btnHexDec.Click += new System.EventHandler(this.btnHexDec_Click);
            // 
            // btnRemoveFilter
            // 
            this.btnRemoveFilter.Image = global::_4lsopalkellyviewer.Properties.Resources.empty_filter;
            this.btnRemoveFilter.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnRemoveFilter.Name = "btnRemoveFilter";
            this.btnRemoveFilter.Size = new System.Drawing.Size(135, 22);
            this.btnRemoveFilter.Text = "Clean sort and filters";
            this.btnRemoveFilter.ToolTipText = "Remove filters and show all available registers.";
            this.btnRemoveFilter.Click += new System.EventHandler(this.btnRemoveFilter_Click);
            // 
            // btnFilter
            // 
            this.btnFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnFilter.Image = global::_4lsopalkellyviewer.Properties.Resources.filled_filter;
            this.btnFilter.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.Size = new System.Drawing.Size(23, 22);
            this.btnFilter.Text = "Filter";
            this.btnFilter.ToolTipText = "Filter the list of registers.";
            this.btnFilter.Visible = false;
            this.btnFilter.Click += new System.EventHandler(this.btnFilter_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // btnReadSelected
            // 
            this.btnReadSelected.Image = global::_4lsopalkellyviewer.Properties.Resources.up;
            this.btnReadSelected.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnReadSelected.Name = "btnReadSelected";
            this.btnReadSelected.Size = new System.Drawing.Size(100, 22);
            this.btnReadSelected.Text = "Read Selected";
            this.btnReadSelected.ToolTipText = "Read selected registers.";
            this.btnReadSelected.Click += new System.EventHandler(this.btnReadSelected_Click);
            // 
            // btnWriteSelected
            // 
            this.btnWriteSelected.Image = global::_4lsopalkellyviewer.Properties.Resources.down;
            this.btnWriteSelected.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnWriteSelected.Name = "btnWriteSelected";
            this.btnWriteSelected.Size = new System.Drawing.Size(102, 22);
            this.btnWriteSelected.Text = "Write Selected";
            this.btnWriteSelected.ToolTipText = "Write selected registers.";
            this.btnWriteSelected.Click += new System.EventHandler(this.btnWriteSelected_Click);
            // 
            // btnReadAll
            // 
            this.btnReadAll.Image = global::_4lsopalkellyviewer.Properties.Resources.up;
            this.btnReadAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnReadAll.Name = "btnReadAll";
            this.btnReadAll.Size = new System.Drawing.Size(70, 22);
            this.btnReadAll.Text = "Read All";
            this.btnReadAll.ToolTipText = "Read All registers.";
            this.btnReadAll.Click += new System.EventHandler(this.btnReadAll_Click);
            // 
            // btnWriteAll
            // 
            this.btnWriteAll.Image = global::_4lsopalkellyviewer.Properties.Resources.down;
            this.btnWriteAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnWriteAll.Name = "btnWriteAll";
            this.btnWriteAll.Size = new System.Drawing.Size(72, 22);
            this.btnWriteAll.Text = "Write All";
            this.btnWriteAll.ToolTipText = "Write All registers.";
            this.btnWriteAll.Click += new System.EventHandler(this.btnWriteAll_Click);
            // 
            // RegistersForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.ClientSize = new System.Drawing.Size(824, 561);
            this.Controls.Add(this.toolStripContainer1);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.menuStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip;
            this.Name = "RegistersForm";
            this.Text = "RegistersForm";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.RegistersForm_FormClosed);
            this.Load += new System.EventHandler(this.RegistersForm_Load);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgRegisters)).EndInit();
            this.ctxDataGrid.ResumeLayout(false);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Owns the designer components created with it and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Connects the grid to the driver's register table; it is reset to null when the form
        /// closes.
        /// </summary>
        private System.Windows.Forms.BindingSource bindingSource;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton btnHexDec;
        private System.Windows.Forms.ToolStripButton btnSave;
        private System.Windows.Forms.ToolStripButton btnLoad;
        private System.Windows.Forms.ToolStripButton btnFilter;
        private System.Windows.Forms.ToolStripButton btnRemoveFilter;
        private System.Windows.Forms.ToolStripButton btnReadAll;
        private System.Windows.Forms.ToolStripButton btnWriteAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar;
        private System.Windows.Forms.ToolStripStatusLabel lblStatusMessage;
        private System.Windows.Forms.ToolStripStatusLabel lblStatusProgress;
        /// <summary>
        /// Visible only while a progress report below 100 is shown; its click cancels the current
        /// batch.
        /// </summary>
        private System.Windows.Forms.ToolStripSplitButton btnCancel;
        /// <summary>
        /// Filterable grid whose filter text is extended by dgRegisters_FilterStringChanged before
        /// it is applied.
        /// </summary>
        private Zuby.ADGV.AdvancedDataGridView dgRegisters;
        private System.Windows.Forms.ToolStripMenuItem loadToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton btnReadSelected;
        private System.Windows.Forms.ToolStripButton btnWriteSelected;
        private System.Windows.Forms.ContextMenuStrip ctxDataGrid;
        private System.Windows.Forms.ToolStripMenuItem toggleHexDecValuesToolStripMenuItem;
    }
}
