namespace Braranex.Aves.RemoteTasks.LegacyTools.Forms
{
    partial class TestForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button UseSelectedAvesBtn;
        private System.Windows.Forms.ListView ProcsList;
        private System.Windows.Forms.GroupBox ProcessSelectionGroup;
        private System.Windows.Forms.LinkLabel UpdateProcsListLink;
        private System.Windows.Forms.RadioButton SimulateAbalRequestRadio;
        private System.Windows.Forms.RadioButton SelectProcessRadio;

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
            this.UseSelectedAvesBtn = new System.Windows.Forms.Button();
            this.ProcsList = new System.Windows.Forms.ListView();
            this.ProcessSelectionGroup = new System.Windows.Forms.GroupBox();
            this.UpdateProcsListLink = new System.Windows.Forms.LinkLabel();
            this.SimulateAbalRequestRadio = new System.Windows.Forms.RadioButton();
            this.SelectProcessRadio = new System.Windows.Forms.RadioButton();
            this.ProcessSelectionGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // UseSelectedAvesBtn
            // 
            this.UseSelectedAvesBtn.BackColor = System.Drawing.Color.Gold;
            this.UseSelectedAvesBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.UseSelectedAvesBtn.Location = new System.Drawing.Point(12, 225);
            this.UseSelectedAvesBtn.Name = "UseSelectedAvesBtn";
            this.UseSelectedAvesBtn.Size = new System.Drawing.Size(348, 35);
            this.UseSelectedAvesBtn.TabIndex = 1;
            this.UseSelectedAvesBtn.Text = "Usa l\'Aves selezionato";
            this.UseSelectedAvesBtn.UseVisualStyleBackColor = false;
            this.UseSelectedAvesBtn.Click += new System.EventHandler(this.UseSelectedAvesBtn_Click);
            // 
            // ProcsList
            // 
            this.ProcsList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ProcsList.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ProcsList.FullRowSelect = true;
            this.ProcsList.Location = new System.Drawing.Point(6, 19);
            this.ProcsList.Name = "ProcsList";
            this.ProcsList.Size = new System.Drawing.Size(299, 127);
            this.ProcsList.TabIndex = 0;
            this.ProcsList.UseCompatibleStateImageBehavior = false;
            this.ProcsList.View = System.Windows.Forms.View.List;
            // 
            // ProcessSelectionGroup
            // 
            this.ProcessSelectionGroup.Controls.Add(this.UpdateProcsListLink);
            this.ProcessSelectionGroup.Controls.Add(this.ProcsList);
            this.ProcessSelectionGroup.Location = new System.Drawing.Point(37, 55);
            this.ProcessSelectionGroup.Name = "ProcessSelectionGroup";
            this.ProcessSelectionGroup.Size = new System.Drawing.Size(311, 164);
            this.ProcessSelectionGroup.TabIndex = 0;
            this.ProcessSelectionGroup.TabStop = false;
            this.ProcessSelectionGroup.Text = "Processes";
            // 
            // UpdateProcsListLink
            // 
            this.UpdateProcsListLink.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.UpdateProcsListLink.AutoSize = true;
            this.UpdateProcsListLink.Location = new System.Drawing.Point(6, 147);
            this.UpdateProcsListLink.Name = "UpdateProcsListLink";
            this.UpdateProcsListLink.Size = new System.Drawing.Size(49, 13);
            this.UpdateProcsListLink.TabIndex = 1;
            this.UpdateProcsListLink.TabStop = true;
            this.UpdateProcsListLink.Text = "Aggiorna";
            this.UpdateProcsListLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.UpdateProcsListLink_LinkClicked);
            // 
            // SimulateAbalRequestRadio
            // 
            this.SimulateAbalRequestRadio.AutoSize = true;
            this.SimulateAbalRequestRadio.Location = new System.Drawing.Point(18, 9);
            this.SimulateAbalRequestRadio.Name = "SimulateAbalRequestRadio";
            this.SimulateAbalRequestRadio.Size = new System.Drawing.Size(132, 17);
            this.SimulateAbalRequestRadio.TabIndex = 2;
            this.SimulateAbalRequestRadio.Text = "Simula chiamata ABAL";
            this.SimulateAbalRequestRadio.UseVisualStyleBackColor = true;
            this.SimulateAbalRequestRadio.CheckedChanged += new System.EventHandler(this.SimulateAbalRequestRadio_CheckedChanged);
            // 
            // SelectProcessRadio
            // 
            this.SelectProcessRadio.AutoSize = true;
            this.SelectProcessRadio.Checked = true;
            this.SelectProcessRadio.Location = new System.Drawing.Point(18, 32);
            this.SelectProcessRadio.Name = "SelectProcessRadio";
            this.SelectProcessRadio.Size = new System.Drawing.Size(241, 17);
            this.SelectProcessRadio.TabIndex = 3;
            this.SelectProcessRadio.TabStop = true;
            this.SelectProcessRadio.Text = "Seleziona il processo da utilizzare come padre";
            this.SelectProcessRadio.UseVisualStyleBackColor = true;
            this.SelectProcessRadio.CheckedChanged += new System.EventHandler(this.SelectProcessRadio_CheckedChanged);
            // 
            // TestForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(372, 271);
            this.Controls.Add(this.SelectProcessRadio);
            this.Controls.Add(this.SimulateAbalRequestRadio);
            this.Controls.Add(this.ProcessSelectionGroup);
            this.Controls.Add(this.UseSelectedAvesBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TestForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "VisualizzaDoc - Test mode";
            this.Load += new System.EventHandler(this.TestForm_Load);
            this.ProcessSelectionGroup.ResumeLayout(false);
            this.ProcessSelectionGroup.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
