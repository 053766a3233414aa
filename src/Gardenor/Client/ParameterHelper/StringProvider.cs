/*
 * Holds localizable UI strings in a designer component, so that a control can fill them from
 * culture-specific resources through ApplyResources, as both user controls do with
 * MainStringProvider.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Gardenor.Client.ParameterHelper {
  public partial class StringProvider : Component {
    public StringProvider() {
      InitializeComponent();
    }

    /// <summary>
    /// Joining the owner's container means this component is disposed together with that control's
    /// components.
    /// </summary>
    public StringProvider(IContainer container) {
      container.Add(this);

      InitializeComponent();
    }

    /// <summary>
    /// Properties whose names contain _X_ are used as string.Format templates; the controls shown
    /// pass a file name as the only argument to Load_X_Done, Save_X_Done and MismatchedData_X_.
    /// </summary>
    [Localizable(true)]
    public String OpenDevice_X_ { get; set; }
    [Localizable(true)]
    public String GetSerialNumber { get; set; }
    [Localizable(true)]
    public String Get_X_Info { get; set; }
    [Localizable(true)]
    public String Set_X_Info { get; set; }

    [Localizable(true)]
    public String Done { get; set; }
    [Localizable(true)]
    public String Load_X_Done { get; set; }
    [Localizable(true)]
    public String Save_X_Done { get; set; }

    [Localizable(true)]
    public String DeviceRefreshed { get; set; }
    [Localizable(true)]
    public String NoDeviceSelected { get; set; }

    /// <summary>
    /// The editor attribute lets this text span several lines when edited in the designer.
    /// </summary>
    [Localizable(true)]
    [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
    public String _X_ChipUidVerifyFailedMessage { get; set; }
    [Localizable(true)]
    public String ChipUidVerifyFailedCaption { get; set; }
    [Localizable(true)]
    public String ChipUidVerifyFailedCancel { get; set; }

    [Localizable(true)]
    public String Ready { get; set; }
    [Localizable(true)]
    public String MismatchedData_X_ { get; set; }
  }
}
