namespace Quarolix.KeyCab
{
    partial class UpdateDongleWizard
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateDongleWizard));
            this.wizardControl1 = new AeroWizard.WizardControl();
            this.instructionPage = new AeroWizard.WizardPage();
            this.label1 = new System.Windows.Forms.Label();
            this.updatePage = new AeroWizard.WizardPage();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.completedPage = new AeroWizard.WizardPage();
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl1)).BeginInit();
            this.instructionPage.SuspendLayout();
            this.updatePage.SuspendLayout();
            this.SuspendLayout();
            // 
            // wizardControl1
            // 
            resources.ApplyResources(this.wizardControl1, "wizardControl1");
            this.wizardControl1.Name = "wizardControl1";
            this.wizardControl1.Pages.Add(this.instructionPage);
            this.wizardControl1.Pages.Add(this.updatePage);
            this.wizardControl1.Pages.Add(this.completedPage);
            // 
            // instructionPage
            // 
            resources.ApplyResources(this.instructionPage, "instructionPage");
            this.instructionPage.Controls.Add(this.label1);
            this.instructionPage.HelpText = "";
            this.instructionPage.Name = "instructionPage";
            this.instructionPage.NextPage = this.updatePage;
            this.instructionPage.Initialize += new System.EventHandler<AeroWizard.WizardPageInitEventArgs>(this.instructionPage_Initialize);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // updatePage
            // 
            resources.ApplyResources(this.updatePage, "updatePage");
            this.updatePage.AllowBack = false;
            this.updatePage.AllowNext = false;
            this.updatePage.Controls.Add(this.progressBar1);
            this.updatePage.Name = "updatePage";
            this.updatePage.NextPage = this.completedPage;
            this.updatePage.Initialize += new System.EventHandler<AeroWizard.WizardPageInitEventArgs>(this.updatePage_Initialize);
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Name = "progressBar1";
            // 
            // completedPage
            // 
            resources.ApplyResources(this.completedPage, "completedPage");
            this.completedPage.AllowBack = false;
            this.completedPage.AllowCancel = false;
            this.completedPage.IsFinishPage = true;
            this.completedPage.Name = "completedPage";
            // 
            // UpdateDongleWizard
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.wizardControl1);
            this.Name = "UpdateDongleWizard";
            this.Load += new System.EventHandler(this.UpdateDongleWizard_Load);
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl1)).EndInit();
            this.instructionPage.ResumeLayout(false);
            this.instructionPage.PerformLayout();
            this.updatePage.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private AeroWizard.WizardControl wizardControl1;
        private AeroWizard.WizardPage instructionPage;
        private System.Windows.Forms.Label label1;
        private AeroWizard.WizardPage updatePage;
        private AeroWizard.WizardPage completedPage;
        private System.Windows.Forms.ProgressBar progressBar1;
    }
}
