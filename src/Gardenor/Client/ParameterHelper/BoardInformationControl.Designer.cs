namespace Gardenor.Client.ParameterHelper {
  partial class BoardInformationControl {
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BoardInformationControl));
      this.LoadButton = new System.Windows.Forms.Button();
      this.SaveButton = new System.Windows.Forms.Button();
      this.SnLabel = new System.Windows.Forms.Label();
      this.OpenFileDialog = new System.Windows.Forms.OpenFileDialog();
      this.SaveFileDialog = new System.Windows.Forms.SaveFileDialog();
      this.TitleLabel = new System.Windows.Forms.Label();
      this.MainStringProvider = new Gardenor.Client.ParameterHelper.StringProvider(this.components);
      this.SuspendLayout();
      // 
      // LoadButton
      // 
      resources.ApplyResources(this.LoadButton, "LoadButton");
      this.LoadButton.Name = "LoadButton";
      this.LoadButton.UseVisualStyleBackColor = true;
      this.LoadButton.Click += new System.EventHandler(this.LoadButton_Click);
      // 
      // SaveButton
      // 
      resources.ApplyResources(this.SaveButton, "SaveButton");
      this.SaveButton.Name = "SaveButton";
      this.SaveButton.UseVisualStyleBackColor = true;
      this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
      // 
      // SnLabel
      // 
      resources.ApplyResources(this.SnLabel, "SnLabel");
      this.SnLabel.Name = "SnLabel";
      // 
      // OpenFileDialog
      // 
      resources.ApplyResources(this.OpenFileDialog, "OpenFileDialog");
      // 
      // SaveFileDialog
      // 
      resources.ApplyResources(this.SaveFileDialog, "SaveFileDialog");
      // 
      // TitleLabel
      // 
      resources.ApplyResources(this.TitleLabel, "TitleLabel");
      this.TitleLabel.Name = "TitleLabel";
      // 
      // MainStringProvider
      // 
      resources.ApplyResources(this.MainStringProvider, "MainStringProvider");
      // 
      // BoardInformationControl
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.TitleLabel);
      this.Controls.Add(this.SnLabel);
      this.Controls.Add(this.SaveButton);
      this.Controls.Add(this.LoadButton);
      this.Name = "BoardInformationControl";
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.Button LoadButton;
    private System.Windows.Forms.Button SaveButton;
    private System.Windows.Forms.Label SnLabel;
    private System.Windows.Forms.Label TitleLabel;
    protected System.Windows.Forms.OpenFileDialog OpenFileDialog;
    protected System.Windows.Forms.SaveFileDialog SaveFileDialog;
    protected StringProvider MainStringProvider;
  }
}
