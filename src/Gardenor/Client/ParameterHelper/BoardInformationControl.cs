/*
 * Shows one board's device ID and serial number in a colored strip, and lets the user load or save
 * that board's data as an XML file. Setting DeviceID picks both a color and an expected data type
 * from the static ColorTable, based on the device's usage type. Setting BoardData shows the serial
 * number, or the placeholder text when there is no data. Loading checks the loaded object against
 * the expected type before accepting it, and saving writes the current data under a name that
 * defaults to its serial number. Outcomes and exception messages are reported through the
 * SendMessage event rather than in dialogs.
 */
using Gardenor.Otd;
using Gardenor.Otd.Client.SerializableData;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Gardenor.Common.Helpers;

namespace Gardenor.Client.ParameterHelper {
  public partial class BoardInformationControl : UserControl {
    /// <summary>
    /// Maps each usage type to the title color and to the type that loaded data must be assignable
    /// to; Command and Unknow use object, so any loaded data passes for them.
    /// </summary>
    private static readonly Dictionary<DeviceUsageType, KeyValuePair<Color, Type>> ColorTable;

    private DeviceID deviceId;

    private BoardData boardData;

    /// <summary>
    /// Placeholder shown in SnLabel when there is no data, taken from the label's resource text in
    /// the constructor.
    /// </summary>
    private readonly string nullSign;

    static BoardInformationControl() {
      ColorTable = new Dictionary<DeviceUsageType, KeyValuePair<Color, Type>>();
      ColorTable.Add(DeviceUsageType.Ccb, new KeyValuePair<Color, Type>(Color.Cyan, typeof(CcbData)));
      ColorTable.Add(DeviceUsageType.Fcb, new KeyValuePair<Color, Type>(Color.Yellow, typeof(FcbData)));
      ColorTable.Add(DeviceUsageType.Command, new KeyValuePair<Color, Type>(Color.LightGreen, typeof(object)));
      ColorTable.Add(DeviceUsageType.Unknow, new KeyValuePair<Color, Type>(Color.Red, typeof(object)));
    }

    /// <summary>
    /// Setting this colors the title by usage type and re-tints SnLabel; a usage type that is not
    /// one of the four ColorTable keys throws KeyNotFoundException.
    /// </summary>
    public Otd.DeviceID DeviceID {
      get {
        return this.deviceId;
      }
      set {
        this.deviceId = value;
        this.TitleLabel.Text = value.ToString();
        this.SetBackColor(BoardInformationControl.ColorTable[DeviceIDHelper.GetDeviceUsageType(value)].Key);
      }
    }

    public BoardData BoardData {
      get {
        return this.boardData;
      }
      set {
        this.boardData = value;
        if (value == null) {
          this.SnLabel.Text = this.nullSign;
          this.RefreshSnLabelColor();
        } else {
          this.SnLabel.Text = value.GetBoardSN().ToString();
          this.RefreshSnLabelColor();
        }
      }
    }

    public event Action<String> SendMessage;

    protected void OnSendMessage(String message) {
      if (this.SendMessage != null) {
        this.SendMessage(message);
      }
    }

    public BoardInformationControl() {
      this.InitializeComponent();
      // Must come after InitializeComponent so the label already holds its resource-applied text.
      this.nullSign = this.SnLabel.Text;
    }

    private void LoadButton_Click(object sender, EventArgs e) {
      // Resets the file name so an earlier choice is not preselected in the dialog.
      this.OpenFileDialog.FileName = null;
      if (this.OpenFileDialog.ShowDialog() == DialogResult.OK) {
        try {
          BoardData boardData = XmlSerializeHelper.LoadFromFile<BoardData>(this.OpenFileDialog.FileName);
          if (boardData != null) {
            // For a Ccb device the loaded object must be a CcbData or derive from it; on a
            // mismatch the shown data is cleared rather than kept.
            if (!BoardInformationControl.ColorTable[DeviceIDHelper.GetDeviceUsageType(this.deviceId)].Value.IsAssignableFrom(boardData.GetType())) {
              this.BoardData = null;
              this.OnSendMessage(string.Format(this.MainStringProvider.MismatchedData_X_, Path.GetFileName(this.OpenFileDialog.FileName)));
              return;
            }
          }

          // A null result from the loader also reaches this line, so the data is cleared and the
          // load is still reported as done.
          this.BoardData = boardData;
          this.OnSendMessage(string.Format(this.MainStringProvider.Load_X_Done, Path.GetFileName(this.OpenFileDialog.FileName)));
        } catch (Exception ex) {
          this.OnSendMessage(ex.Message);
        }
      }
    }

    private void SaveButton_Click(object sender, EventArgs e) {
      // With no data there is nothing to save, so no dialog opens.
      if (this.BoardData == null) {
        return;
      }

      this.SaveFileDialog.FileName = this.BoardData.GetBoardSN().ToString();
      if (this.SaveFileDialog.ShowDialog() == DialogResult.OK) {
        try {
          XmlSerializeHelper.SaveToFileAsStatement(this.BoardData, this.SaveFileDialog.FileName);
          this.OnSendMessage(string.Format(this.MainStringProvider.Save_X_Done, Path.GetFileName(this.SaveFileDialog.FileName)));
        } catch (Exception ex) {
          this.OnSendMessage(ex.Message);
        }
      }
    }

    private void SetBackColor(Color color) {
      this.TitleLabel.BackColor = color;
      this.RefreshSnLabelColor();
    }

    /// <summary>
    /// SnLabel takes the title color only while data is present and otherwise matches the control
    /// background, so both property setters call this after changing their state.
    /// </summary>
    private void RefreshSnLabelColor() {
      if (this.boardData == null) {
        this.SnLabel.BackColor = this.BackColor;
      } else {
        this.SnLabel.BackColor = this.TitleLabel.BackColor;
      }
    }
  }
}
