namespace Quarolix.KeyCab
{
    partial class UpdateFirmwareWizard
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private AeroWizard.WizardControl wizardControl1;
        private AeroWizard.WizardPage pageSelectFile;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.TextBox txtHexFile;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.OpenFileDialog openHexFileDialog;
        private AeroWizard.WizardPage pageButtonPress;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label label2;
        private AeroWizard.WizardPage pageUpdating;
        private System.Windows.Forms.ProgressBar progressBar2;
        private System.Windows.Forms.Label label3;
        private AeroWizard.WizardPage pageDone;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateFirmwareWizard));
            this.wizardControl1 = new AeroWizard.WizardControl();
            this.pageSelectFile = new AeroWizard.WizardPage();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.txtHexFile = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.pageButtonPress = new AeroWizard.WizardPage();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.label2 = new System.Windows.Forms.Label();
            this.pageUpdating = new AeroWizard.WizardPage();
            this.progressBar2 = new System.Windows.Forms.ProgressBar();
            this.label3 = new System.Windows.Forms.Label();
            this.pageDone = new AeroWizard.WizardPage();
            this.openHexFileDialog = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl1)).BeginInit();
            this.pageSelectFile.SuspendLayout();
            this.pageButtonPress.SuspendLayout();
            this.pageUpdating.SuspendLayout();
            this.SuspendLayout();
            // 
            // wizardControl1
            // 
            resources.ApplyResources(this.wizardControl1, "wizardControl1");
            this.wizardControl1.Name = "wizardControl1";
            this.wizardControl1.Pages.Add(this.pageSelectFile);
            this.wizardControl1.Pages.Add(this.pageButtonPress);
            this.wizardControl1.Pages.Add(this.pageUpdating);
            this.wizardControl1.Pages.Add(this.pageDone);
            // 
            // pageSelectFile
            // 
            resources.ApplyResources(this.pageSelectFile, "pageSelectFile");
            this.pageSelectFile.AllowNext = false;
            this.pageSelectFile.Controls.Add(this.btnBrowse);
            this.pageSelectFile.Controls.Add(this.txtHexFile);
            this.pageSelectFile.Controls.Add(this.label1);
            this.pageSelectFile.Name = "pageSelectFile";
            this.pageSelectFile.NextPage = this.pageButtonPress;
            // 
            // btnBrowse
            // 
            resources.ApplyResources(this.btnBrowse, "btnBrowse");
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // txtHexFile
            // 
            resources.ApplyResources(this.txtHexFile, "txtHexFile");
            this.txtHexFile.Name = "txtHexFile";
            this.txtHexFile.TextChanged += new System.EventHandler(this.txtHexFile_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // pageButtonPress
            // 
            resources.ApplyResources(this.pageButtonPress, "pageButtonPress");
            this.pageButtonPress.Controls.Add(this.progressBar1);
            this.pageButtonPress.Controls.Add(this.label2);
            this.pageButtonPress.Name = "pageButtonPress";
            this.pageButtonPress.NextPage = this.pageUpdating;
            this.pageButtonPress.Initialize += new System.EventHandler<AeroWizard.WizardPageInitEventArgs>(this.pageButtonPress_Initialize);
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // pageUpdating
            // 
            resources.ApplyResources(this.pageUpdating, "pageUpdating");
            this.pageUpdating.Controls.Add(this.progressBar2);
            this.pageUpdating.Controls.Add(this.label3);
            this.pageUpdating.Name = "pageUpdating";
            this.pageUpdating.NextPage = this.pageDone;
            this.pageUpdating.Initialize += new System.EventHandler<AeroWizard.WizardPageInitEventArgs>(this.pageUpdating_Initialize);
            // 
            // progressBar2
            // 
            resources.ApplyResources(this.progressBar2, "progressBar2");
            this.progressBar2.Name = "progressBar2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // pageDone
            // 
            resources.ApplyResources(this.pageDone, "pageDone");
            this.pageDone.IsFinishPage = true;
            this.pageDone.Name = "pageDone";
            this.pageDone.ShowCancel = false;
            // 
            // openHexFileDialog
            // 
            resources.ApplyResources(this.openHexFileDialog, "openHexFileDialog");
            // 
            // UpdateFirmwareWizard
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.wizardControl1);
            this.Name = "UpdateFirmwareWizard";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.UpdateFirmwareWizard_FormClosed);
            this.Load += new System.EventHandler(this.UpdateFirmwareWizard_Load);
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl1)).EndInit();
            this.pageSelectFile.ResumeLayout(false);
            this.pageSelectFile.PerformLayout();
            this.pageButtonPress.ResumeLayout(false);
            this.pageButtonPress.PerformLayout();
            this.pageUpdating.ResumeLayout(false);
            this.pageUpdating.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
