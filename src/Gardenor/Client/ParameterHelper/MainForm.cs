/*
 * Lets the user pick a device, read its serial number and per-board data into the information
 * group box, edit it there, and write it back. Each button handler checks for a selected
 * DeviceDescription, then hands a worker method to the base form's ProcessBackground. The workers
 * open the device through DeviceManager.Create inside a using block and report through ShowMessage
 * and SetProgress. The group box's ProductData is the state they share: GetIDThread and
 * GetInfoThread replace it, and SetInfoThread reads it back. OnStatusChanged disables every
 * control while the status is Busy, so two device operations cannot be started from the form's
 * controls at once.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

using Gardenor.Otd;
using Gardenor.Otd.Client;
using Gardenor.Otd.Client.SerializableData;
using Gardenor.Common.Controls;

namespace Gardenor.Client.ParameterHelper
{
    public partial class MainForm : BaseForm
    {
        public MainForm()
        {
            this.InitializeComponent();
            // InitializeComponent must run first, because it creates MainStringProvider, whose
            // strings are read here.
            this.ShowMessage(MainStringProvider.Ready);
        }

        private void RefreshDeviceButton_Click(object sender, EventArgs e)
        {
            // The worker takes no argument; it lists devices on its own and fills the combo list.
            this.ProcessBackground(
                new ThreadStart(this.RefreshDeviceThread));
        }

        private void MainInformationGroupBox_SendMessage(string message)
        {
            this.ShowMessage(message);
        }

        /// <summary>
        /// Only Idle and Busy change control state; any other status leaves the controls as they
        /// are before the base handler runs.
        /// </summary>
        protected override void OnStatusChanged(StatusChangedEventArgs e)
        {
            switch (e.Status)
            {
                case Status.Idle:
                    this.DeviceComboListControl.Enabled = true;
                    this.GetIDButton.Enabled = true;
                    this.SetInfoButton.Enabled = true;
                    this.GetInfoButton.Enabled = true;
                    this.MainInformationGroupBox.Enabled = true;
                    break;
                case Status.Busy:
                    this.DeviceComboListControl.Enabled = false;
                    this.GetIDButton.Enabled = false;
                    this.GetInfoButton.Enabled = false;
                    this.SetInfoButton.Enabled = false;
                    this.MainInformationGroupBox.Enabled = false;
                    break;
            }
            base.OnStatusChanged(e);
        }
        
        /// <summary>
        /// The three click handlers share one pattern: a selection that is not a DeviceDescription,
        /// including no selection at all, shows NoDeviceSelected and starts nothing.
        /// </summary>
        private void GetIDButton_Click(object sender, EventArgs e)
        {
            DeviceDescription dd = this.DeviceComboListControl.SelectedValue as DeviceDescription;
            if (dd != null)
                this.ProcessBackground<DeviceDescription>(
                    this.GetIDThread,
                    dd);
            else
                this.ShowMessage(MainStringProvider.NoDeviceSelected);
        }

        private void GetInfoButton_Click(object sender, EventArgs e)
        {
            DeviceDescription dd = this.DeviceComboListControl.SelectedValue as DeviceDescription;
            if (dd != null)
                this.ProcessBackground<DeviceDescription>(
                    this.GetInfoThread,
                    dd);
            else
                this.ShowMessage(MainStringProvider.NoDeviceSelected);
        }

        private void SetInfoButton_Click(object sender, EventArgs e)
        {
            DeviceDescription dd = this.DeviceComboListControl.SelectedValue as DeviceDescription;
            if (dd != null)
                this.ProcessBackground<DeviceDescription>(
                    this.SetInfoThread,
                    dd);
            else
                this.ShowMessage(MainStringProvider.NoDeviceSelected);
        }

        /// <summary>
        /// Any exception is turned into a status message, so a failed enumeration leaves the combo
        /// list unchanged and only reports the error.
        /// </summary>
        private void RefreshDeviceThread()
        {
            try
            {
                List<KeyValuePair<string, DeviceDescription>> devices = new List<KeyValuePair<string, DeviceDescription>>();
                foreach (DeviceDescription dd in DeviceManager.EnumDevices())
                    devices.Add(new KeyValuePair<string, DeviceDescription>(dd.SN ?? string.Empty, dd));
                this.DeviceComboListControl.SetContent(devices);
                this.ShowMessage(MainStringProvider.DeviceRefreshed);
            }
            catch (Exception ex)
            {
                this.ShowMessage(ex.Message);
            }
        }

        /// <summary>
        /// Only a thread abort is swallowed here; any other exception leaves this method.
        /// </summary>
        private void GetIDThread(object param)
        {
            try
            {
                DeviceDescription dd = param as DeviceDescription;
                this.ShowMessage(string.Format(MainStringProvider.OpenDevice_X_, dd.SN));
                using (DeviceManager devM = DeviceManager.Create(dd))
                {
                    ProductData pd = new ProductData();
                    this.ShowMessage(MainStringProvider.GetSerialNumber);
                    pd.ProductSN = devM.GetSerialNumber();

                    List<BoardInformation> bi = new List<BoardInformation>();
                    foreach (DeviceID id in devM.DeviceIDCollection)
                    {
                        this.ShowMessage(string.Format(MainStringProvider.Get_X_Info, id.ToString()));
                        BoardInformation bdi = new BoardInformation();
                        bdi.DeviceID = id;
                        // Only the IDs are read here, so each board entry carries null BoardData;
                        // SetInfoThread skips such entries until GetInfoThread fills them.
                        bdi.BoardData = null;
                        bi.Add(bdi);
                    }
                    pd.BoardInformation = bi.ToArray();
                    this.MainInformationGroupBox.ProductData = pd;
                    this.ShowMessage(MainStringProvider.Done);
                }
            }
            catch (ThreadAbortException)
            { }
        }
                
        /// <summary>
        /// Progress units are 1 for the serial number plus 100 per board, so each board gets an
        /// equal share of the bar.
        /// </summary>
        private void GetInfoThread(object param)
        {
            try
            {
                DeviceDescription dd = param as DeviceDescription;
                this.ShowMessage(string.Format(MainStringProvider.OpenDevice_X_, dd.SN));
                using (DeviceManager devM = DeviceManager.Create(dd))
                {
                    // For example, two boards give 1 + 200 = 201 units.
                    int totalInfoProgress = 1 + 100 * devM.DeviceIDCollection.Count;
                    int currentProgress = 0;

                    ProductData pd = new ProductData();
                    this.ShowMessage(MainStringProvider.GetSerialNumber);
                    pd.ProductSN = devM.GetSerialNumber();
                    currentProgress += 1;
                    this.SetProgress(currentProgress, totalInfoProgress);

                    List<BoardInformation> bi = new List<BoardInformation>();
                    using (DeviceSerializableDataHelper devDMHelper = new DeviceSerializableDataHelper(devM))
                        foreach (DeviceID id in devM.DeviceIDCollection)
                        {
                            BoardInformation bdi = new BoardInformation();
                            this.ShowMessage(string.Format(MainStringProvider.Get_X_Info, id.ToString()));
                            BoardData bd;
                            // GetBoardData reports partial progress through the delegate as c done
                            // out of m.
                            devDMHelper.GetBoardData(
                                out bd, id,
                                delegate(int c, int m)
                                {
                                    // The board's fraction is scaled to 100 units with integer
                                    // division and added to the units already done; for example,
                                    // c=3, m=4 on the second board gives 101 + 75 = 176.
                                    this.SetProgress(currentProgress + c * 100 / m, totalInfoProgress);
                                });
                            bdi.BoardData = bd;
                            bdi.DeviceID = id;
                            // The jump to a whole 100 after each board makes the total exact even
                            // when the callback's last c/m step falls short of 100.
                            currentProgress += 100;
                            this.SetProgress(currentProgress, totalInfoProgress);
                            bi.Add(bdi);
                        }
                    pd.BoardInformation = bi.ToArray();
                    this.MainInformationGroupBox.ProductData = pd;
                    this.ShowMessage(MainStringProvider.Done);
                }
            }
            catch (ThreadAbortException)
            { }
        }

        /// <summary>
        /// Writes the group box's current ProductData to the open device, one board at a time,
        /// after checking that each board's chip UID still matches.
        /// </summary>
        private void SetInfoThread(object param)
        {
            try
            {
                DeviceDescription dd = param as DeviceDescription;
                this.ShowMessage(string.Format(MainStringProvider.OpenDevice_X_, dd.SN));
                using (DeviceManager devM = DeviceManager.Create(dd))
                {
                    ProductData pd = this.MainInformationGroupBox.ProductData;
                    int totalInfoProgress = 0;
                    int currentProgress = 0;
                    // Only entries that have BoardData count toward the total; for example, three
                    // filled boards out of four give 300 units.
                    foreach (BoardInformation bif in pd.BoardInformation)
                        if (bif != null && bif.BoardData != null)
                            totalInfoProgress += 100;
                    using (DeviceSerializableDataHelper devDMHelper = new DeviceSerializableDataHelper(devM))
                        foreach (BoardInformation bif in pd.BoardInformation)
                        {
                            // The same filter as the counting loop keeps the finally increments
                            // within the total.
                            if (bif != null && bif.BoardData != null)
                                try
                                {
                                    // The UID read from the device is compared with the UID held
                                    // in the stored data, which catches data that was read from a
                                    // different chip.
                                    if (!string.Equals(devM.GetChipInformation(bif.DeviceID).UID, bif.GetChipInformation().UID))
                                        switch (MessageBox.Show(
                                            string.Format(
                                                MainStringProvider._X_ChipUidVerifyFailedMessage,
                                                bif.DeviceID),
                                            MainStringProvider.ChipUidVerifyFailedCaption,
                                            MessageBoxButtons.YesNoCancel,
                                            MessageBoxIcon.Warning,
                                            MessageBoxDefaultButton.Button2))
                                        {
                                            // Cancel throws a plain Exception, which is not the
                                            // ThreadAbortException caught below, so it stops the
                                            // remaining boards and leaves this method.
                                            case DialogResult.Cancel:
                                                throw new Exception(MainStringProvider.ChipUidVerifyFailedCancel);
                                            case DialogResult.No:
                                                // No skips only this board; the finally block still
                                                // adds its 100 units.
                                                continue;
                                            case DialogResult.Yes:
                                            default:
                                                break;
                                        }
                                    this.ShowMessage(string.Format(MainStringProvider.Set_X_Info, bif.DeviceID.ToString()));
                                    devDMHelper.SetBoardData(
                                        bif.BoardData, bif.DeviceID,
                                        delegate(int c, int m)
                                        {
                                            this.SetProgress(currentProgress + c * 100 / m, totalInfoProgress);
                                        });
                                }
                                finally
                                {
                                    // The finally block advances 100 units whether the board was
                                    // written, skipped or failed, so progress reaches the total.
                                    currentProgress += 100;
                                    this.SetProgress(currentProgress, totalInfoProgress);
                                }
                        }
                    this.ShowMessage(MainStringProvider.Done);
                }
            }
            catch (ThreadAbortException)
            { }
        }
    }
}
