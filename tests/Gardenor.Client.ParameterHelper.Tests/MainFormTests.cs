/*
 * Drives MainForm against simulated devices: each test writes device XML files into its own
 * temporary folder, points OTD_DEVICE_FOLDER at it and opens a shown form. Buttons are pressed
 * through Click, which pumps UI messages until GetIDButton is enabled again, the sign that the
 * background job has ended. Private fields are reached by reflection and child controls by name.
 * Assertions check the device list, board rows, progress bar, message line and the device files
 * written back.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Gardenor.Otd.Client.SerializableData;
using Xunit;

// The forms read one environment variable and pump their own messages, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Gardenor.Client.ParameterHelper.Tests
{
    /// <summary>
    /// Drives MainForm as Program.Main creates it, on simulated device files in a temporary folder.
    /// </summary>
    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// A new Guid per instance gives every test its own folder, since xUnit builds a new class
        /// instance for each test.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "ParameterHelper.Client.Tests." + Guid.NewGuid().ToString("N"));
        readonly MainForm form;
        readonly StringProvider strings;

        public MainFormTests()
        {
            Directory.CreateDirectory(folder);
            // EnumDevices reads this variable each time it lists devices, so Refresh sees only
            // this test's files.
            Environment.SetEnvironmentVariable("OTD_DEVICE_FOLDER", folder);
            form = new MainForm();
            // Showing the form creates the window handles that the form's Invoke and BeginInvoke
            // calls need.
            form.Show();
            // Messages are compared with the form's own strings, so the tests do not depend on
            // their wording.
            strings = Field<StringProvider>("MainStringProvider");
        }

        public void Dispose()
        {
            form.Dispose();
            Directory.Delete(folder, true);
        }

        static string Board(string kind, string uid, string dataType, string sn)
        {
            // xsi:type names the BoardData subclass to create; it resolves because the Device root
            // declares the xsi prefix and BoardData lists CcbData and FcbData with XmlInclude.
            // Number is always 1, so a Ccb board's ID prints as "Ccb1".
            return "<Board><DeviceID Board=\"" + kind + "\" Number=\"1\" /><ChipUID>" + uid + "</ChipUID><BoardData xsi:type=\"" + dataType + "\"><BoardSN>" + sn + "</BoardSN></BoardData></Board>";
        }

        string WriteDevice(string sn, string productSn, params string[] boards)
        {
            // The file is named after the device's SN; EnumDevices sorts file names ordinally, so
            // DEV-1 is listed before DEV-2.
            string file = Path.Combine(folder, sn + ".xml");
            File.WriteAllText(file, "<Device xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" SN=\"" + sn + "\"><ProductSN>" + productSn + "</ProductSN><Boards>" + string.Concat(boards) + "</Boards></Device>");
            return file;
        }

        string WriteSampleDevice()
        {
            // One board of each kind, each with its own chip UID and board SN, in the order the
            // rows are expected.
            return WriteDevice("DEV-1", "PRD-1", Board("Ccb", "U-C", "CcbData", "CCB-1"), Board("Fcb", "U-F", "FcbData", "FCB-1"), Board("Command", "U-D", "BoardData", "CMD-1"));
        }

        T Field<T>(string name)
        {
            // GetField returns null for an unknown name, so a renamed field makes this throw
            // NullReferenceException.
            return (T)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all descendants; Single fails when the name matches no control or more than
            // one.
            return (T)parent.Controls.Find(name, true).Single();
        }

        string Message
        {
            get { return Find<Label>(form, "MessageLabel").Text; }
        }

        BoardInformationControl[] Rows
        {
            get { return form.Controls.Find("BoardInformationControl", true).Cast<BoardInformationControl>().ToArray(); }
        }

        /// <summary>
        /// Clicks the button and pumps messages until the form's background job has ended.
        /// </summary>
        void Click(Button button)
        {
            // ProcessBackground disables nothing itself, but the form's Busy status is expected to
            // disable GetIDButton before the click returns. Idle is only posted back from the
            // worker, so the loop must pump messages for it to arrive. The do-while pumps at least
            // once, so a click that starts no job ends at once.
            button.PerformClick();
            Stopwatch watch = Stopwatch.StartNew();
            do
                Application.DoEvents();
            while (!Field<Button>("GetIDButton").Enabled && watch.ElapsedMilliseconds < 10000);
            // One more pump handles anything queued behind the Idle notice before the assertions
            // read the form.
            Application.DoEvents();
            Assert.True(Field<Button>("GetIDButton").Enabled, "the job did not end");
        }

        void Refresh()
        {
            Click(Find<Button>(form, "RequestButton"));
        }

        [Fact]
        public void RefreshListsTheDevices()
        {
            WriteSampleDevice();
            WriteDevice("DEV-2", "PRD-2", Board("Ccb", "U", "CcbData", "CCB-2"));
            Refresh();
            ComboBox list = Find<ComboBox>(form, "ComboBox");
            // GetItemText shows each item's Key, the device SN, since the list's DisplayMember is
            // "Key".
            Assert.Equal(new[] { "DEV-1", "DEV-2" }, list.Items.Cast<object>().Select(list.GetItemText));
            Assert.Equal(strings.DeviceRefreshed, Message);
        }

        [Fact]
        public void GetIDListsTheBoardsWithoutData()
        {
            WriteSampleDevice();
            Refresh();
            Click(Field<Button>("GetIDButton"));
            Assert.Equal("PRD-1", Field<Control>("MainInformationGroupBox").Text);
            Assert.Equal(new[] { "Ccb1", "Fcb1", "Command1" }, Rows.Select(r => r.DeviceID.ToString()));
            // Color.Name gives these names only for named colours; a colour built from ARGB values
            // reports a hex string instead.
            Assert.Equal(new[] { "Cyan", "Yellow", "LightGreen" }, Rows.Select(r => Find<Label>(r, "TitleLabel").BackColor.Name));
            // Getting IDs reads no board data, so every row is left empty.
            Assert.All(Rows, r => Assert.Null(r.BoardData));
            Assert.All(Rows, r => Assert.Equal("(no data)", Find<Label>(r, "SnLabel").Text));
            Assert.Equal(strings.Done, Message);

            // Reading again replaces the rows and disposes every old one.
            BoardInformationControl[] old = Rows;
            Click(Field<Button>("GetIDButton"));
            Assert.Equal(3, Rows.Length);
            Assert.All(old, r => Assert.True(r.IsDisposed));
        }

        [Fact]
        public void GetInfoReadsEveryBoard()
        {
            WriteSampleDevice();
            Refresh();
            Click(Field<Button>("GetInfoButton"));
            Assert.Equal("PRD-1", Field<Control>("MainInformationGroupBox").Text);
            Assert.Equal(new[] { "CCB-1", "FCB-1", "CMD-1" }, Rows.Select(r => Find<Label>(r, "SnLabel").Text));
            // IsType checks the exact type, proving the xsi:type from the file survives the XML
            // copy in GetBoardData.
            Assert.IsType<CcbData>(Rows[0].BoardData);
            // The UID comes from the board's ChipUID, which GetBoardData attaches to the data it
            // returns.
            Assert.Equal("U-F", Rows[1].BoardData.ChipInformation.UID);
            ProgressBar progress = Find<ProgressBar>(form, "ProgressBar");
            // Maximum and Value are equal, so the bar ends full.
            Assert.Equal(301, progress.Maximum);
            Assert.Equal(301, progress.Value);
            Assert.Equal(strings.Done, Message);
        }

        [Fact]
        public void SetInfoWritesEveryBoardThatHoldsData()
        {
            string file = WriteSampleDevice();
            Refresh();
            Click(Field<Button>("GetInfoButton"));
            // Each new data object keeps the chip information that was read, and the Command board
            // gets plain BoardData.
            Rows[0].BoardData = new CcbData { BoardSN = "CCB-NEW", ChipInformation = Rows[0].BoardData.ChipInformation };
            Rows[2].BoardData = new BoardData { BoardSN = "CMD-NEW", ChipInformation = Rows[2].BoardData.ChipInformation };
            Click(Field<Button>("SetInfoButton"));
            Assert.Equal(strings.Done, Message);
            Assert.Equal(300, Find<ProgressBar>(form, "ProgressBar").Value);

            Click(Field<Button>("GetInfoButton"));
            Assert.Equal(new[] { "CCB-NEW", "FCB-1", "CMD-NEW" }, Rows.Select(r => Find<Label>(r, "SnLabel").Text));
            // SetBoardData replaces only BoardData, so the board's ChipUID stays in the file.
            Assert.Contains("<ChipUID>U-C</ChipUID>", File.ReadAllText(file));
        }

        [Fact]
        public void SetInfoLeavesBoardsWithoutDataUntouched()
        {
            string file = WriteSampleDevice();
            Refresh();
            Click(Field<Button>("GetIDButton"));
            // After GetID only this row holds data, so only the Fcb board should be written.
            Rows[1].BoardData = new FcbData { BoardSN = "FCB-NEW", ChipInformation = new Gardenor.Otd.ChipInformation { UID = "U-F" } };
            Click(Field<Button>("SetInfoButton"));
            ProgressBar progress = Find<ProgressBar>(form, "ProgressBar");
            Assert.Equal(100, progress.Maximum);
            Assert.Equal(100, progress.Value);

            string written = File.ReadAllText(file);
            Assert.Contains("FCB-NEW", written);
            // Save rewrites the whole device file, so the untouched boards' SNs must still be in
            // it.
            Assert.Contains("CCB-1", written);
            Assert.Contains("CMD-1", written);
        }

        [Fact]
        public void NoDeviceSelectedDoesNothing()
        {
            // The folder is empty, so the list has no item and nothing is selected.
            Refresh();
            foreach (string button in new[] { "GetIDButton", "GetInfoButton", "SetInfoButton" })
            {
                // Clearing the message before each click proves that each button sets it again.
                form.Controls.Find("MessageLabel", true)[0].Text = string.Empty;
                Click(Field<Button>(button));
                Assert.Equal(strings.NoDeviceSelected, Message);
                Assert.Equal(string.Empty, Field<Control>("MainInformationGroupBox").Text);
                Assert.Empty(Rows);
            }
        }

        [Fact]
        public void AnErrorInAJobIsShownAndTheFormStaysUsable()
        {
            string file = WriteSampleDevice();
            Refresh();
            // The device was listed, but its file is gone, so opening it throws inside the
            // background job.
            File.Delete(file);
            Click(Field<Button>("GetInfoButton"));
            // The FileNotFoundException message contains the missing path, and ProcessBackground
            // shows it on the message line.
            Assert.Contains("DEV-1.xml", Message);
            Assert.True(Field<Button>("SetInfoButton").Enabled);
            Assert.Empty(Rows);
        }
    }
}
