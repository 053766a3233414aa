using Gardenor.Otd.Client.SerializableData;

namespace Gardenor.Client.ParameterHelper
{
    partial class MainForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            Gardenor.Otd.Client.SerializableData.ProductData productData1 = new Gardenor.Otd.Client.SerializableData.ProductData();
            this.GetIDButton = new System.Windows.Forms.Button();
            this.GetInfoButton = new System.Windows.Forms.Button();
            this.SetInfoButton = new System.Windows.Forms.Button();
            this.DeviceComboListControl = new Gardenor.Common.Controls.ComboListControl();
            this.MainInformationGroupBox = new Gardenor.Client.ParameterHelper.InformationGroupBox();
            this.MainStringProvider = new Gardenor.Client.ParameterHelper.StringProvider(this.components);
            this.SuspendLayout();
            // 
            // GetIDButton
            // 
            resources.ApplyResources(this.GetIDButton, "GetIDButton");
            this.GetIDButton.Name = "GetIDButton";
            this.GetIDButton.UseVisualStyleBackColor = true;
            this.GetIDButton.Click += new System.EventHandler(this.GetIDButton_Click);
            // 
            // GetInfoButton
            // 
            resources.ApplyResources(this.GetInfoButton, "GetInfoButton");
            this.GetInfoButton.Name = "GetInfoButton";
            this.GetInfoButton.UseVisualStyleBackColor = true;
            this.GetInfoButton.Click += new System.EventHandler(this.GetInfoButton_Click);
            // 
            // SetInfoButton
            // 
            resources.ApplyResources(this.SetInfoButton, "SetInfoButton");
            this.SetInfoButton.Name = "SetInfoButton";
            this.SetInfoButton.UseVisualStyleBackColor = true;
            this.SetInfoButton.Click += new System.EventHandler(this.SetInfoButton_Click);
            // 
            // DeviceComboListControl
            // 
            resources.ApplyResources(this.DeviceComboListControl, "DeviceComboListControl");
            this.DeviceComboListControl.Name = "DeviceComboListControl";
            this.DeviceComboListControl.RequestButtonClick += new System.EventHandler(this.RefreshDeviceButton_Click);
            // 
            // MainInformationGroupBox
            // 
            resources.ApplyResources(this.MainInformationGroupBox, "MainInformationGroupBox");
            this.MainInformationGroupBox.CcbValidColor = System.Drawing.Color.Blue;
            this.MainInformationGroupBox.FcbValidColor = System.Drawing.Color.Yellow;
            this.MainInformationGroupBox.Name = "MainInformationGroupBox";
            productData1.BoardInformation = new Gardenor.Otd.Client.SerializableData.BoardInformation[0];
            productData1.ProductSN = "";
            this.MainInformationGroupBox.ProductData = productData1;
            this.MainInformationGroupBox.SendMessage += new System.Action<string>(this.MainInformationGroupBox_SendMessage);
            // 
            // MainStringProvider
            // 
            resources.ApplyResources(this.MainStringProvider, "MainStringProvider");
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.DeviceComboListControl);
            this.Controls.Add(this.MainInformationGroupBox);
            this.Controls.Add(this.SetInfoButton);
            this.Controls.Add(this.GetInfoButton);
            this.Controls.Add(this.GetIDButton);
            this.Name = "MainForm";
            this.Controls.SetChildIndex(this.GetIDButton, 0);
            this.Controls.SetChildIndex(this.GetInfoButton, 0);
            this.Controls.SetChildIndex(this.SetInfoButton, 0);
            this.Controls.SetChildIndex(this.MainInformationGroupBox, 0);
            this.Controls.SetChildIndex(this.DeviceComboListControl, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button GetIDButton;
        private System.Windows.Forms.Button GetInfoButton;
        private System.Windows.Forms.Button SetInfoButton;
        private Gardenor.Client.ParameterHelper.InformationGroupBox MainInformationGroupBox;
        private StringProvider MainStringProvider;
        private Gardenor.Common.Controls.ComboListControl DeviceComboListControl;
    }
}
