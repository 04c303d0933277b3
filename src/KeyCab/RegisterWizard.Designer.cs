namespace Quarolix.KeyCab
{
    partial class RegisterWizard
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegisterWizard));
            this.wizardControl1 = new AeroWizard.WizardControl();
            this.pageButtonPress = new AeroWizard.WizardPage();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.label5 = new System.Windows.Forms.Label();
            this.pageRegister = new AeroWizard.WizardPage();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            this.pageDone = new AeroWizard.WizardPage();
            this.pageError = new AeroWizard.WizardPage();
            this.label2 = new System.Windows.Forms.Label();
            this.lblErrorRemoteRegistered = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl1)).BeginInit();
            this.pageButtonPress.SuspendLayout();
            this.pageRegister.SuspendLayout();
            this.pageError.SuspendLayout();
            this.SuspendLayout();
            // 
            // wizardControl1
            // 
            resources.ApplyResources(this.wizardControl1, "wizardControl1");
            this.wizardControl1.Name = "wizardControl1";
            this.wizardControl1.Pages.Add(this.pageButtonPress);
            this.wizardControl1.Pages.Add(this.pageRegister);
            this.wizardControl1.Pages.Add(this.pageDone);
            this.wizardControl1.Pages.Add(this.pageError);
            // 
            // pageButtonPress
            // 
            this.pageButtonPress.Controls.Add(this.lblErrorRemoteRegistered);
            this.pageButtonPress.Controls.Add(this.listBox1);
            this.pageButtonPress.Controls.Add(this.label5);
            this.pageButtonPress.Name = "pageButtonPress";
            this.pageButtonPress.NextPage = this.pageRegister;
            resources.ApplyResources(this.pageButtonPress, "pageButtonPress");
            this.pageButtonPress.Commit += new System.EventHandler<AeroWizard.WizardPageConfirmEventArgs>(this.pageButtonPress_Commit);
            this.pageButtonPress.Initialize += new System.EventHandler<AeroWizard.WizardPageInitEventArgs>(this.pageButtonPress_Initialize);
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            resources.ApplyResources(this.listBox1, "listBox1");
            this.listBox1.Name = "listBox1";
            this.listBox1.Sorted = true;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // pageRegister
            // 
            this.pageRegister.AllowBack = false;
            this.pageRegister.AllowNext = false;
            this.pageRegister.Controls.Add(this.progressBar1);
            this.pageRegister.Controls.Add(this.label1);
            this.pageRegister.Name = "pageRegister";
            this.pageRegister.NextPage = this.pageDone;
            resources.ApplyResources(this.pageRegister, "pageRegister");
            this.pageRegister.Initialize += new System.EventHandler<AeroWizard.WizardPageInitEventArgs>(this.pageRegister_Initialize);
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // pageDone
            // 
            this.pageDone.AllowBack = false;
            this.pageDone.AllowCancel = false;
            this.pageDone.IsFinishPage = true;
            this.pageDone.Name = "pageDone";
            resources.ApplyResources(this.pageDone, "pageDone");
            // 
            // pageError
            // 
            this.pageError.AllowBack = false;
            this.pageError.AllowCancel = false;
            this.pageError.Controls.Add(this.label2);
            this.pageError.IsFinishPage = true;
            this.pageError.Name = "pageError";
            resources.ApplyResources(this.pageError, "pageError");
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // lblErrorRemoteRegistered
            // 
            resources.ApplyResources(this.lblErrorRemoteRegistered, "lblErrorRemoteRegistered");
            this.lblErrorRemoteRegistered.Name = "lblErrorRemoteRegistered";
            // 
            // RegisterWizard
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.wizardControl1);
            this.Name = "RegisterWizard";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.RegisterWizard_FormClosed);
            this.Load += new System.EventHandler(this.RegisterWizard_Load);
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl1)).EndInit();
            this.pageButtonPress.ResumeLayout(false);
            this.pageButtonPress.PerformLayout();
            this.pageRegister.ResumeLayout(false);
            this.pageRegister.PerformLayout();
            this.pageError.ResumeLayout(false);
            this.pageError.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Threading.CancellationTokenSource cancellationTokenSource = new System.Threading.CancellationTokenSource();
        private AeroWizard.WizardControl wizardControl1;
        private AeroWizard.WizardPage pageButtonPress;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ListBox listBox1;
        private AeroWizard.WizardPage pageRegister;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label label1;
        private AeroWizard.WizardPage pageDone;
        private AeroWizard.WizardPage pageError;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblErrorRemoteRegistered;
    }
}
