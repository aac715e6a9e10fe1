using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using _4LSOpalKellyAPI.Camera;
using _4LSOpalKellyAPI.Model;
using _4lsopalkellyviewer.GUI;
using _4lsopalkellyviewer.GUI.Controls;
using Xunit;
using static Program.Tests.FormsDialogs;

namespace Program.Tests
{
    /// <summary>
    /// The Registers window, opened from the main window's Registers button on a 5K RGB sensor of the
    /// simulated board, driven through its own handlers.
    /// </summary>
    [Collection("DriverStack")]
    public class FormsRegistersTests
    {
        private RegistersForm form;
        private DataGridView grid;
        private Driver4LS driver;

        private void WithRegisters(Action test) => WithWindow(() => MainWindowWithBoard(SensorFamily._4LS_5K_RGB), "btnRegisters_Click", () => RegistersForm.GetInstance(null), opened =>
        {
            form = opened;
            grid = Field<DataGridView>(form, "dgRegisters");
            driver = Field<Driver4LS>(form, "driver");
            Application.DoEvents();
            test();
        }, opened => opened.Close());

        private DataGridViewRow Row(string name, Tap tap = Tap.Top) => grid.Rows.Cast<DataGridViewRow>().First(r =>
            (string)Item(r)["Name"] == name && (int)Item(r)["Tap"] == (int)tap && (int)Item(r)["Segment"] == (int)Segment.ALL);

        private static DataRowView Item(DataGridViewRow row) => (DataRowView)row.DataBoundItem;

        private Register Board(string name) => driver.Registers.Single(r => r.Name == name && r.Tap == Tap.Top && r.Segment == Segment.ALL);

        private void Click(DataGridViewRow row, string column) =>
            Call(form, "dgRegisters_CellContentClick", grid, new DataGridViewCellEventArgs(grid.Columns[column].Index, row.Index));

        [Fact]
        public void RegistersShowTheVisibleRowsWithReadOnlyRowsNotSendableAfterCleaningFilters() => WithRegisters(() =>
        {
            Call(form, "btnRemoveFilter_Click", null, EventArgs.Empty);

            var readOnly = Row("CRReg");
            var readWrite = Row("BLOReg");
            Assert.Equal(driver.Registers.Count(r => r.IsVisible), grid.Rows.Count);
            Assert.Equal(2, grid.Rows.Cast<DataGridViewRow>().Count(r => (string)Item(r)["Name"] == "CRReg"));
            Assert.False(((DataGridViewDisableButtonCell)readOnly.Cells["btnWrite"]).Enabled);
            Assert.True(((DataGridViewDisableButtonCell)readOnly.Cells["btnRead"]).Enabled);
            Assert.True(((DataGridViewDisableButtonCell)readWrite.Cells["btnWrite"]).Enabled);
        });

        [Fact]
        public void AdvancedFunctionalityShowsEveryRegisterAndLetsReadOnlyOnesBeSent()
        {
            ViewerSettings["IsActiveAdvancedFunctionality"] = true;
            try
            {
                WithRegisters(() =>
                {
                    Assert.Equal(driver.Registers.Count, grid.Rows.Count);
                    Assert.True(((DataGridViewDisableButtonCell)Row("CRReg").Cells["btnWrite"]).Enabled);
                });
            }
            finally
            {
                ViewerSettings["IsActiveAdvancedFunctionality"] = false;
            }
        }

        [Fact]
        public void SendWritesTheRowToTheBoardAndGetReadsItBack() => WithRegisters(() =>
        {
            var row = Row("BLOReg");

            Item(row)["Value"] = 0x17u;
            Click(row, "btnWrite");
            Item(row)["Value"] = 0u;
            Click(row, "btnRead");

            Assert.Equal(0x17u, driver.ReadRegister(Board("BLOReg")));
            Assert.Equal(0x17u, Item(row)["Value"]);
        });

        [Fact]
        public void WriteAllSendsTheGridAndReadAllFillsItFromTheBoardAndARegisterTheBoardLacksEndsEachWithAMessage() => WithRegisters(() =>
        {
            string file = Path.Combine(Path.GetTempPath(), $"FormsRegisters_{Guid.NewGuid():N}.xml");
            File.WriteAllText(file, "<DocumentElement><Registers><Accessibility>2</Accessibility><Address>0</Address><Id>0</Id>" +
                "<IsSensorRegister>false</IsSensorRegister><IsVisible>true</IsVisible><Length>16</Length><Name>v2_spare_reg</Name>" +
                "<Position>0</Position><Value>7</Value></Registers></DocumentElement>");

            Item(Row("BLOReg"))["Value"] = 0x33u;
            Call(form, "btnWriteAll_Click", null, EventArgs.Empty);
            WaitFor(() => !Field<bool>(form, "busyOperation"));
            Item(Row("BLOReg"))["Value"] = 0u;
            Call(form, "btnReadAll_Click", null, EventArgs.Empty);
            WaitFor(() => !Field<bool>(form, "busyOperation"));
            object read = Item(Row("BLOReg"))["Value"];
            uint board = driver.ReadRegister(Board("BLOReg"));
            // A set saved from a board with a register this one lacks, written and read while the camera plays.
            Answer(() => Call(form, "btnLoad_Click", null, EventArgs.Empty), file);
            driver.StartCapture();
            var captions = Answer(() =>
            {
                Call(form, "btnWriteAll_Click", null, EventArgs.Empty);
                WaitFor(() => !Field<bool>(form, "busyOperation"));
                Call(form, "btnReadAll_Click", null, EventArgs.Empty);
                WaitFor(() => !Field<bool>(form, "busyOperation"));
            }, "OK", "OK");
            bool capturing = driver.IsCapturing;
            driver.StopCapture();
            File.Delete(file);

            Assert.Equal(0x33u, board);
            Assert.Equal(0x33u, read);
            Assert.Equal(2, captions.Count);
            Assert.True(capturing);
        });

        [Fact]
        public void HexViewShowsHexValuesAndItsButtonSwitchesToDecimalWhereShownThousandsAreAccepted() => WithRegisters(() =>
        {
            var row = Row("BLOReg");
            var cell = row.Cells["Value"];
            uint value = (uint)cell.Value;

            string hex = (string)cell.FormattedValue;
            Field<ToolStripButton>(form, "btnHexDec").PerformClick();
            string dec = (string)cell.FormattedValue;
            Item(row)["Value"] = 5000u;
            grid.CurrentCell = cell;
            grid.BeginEdit(true);
            string shown = grid.EditingControl.Text;
            grid.EditingControl.Text = "6,000";
            var captions = Answer(() => grid.EndEdit());

            Assert.Equal($"0x{value:X2}", hex);
            Assert.Equal(value.ToString("N0"), dec);
            Assert.Equal("5,000", shown);
            Assert.Empty(captions);
            Assert.False(grid.IsCurrentCellInEditMode);
            Assert.Equal(6000u, Item(row)["Value"]);
        });

        [Fact]
        public void ValueTypedInHexIsStoredAsThatNumber() => WithRegisters(() =>
        {
            var row = Row("BLOReg");

            grid.CurrentCell = row.Cells["Value"];
            grid.BeginEdit(true);
            grid.EditingControl.Text = "1F";
            grid.EndEdit();

            Assert.Equal(0x1Fu, Item(row)["Value"]);
        });

        [Fact]
        public void ValueThatIsNotANumberIsRefusedWithAMessage() => WithRegisters(() =>
        {
            var row = Row("BLOReg");
            object before = Item(row)["Value"];

            grid.CurrentCell = row.Cells["Value"];
            grid.BeginEdit(true);
            grid.EditingControl.Text = "zz";
            var captions = Answer(() => grid.EndEdit(), "OK");

            Assert.Equal(new[] { "Value is not numeric." }, captions);
            Assert.True(grid.IsCurrentCellInEditMode);
            Assert.Equal(before, Item(row)["Value"]);
            grid.CancelEdit();
        });

        [Fact]
        public void SavedRegisterSetLoadsBackThroughTheSchema() => WithRegisters(() =>
        {
            string file = Path.Combine(Path.GetTempPath(), $"FormsRegisters_{Guid.NewGuid():N}.xml");
            try
            {
                Item(Row("BLOReg"))["Value"] = 0x2Au;
                Answer(() => Call(form, "btnSave_Click", null, EventArgs.Empty), file);
                Item(Row("BLOReg"))["Value"] = 0u;
                var captions = Answer(() => Call(form, "btnLoad_Click", null, EventArgs.Empty), file);

                Assert.Single(captions);
                Assert.Equal(0x2Au, Item(Row("BLOReg"))["Value"]);
                Assert.False(((DataGridViewDisableButtonCell)Row("CRReg").Cells["btnWrite"]).Enabled);
            }
            finally
            {
                File.Delete(file);
            }
        });

        [Fact]
        public void RegisterFileThatFailsTheSchemaIsRefusedWithAMessageAndLeavesTheSet() => WithRegisters(() =>
        {
            int count = driver.Registers.Count;
            object value = Item(Row("BLOReg"))["Value"];
            string file = Path.Combine(Path.GetTempPath(), $"FormsRegisters_{Guid.NewGuid():N}.xml");
            File.WriteAllText(file, "<DocumentElement><Registers><Accessibility>2</Accessibility><Address>4</Address><Id>0</Id>" +
                "<IsSensorRegister>true</IsSensorRegister><IsVisible>true</IsVisible><Length>8</Length><Name>BLOReg</Name>" +
                "<Value>5</Value><Colour>red</Colour></Registers></DocumentElement>");
            try
            {
                var captions = Answer(() => Call(form, "btnLoad_Click", null, EventArgs.Empty), file, "OK");

                Assert.Equal("Error Loading Registers", captions.Last());
                Assert.Equal(count, driver.Registers.Count);
                Assert.Equal(value, Item(Row("BLOReg"))["Value"]);
            }
            finally
            {
                File.Delete(file);
            }
        });

        [Fact]
        public void RegisterUncheckedInTheFilterFormLeavesTheGrid() => WithRegisters(() =>
        {
            var filter = new FilterRegistersForm(driver.Registers);
            var list = Field<CheckedListBox>(filter, "clbRegisters");

            list.SetItemChecked(list.Items.IndexOf(Board("BLOReg")), false);
            Call(filter, "btnOK_Click", null, EventArgs.Empty);
            Application.DoEvents();

            Assert.False(Board("BLOReg").IsVisible);
            Assert.DoesNotContain(grid.Rows.Cast<DataGridViewRow>(), r => (string)Item(r)["Name"] == "BLOReg" && (int)Item(r)["Tap"] == (int)Tap.Top && (int)Item(r)["Segment"] == (int)Segment.ALL);
        });
    }
}
