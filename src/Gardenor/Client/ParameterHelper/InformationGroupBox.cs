/*
 * Groups the board controls of one product under a titled box and loads or saves the whole product
 * as one XML file. The ProductData setter rebuilds the content panel, creating one
 * BoardInformationControl per non-null board entry, stacked top to bottom, and relays their
 * SendMessage events through this control's own event. The getter builds a new ProductData from
 * the title and the current child controls. Both accessors lock on the content panel, and the
 * setter re-invokes itself on the UI thread when called from another thread. The load and save
 * buttons work only through these accessors and report results or exception messages through
 * SendMessage.
 */
using Gardenor.Otd;
using Gardenor.Common.Helpers;
using Gardenor.Otd.Client.SerializableData;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Gardenor.Client.ParameterHelper {
  internal partial class InformationGroupBox : UserControl {
    public InformationGroupBox() {
      this.InitializeComponent();
    }

    /// <summary>
    /// This title is also the product serial number in ProductData and the default file name when
    /// saving.
    /// </summary>
    public override string Text {
      get {
        return this.MainGroupBox.Text;
      }
      set {
        this.MainGroupBox.Text = value;
      }
    }

    /// <summary>
    /// Hides the base ClientSize so that it means the content panel's size. The setter grows or
    /// shrinks the whole control by the difference: for example, a 300x200 control with a 280x150
    /// panel, set to 300x180, becomes 320x230.
    /// </summary>
    public Size ClientSize {
      get {
        return this.MainControlContentPanel.Size;
      }
      set {
        this.SuspendLayout();
        this.Size = new Size(this.Size.Width + value.Width - this.MainControlContentPanel.Size.Width,
                             this.Size.Height + value.Height - this.MainControlContentPanel.Size.Height);
        this.ResumeLayout();
      }
    }

    public Color CcbValidColor {
      get;
      set;
    }

    public Color FcbValidColor {
      get;
      set;
    }

    public event Action<String> SendMessage;

    public ProductData ProductData {
      get {
        lock (this.MainControlContentPanel) {
          ProductData productData = new ProductData();
          productData.ProductSN = this.MainGroupBox.Text;

          List<BoardInformation> boardInformations = new List<BoardInformation>();
          // The cast assumes every child is a BoardInformationControl, which holds because the
          // setter adds nothing else.
          foreach (BoardInformationControl childControl in this.MainControlContentPanel.Controls) {
            BoardInformation information = new BoardInformation();
            information.DeviceID = childControl.DeviceID;
            information.BoardData = childControl.BoardData;
            boardInformations.Add(information);
          }

          productData.BoardInformation = boardInformations.ToArray();

          return productData;
        }
      }
      set {
        // Re-enters this setter on the UI thread, where the else branch then runs.
        if (this.InvokeRequired) {
          this.Invoke((MethodInvoker)(() => {
            this.ProductData = value;
          }));
        } else {
          lock (this.MainControlContentPanel) {
            this.MainGroupBox.Text = null;
            foreach (Control childControl in this.MainControlContentPanel.Controls.Cast<Control>().ToArray()) {
              // Controls.Clear does not dispose removed children, so they are disposed explicitly
              // first, from a copy, since each Dispose removes the child from the panel.
              childControl.Dispose();
            }
            this.MainControlContentPanel.Controls.Clear();

            // A null value leaves an empty box with no title, while a null board list keeps the
            // serial number but adds no rows.
            if (value == null) {
              return;
            }

            this.MainGroupBox.Text = value.ProductSN;
            if (value.BoardInformation == null) {
              return;
            }

            // Rows stack downward by their own height, so two 40-pixel rows sit at Y 0 and 40, and
            // null entries leave no gap. Each row takes the panel's width and is anchored so it
            // stretches with the panel.
            Point location = Point.Empty;
            foreach (BoardInformation information in value.BoardInformation) {
              if (information != null) {
                BoardInformationControl informationControl = new BoardInformationControl();
                informationControl.DeviceID = information.DeviceID;
                informationControl.BoardData = information.BoardData;
                informationControl.SendMessage += this.OnSendMessage;
                informationControl.Width = this.ClientSize.Width;
                informationControl.Location = location;
                informationControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                location.Y += informationControl.Size.Height;
                this.MainControlContentPanel.Controls.Add(informationControl);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Raises SendMessage only when it has subscribers.
    /// </summary>
    protected void OnSendMessage(String message) {
      if (this.SendMessage != null) {
        this.SendMessage(message);
      }
    }

    private void GroupLoadButton_Click(object sender, EventArgs e) {
      try {
        if (this.OpenFileDialog.ShowDialog() != DialogResult.OK) {
          return;
        }

        // Replaces every row; a null result from the loader clears the box but is still reported
        // as done.
        this.ProductData = XmlSerializeHelper.LoadFromFile<ProductData>(this.OpenFileDialog.FileName);
        this.OnSendMessage(string.Format(this.MainStringProvider.Load_X_Done, Path.GetFileName(this.OpenFileDialog.FileName)));
      } catch (Exception ex) {
        this.OnSendMessage(ex.Message);
      }
    }

    private void GroupSaveButton_Click(object sender, EventArgs e) {
      try {
        this.SaveFileDialog.FileName = this.MainGroupBox.Text;
        if (this.SaveFileDialog.ShowDialog() != DialogResult.OK) {
          return;
        }

        // The getter takes a fresh snapshot of the title and rows at the moment of saving.
        XmlSerializeHelper.SaveToFile(this.ProductData, this.SaveFileDialog.FileName);
        this.OnSendMessage(string.Format(this.MainStringProvider.Save_X_Done, Path.GetFileName(this.SaveFileDialog.FileName)));
      } catch (Exception ex) {
        this.OnSendMessage(ex.Message);
      }
    }
  }
}
