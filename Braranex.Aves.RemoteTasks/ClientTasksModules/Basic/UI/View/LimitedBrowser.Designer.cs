namespace Braranex.Aves.RemoteTasks.ClientTasksModules.Basic.UI.View
{
    partial class LimitedBrowser
    {
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public System.Windows.Forms.WebBrowser myBrowser;
        public System.Windows.Forms.ToolStrip Toolbar1;
        public System.Windows.Forms.ToolStripButton BackField;
        public System.Windows.Forms.ToolStripButton forwardField;
        public System.Windows.Forms.ToolStripButton stopField;
        public System.Windows.Forms.ToolStripButton refreshField;
        public System.Windows.Forms.ToolStripButton homeField;
        public System.Windows.Forms.ToolStripButton printField;

        /// <summary>
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.myBrowser = new System.Windows.Forms.WebBrowser();
            this.Toolbar1 = new System.Windows.Forms.ToolStrip();
            this.BackField = new System.Windows.Forms.ToolStripButton();
            this.forwardField = new System.Windows.Forms.ToolStripButton();
            this.stopField = new System.Windows.Forms.ToolStripButton();
            this.refreshField = new System.Windows.Forms.ToolStripButton();
            this.homeField = new System.Windows.Forms.ToolStripButton();
            this.printField = new System.Windows.Forms.ToolStripButton();
            this.Toolbar1.SuspendLayout();
            this.SuspendLayout();

            this.myBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.myBrowser.Location = new System.Drawing.Point(0, 42);
            this.myBrowser.Name = "myBrowser";
            this.myBrowser.Size = new System.Drawing.Size(737, 335);
            this.myBrowser.TabIndex = 4;
            this.myBrowser.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.myBrowser_DocumentCompleted);

            this.Toolbar1.CanOverflow = false;
            this.Toolbar1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.BackField,
            this.forwardField,
            this.stopField,
            this.refreshField,
            this.homeField,
            this.printField});
            this.Toolbar1.Location = new System.Drawing.Point(0, 0);
            this.Toolbar1.Name = "Toolbar1";
            this.Toolbar1.Size = new System.Drawing.Size(737, 42);
            this.Toolbar1.TabIndex = 3;

            this.BackField.AutoSize = false;
            this.BackField.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.BackField.Name = "BackField";
            this.BackField.Size = new System.Drawing.Size(111, 39);
            this.BackField.Text = "Indietro         ";
            this.BackField.ToolTipText = "Vai alla pagina precedente";
            this.BackField.Click += new System.EventHandler(this.BackField_Click);

            this.forwardField.AutoSize = false;
            this.forwardField.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.forwardField.Name = "forwardField";
            this.forwardField.Size = new System.Drawing.Size(111, 39);
            this.forwardField.Text = "Avanti           ";
            this.forwardField.ToolTipText = "Vai alla pagina successiva";
            this.forwardField.Click += new System.EventHandler(this.forwardField_Click);

            this.stopField.AutoSize = false;
            this.stopField.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.stopField.Name = "stopField";
            this.stopField.Size = new System.Drawing.Size(111, 39);
            this.stopField.Text = "Stop              ";
            this.stopField.ToolTipText = "Interrompi il caricamento della pagina";
            this.stopField.Click += new System.EventHandler(this.stopField_Click);

            this.refreshField.AutoSize = false;
            this.refreshField.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.refreshField.Name = "refreshField";
            this.refreshField.Size = new System.Drawing.Size(111, 39);
            this.refreshField.Text = "Aggiorna        ";
            this.refreshField.ToolTipText = "Ricarica la pagina";
            this.refreshField.Click += new System.EventHandler(this.refreshField_Click);

            this.homeField.AutoSize = false;
            this.homeField.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.homeField.Name = "homeField";
            this.homeField.Size = new System.Drawing.Size(0, 39);
            this.homeField.Text = "Home             ";
            this.homeField.ToolTipText = "Vai alla home page";

            this.printField.AutoSize = false;
            this.printField.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.printField.Name = "printField";
            this.printField.Size = new System.Drawing.Size(111, 39);
            this.printField.Text = "Stampa          ";
            this.printField.ToolTipText = "Stampa la pagina corrente";
            this.printField.Click += new System.EventHandler(this.printField_Click);

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(737, 377);
            this.Controls.Add(this.myBrowser);
            this.Controls.Add(this.Toolbar1);
            this.Name = "LimitedBrowser";
            this.Text = "LimitedBrowser";
            this.Toolbar1.ResumeLayout(false);
            this.Toolbar1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion


    }
}
