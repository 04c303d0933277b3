namespace Quarolix.KeyCab
{
    partial class CheckOutWizard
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
            System.Windows.Forms.Label label1;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckOutWizard));
            this.wizardControl1 = new AeroWizard.WizardControl();
            this.pageSelectGroups = new AeroWizard.WizardPage();
            this.lblErrorUnknown = new System.Windows.Forms.Label();
            this.lblErrorBlocked = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.progressBar2 = new System.Windows.Forms.ProgressBar();
            this.groupCheckList = new System.Windows.Forms.CheckedListBox();
            this.pageButtonPress = new AeroWizard.WizardPage();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.pageDownloadKeys = new AeroWizard.WizardPage();
            this.progressBar3 = new System.Windows.Forms.ProgressBar();
            this.pageTransferKeys = new AeroWizard.WizardPage();
            this.progressBarTransfer = new System.Windows.Forms.ProgressBar();
            this.label5 = new System.Windows.Forms.Label();
            this.pageDone = new AeroWizard.WizardPage();
            this.pageErrorCheckin = new AeroWizard.WizardPage();
            this.label3 = new System.Windows.Forms.Label();
            this.pageError = new AeroWizard.WizardPage();
            this.pageFirmwareUpdate = new AeroWizard.WizardPage();
            this.progressBar4 = new System.Windows.Forms.ProgressBar();
            this.btnSelectNoGroups = new BetterLinkLabel();
            this.btnSelectAllGroups = new BetterLinkLabel();
            this.lblNext = new System.Windows.Forms.Label();
            this.lblCancel = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label4 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label6 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl1)).BeginInit();
            this.pageSelectGroups.SuspendLayout();
            this.pageButtonPress.SuspendLayout();
            this.pageDownloadKeys.SuspendLayout();
            this.pageTransferKeys.SuspendLayout();
            this.pageErrorCheckin.SuspendLayout();
            this.pageFirmwareUpdate.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label4
            // 
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            // 
            // label6
            // 
            resources.ApplyResources(label6, "label6");
            label6.Name = "label6";
            // 
            // wizardControl1
            // 
            resources.ApplyResources(this.wizardControl1, "wizardControl1");
            this.wizardControl1.Name = "wizardControl1";
            this.wizardControl1.Pages.Add(this.pageSelectGroups);
            this.wizardControl1.Pages.Add(this.pageButtonPress);
            this.wizardControl1.Pages.Add(this.pageErrorCheckin);
            this.wizardControl1.Pages.Add(this.pageDownloadKeys);
            this.wizardControl1.Pages.Add(this.pageTransferKeys);
            this.wizardControl1.Pages.Add(this.pageDone);
            this.wizardControl1.Pages.Add(this.pageError);
            this.wizardControl1.Pages.Add(this.pageFirmwareUpdate);
            this.wizardControl1.Cancelling += new System.ComponentModel.CancelEventHandler(this.wizardControl1_Cancelling);
            // 
            // pageSelectGroups
            // 
            this.pageSelectGroups.AllowBack = false;
            this.pageSelectGroups.Controls.Add(this.lblNext);
            this.pageSelectGroups.Controls.Add(this.lblErrorUnknown);
            this.pageSelectGroups.Controls.Add(this.lblErrorBlocked);
            this.pageSelectGroups.Controls.Add(this.label2);
            this.pageSelectGroups.Controls.Add(this.progressBar2);
            this.pageSelectGroups.Controls.Add(this.btnSelectNoGroups);
            this.pageSelectGroups.Controls.Add(this.btnSelectAllGroups);
            this.pageSelectGroups.Controls.Add(this.groupCheckList);
            this.pageSelectGroups.Name = "pageSelectGroups";
            this.pageSelectGroups.NextPage = this.pageButtonPress;
            resources.ApplyResources(this.pageSelectGroups, "pageSelectGroups");
            this.pageSelectGroups.Commit += new System.EventHandler<AeroWizard.WizardPageConfirmEventArgs>(this.pageSelectGroups_Commit);
            this.pageSelectGroups.Initialize += new System.EventHandler<AeroWizard.WizardPageInitEventArgs>(this.pageSelectGroups_Initialize);
            // 
            // lblErrorUnknown
            // 
            resources.ApplyResources(this.lblErrorUnknown, "lblErrorUnknown");
            this.lblErrorUnknown.Name = "lblErrorUnknown";
            // 
            // lblErrorBlocked
            // 
            resources.ApplyResources(this.lblErrorBlocked, "lblErrorBlocked");
            this.lblErrorBlocked.Name = "lblErrorBlocked";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // progressBar2
            // 
            resources.ApplyResources(this.progressBar2, "progressBar2");
            this.progressBar2.Name = "progressBar2";
            this.progressBar2.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // groupCheckList
            // 
            this.groupCheckList.CheckOnClick = true;
            this.groupCheckList.FormattingEnabled = true;
            resources.ApplyResources(this.groupCheckList, "groupCheckList");
            this.groupCheckList.Name = "groupCheckList";
            // 
            // pageButtonPress
            // 
            this.pageButtonPress.AllowBack = false;
            this.pageButtonPress.AllowNext = false;
            this.pageButtonPress.Controls.Add(this.progressBar1);
            this.pageButtonPress.Controls.Add(label1);
            this.pageButtonPress.Name = "pageButtonPress";
            this.pageButtonPress.NextPage = this.pageDownloadKeys;
            resources.ApplyResources(this.pageButtonPress, "pageButtonPress");
            this.pageButtonPress.Initialize += new System.EventHandler<AeroWizard.WizardPageInitEventArgs>(this.pageButtonPress_Initialize);
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // pageDownloadKeys
            // 
            this.pageDownloadKeys.AllowBack = false;
            this.pageDownloadKeys.AllowNext = false;
            this.pageDownloadKeys.Controls.Add(this.progressBar3);
            this.pageDownloadKeys.Controls.Add(label4);
            this.pageDownloadKeys.Name = "pageDownloadKeys";
            this.pageDownloadKeys.NextPage = this.pageTransferKeys;
            resources.ApplyResources(this.pageDownloadKeys, "pageDownloadKeys");
            // 
            // progressBar3
            // 
            resources.ApplyResources(this.progressBar3, "progressBar3");
            this.progressBar3.Name = "progressBar3";
            this.progressBar3.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // pageTransferKeys
            // 
            this.pageTransferKeys.AllowBack = false;
            this.pageTransferKeys.AllowNext = false;
            this.pageTransferKeys.Controls.Add(this.progressBarTransfer);
            this.pageTransferKeys.Controls.Add(this.label5);
            this.pageTransferKeys.Name = "pageTransferKeys";
            this.pageTransferKeys.NextPage = this.pageDone;
            resources.ApplyResources(this.pageTransferKeys, "pageTransferKeys");
            // 
            // progressBarTransfer
            // 
            resources.ApplyResources(this.progressBarTransfer, "progressBarTransfer");
            this.progressBarTransfer.Name = "progressBarTransfer";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // pageDone
            // 
            this.pageDone.AllowBack = false;
            this.pageDone.AllowCancel = false;
            this.pageDone.IsFinishPage = true;
            this.pageDone.Name = "pageDone";
            resources.ApplyResources(this.pageDone, "pageDone");
            // 
            // pageErrorCheckin
            // 
            this.pageErrorCheckin.AllowBack = false;
            this.pageErrorCheckin.Controls.Add(this.label3);
            this.pageErrorCheckin.Name = "pageErrorCheckin";
            this.pageErrorCheckin.ShowNext = false;
            resources.ApplyResources(this.pageErrorCheckin, "pageErrorCheckin");
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // pageError
            // 
            this.pageError.AllowBack = false;
            this.pageError.IsFinishPage = true;
            this.pageError.Name = "pageError";
            this.pageError.ShowNext = false;
            resources.ApplyResources(this.pageError, "pageError");
            // 
            // pageFirmwareUpdate
            // 
            this.pageFirmwareUpdate.AllowBack = false;
            this.pageFirmwareUpdate.AllowNext = false;
            this.pageFirmwareUpdate.Controls.Add(this.progressBar4);
            this.pageFirmwareUpdate.Controls.Add(label6);
            this.pageFirmwareUpdate.Name = "pageFirmwareUpdate";
            resources.ApplyResources(this.pageFirmwareUpdate, "pageFirmwareUpdate");
            // 
            // progressBar4
            // 
            resources.ApplyResources(this.progressBar4, "progressBar4");
            this.progressBar4.Name = "progressBar4";
            this.progressBar4.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // btnSelectNoGroups
            // 
            this.btnSelectNoGroups.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(7)))), ((int)(((byte)(74)))), ((int)(((byte)(229)))));
            resources.ApplyResources(this.btnSelectNoGroups, "btnSelectNoGroups");
            this.btnSelectNoGroups.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.btnSelectNoGroups.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(28)))), ((int)(((byte)(85)))));
            this.btnSelectNoGroups.Name = "btnSelectNoGroups";
            this.btnSelectNoGroups.TabStop = true;
            this.btnSelectNoGroups.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnSelectNoGroups_LinkClicked);
            // 
            // btnSelectAllGroups
            // 
            this.btnSelectAllGroups.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(7)))), ((int)(((byte)(74)))), ((int)(((byte)(229)))));
            resources.ApplyResources(this.btnSelectAllGroups, "btnSelectAllGroups");
            this.btnSelectAllGroups.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.btnSelectAllGroups.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(21)))), ((int)(((byte)(28)))), ((int)(((byte)(85)))));
            this.btnSelectAllGroups.Name = "btnSelectAllGroups";
            this.btnSelectAllGroups.TabStop = true;
            this.btnSelectAllGroups.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnSelectAllGroups_LinkClicked);
            // 
            // lblNext
            // 
            resources.ApplyResources(this.lblNext, "lblNext");
            this.lblNext.Name = "lblNext";
            // 
            // lblCancel
            // 
            resources.ApplyResources(this.lblCancel, "lblCancel");
            this.lblCancel.Name = "lblCancel";
            // 
            // CheckOutWizard
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblCancel);
            this.Controls.Add(this.wizardControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "CheckOutWizard";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CheckOutWizard_FormClosed);
            this.Load += new System.EventHandler(this.CheckOutWizard_Load);
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl1)).EndInit();
            this.pageSelectGroups.ResumeLayout(false);
            this.pageSelectGroups.PerformLayout();
            this.pageButtonPress.ResumeLayout(false);
            this.pageButtonPress.PerformLayout();
            this.pageDownloadKeys.ResumeLayout(false);
            this.pageDownloadKeys.PerformLayout();
            this.pageTransferKeys.ResumeLayout(false);
            this.pageTransferKeys.PerformLayout();
            this.pageErrorCheckin.ResumeLayout(false);
            this.pageErrorCheckin.PerformLayout();
            this.pageFirmwareUpdate.ResumeLayout(false);
            this.pageFirmwareUpdate.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private AeroWizard.WizardControl wizardControl1;
        private System.Windows.Forms.ProgressBar progressBar1;
        private AeroWizard.WizardPage pageSelectGroups;
        private System.Windows.Forms.CheckedListBox groupCheckList;
        private System.Windows.Forms.ProgressBar progressBar2;
        private System.Windows.Forms.Label label2;
        private BetterLinkLabel btnSelectNoGroups;
        private BetterLinkLabel btnSelectAllGroups;
        private AeroWizard.WizardPage pageErrorCheckin;
        private System.Windows.Forms.Label label3;
        private AeroWizard.WizardPage pageDownloadKeys;
        private System.Windows.Forms.ProgressBar progressBar3;
        private AeroWizard.WizardPage pageButtonPress;
        private AeroWizard.WizardPage pageTransferKeys;
        private System.Windows.Forms.ProgressBar progressBarTransfer;
        private System.Windows.Forms.Label label5;
        private AeroWizard.WizardPage pageDone;
        private AeroWizard.WizardPage pageError;
        private AeroWizard.WizardPage pageFirmwareUpdate;
        private System.Windows.Forms.ProgressBar progressBar4;
        private System.Windows.Forms.Label lblErrorBlocked;
        private System.Windows.Forms.Label lblErrorUnknown;
        private System.Windows.Forms.Label lblNext;
        private System.Windows.Forms.Label lblCancel;
    }
}
