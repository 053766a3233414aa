namespace Gardenor.Client.ParameterHelper {
  partial class InformationGroupBox {
    /// <summary> 
    /// 必需的设计器变量。
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// 清理所有正在使用的资源。
    /// </summary>
    /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region 组件设计器生成的代码

    /// <summary> 
    /// 设计器支持所需的方法 - 不要使用代码编辑器修改
    /// 此方法的内容。
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InformationGroupBox));
      this.MainGroupBox = new System.Windows.Forms.GroupBox();
      this.GroupLoadButton = new System.Windows.Forms.Button();
      this.GroupSaveButton = new System.Windows.Forms.Button();
      this.MainControlContentPanel = new System.Windows.Forms.Panel();
      this.OpenFileDialog = new System.Windows.Forms.OpenFileDialog();
      this.SaveFileDialog = new System.Windows.Forms.SaveFileDialog();
      this.MainStringProvider = new Gardenor.Client.ParameterHelper.StringProvider(this.components);
      this.MainGroupBox.SuspendLayout();
      this.SuspendLayout();
      // 
      // MainGroupBox
      // 
      resources.ApplyResources(this.MainGroupBox, "MainGroupBox");
      this.MainGroupBox.Controls.Add(this.GroupLoadButton);
      this.MainGroupBox.Controls.Add(this.GroupSaveButton);
      this.MainGroupBox.Controls.Add(this.MainControlContentPanel);
      this.MainGroupBox.Name = "MainGroupBox";
      this.MainGroupBox.TabStop = false;
      // 
      // GroupLoadButton
      // 
      resources.ApplyResources(this.GroupLoadButton, "GroupLoadButton");
      this.GroupLoadButton.Name = "GroupLoadButton";
      this.GroupLoadButton.UseVisualStyleBackColor = true;
      this.GroupLoadButton.Click += new System.EventHandler(this.GroupLoadButton_Click);
      // 
      // GroupSaveButton
      // 
      resources.ApplyResources(this.GroupSaveButton, "GroupSaveButton");
      this.GroupSaveButton.Name = "GroupSaveButton";
      this.GroupSaveButton.UseVisualStyleBackColor = true;
      this.GroupSaveButton.Click += new System.EventHandler(this.GroupSaveButton_Click);
      // 
      // MainControlContentPanel
      // 
      resources.ApplyResources(this.MainControlContentPanel, "MainControlContentPanel");
      this.MainControlContentPanel.Name = "MainControlContentPanel";
      // 
      // OpenFileDialog
      // 
      this.OpenFileDialog.DefaultExt = "xml";
      resources.ApplyResources(this.OpenFileDialog, "OpenFileDialog");
      // 
      // SaveFileDialog
      // 
      this.SaveFileDialog.DefaultExt = "xml";
      resources.ApplyResources(this.SaveFileDialog, "SaveFileDialog");
      // 
      // MainStringProvider
      // 
      resources.ApplyResources(this.MainStringProvider, "MainStringProvider");
      // 
      // InformationGroupBox
      // 
      this.Controls.Add(this.MainGroupBox);
      this.Name = "InformationGroupBox";
      resources.ApplyResources(this, "$this");
      this.MainGroupBox.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.GroupBox MainGroupBox;
    private System.Windows.Forms.Panel MainControlContentPanel;
    private System.Windows.Forms.Button GroupLoadButton;
    private System.Windows.Forms.Button GroupSaveButton;
    private System.Windows.Forms.OpenFileDialog OpenFileDialog;
    private System.Windows.Forms.SaveFileDialog SaveFileDialog;
    private StringProvider MainStringProvider;
  }
}
