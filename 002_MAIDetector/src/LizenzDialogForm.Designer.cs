namespace MAIDetector
{
    partial class LizenzDialogForm
    {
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

        #region Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LizenzDialogForm));
            lblTitel = new Label();
            txtNachricht = new TextBox();
            lblEmail = new Label();
            txtEmail = new TextBox();
            btnOk = new Button();
            btnAbbrechen = new Button();
            btnWebseite = new Button();
            pictureBox1 = new PictureBox();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // lblTitel
            // 
            lblTitel.AutoSize = true;
            lblTitel.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            lblTitel.Location = new System.Drawing.Point(18, 14);
            lblTitel.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            lblTitel.Name = "lblTitel";
            lblTitel.Size = new System.Drawing.Size(147, 25);
            lblTitel.TabIndex = 0;
            lblTitel.Text = "Lizenzmeldung";
            // 
            // txtNachricht
            // 
            txtNachricht.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            txtNachricht.Location = new System.Drawing.Point(186, 64);
            txtNachricht.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            txtNachricht.Multiline = true;
            txtNachricht.Name = "txtNachricht";
            txtNachricht.ReadOnly = true;
            txtNachricht.ScrollBars = ScrollBars.Vertical;
            txtNachricht.Size = new System.Drawing.Size(466, 159);
            txtNachricht.TabIndex = 1;
            txtNachricht.TextAlign = HorizontalAlignment.Center;
            // 
            // lblEmail
            // 
            lblEmail.AutoSize = true;
            lblEmail.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblEmail.Location = new System.Drawing.Point(24, 242);
            lblEmail.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            lblEmail.Name = "lblEmail";
            lblEmail.Size = new System.Drawing.Size(118, 21);
            lblEmail.TabIndex = 2;
            lblEmail.Text = "E-Mail-Adresse:";
            // 
            // txtEmail
            // 
            txtEmail.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            txtEmail.Location = new System.Drawing.Point(186, 238);
            txtEmail.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            txtEmail.Name = "txtEmail";
            txtEmail.Size = new System.Drawing.Size(466, 29);
            txtEmail.TabIndex = 3;
            // 
            // btnOk
            // 
            btnOk.Font = new System.Drawing.Font("Segoe UI", 12F);
            btnOk.Location = new System.Drawing.Point(369, 298);
            btnOk.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            btnOk.Name = "btnOk";
            btnOk.Size = new System.Drawing.Size(129, 43);
            btnOk.TabIndex = 4;
            btnOk.Text = "OK";
            btnOk.UseVisualStyleBackColor = true;
            btnOk.Click += btnOk_Click;
            // 
            // btnAbbrechen
            // 
            btnAbbrechen.Font = new System.Drawing.Font("Segoe UI", 12F);
            btnAbbrechen.Location = new System.Drawing.Point(526, 298);
            btnAbbrechen.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            btnAbbrechen.Name = "btnAbbrechen";
            btnAbbrechen.Size = new System.Drawing.Size(129, 43);
            btnAbbrechen.TabIndex = 5;
            btnAbbrechen.Text = "Abbrechen";
            btnAbbrechen.UseVisualStyleBackColor = true;
            btnAbbrechen.Click += btnAbbrechen_Click;
            // 
            // btnWebseite
            // 
            btnWebseite.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            btnWebseite.Location = new System.Drawing.Point(24, 298);
            btnWebseite.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            btnWebseite.Name = "btnWebseite";
            btnWebseite.Size = new System.Drawing.Size(180, 43);
            btnWebseite.TabIndex = 6;
            btnWebseite.Text = "Webseite öffnen";
            btnWebseite.UseVisualStyleBackColor = true;
            btnWebseite.Click += btnWebseite_Click;
            // 
            // pictureBox1
            // 
            pictureBox1.Image = Properties.Resources.logo;
            pictureBox1.InitialImage = (System.Drawing.Image)resources.GetObject("pictureBox1.InitialImage");
            pictureBox1.Location = new System.Drawing.Point(24, 64);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(154, 159);
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox1.TabIndex = 7;
            pictureBox1.TabStop = false;
            // 
            // LizenzDialogForm
            // 
            AcceptButton = btnOk;
            AutoScaleDimensions = new System.Drawing.SizeF(9F, 21F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(672, 364);
            Controls.Add(pictureBox1);
            Controls.Add(btnWebseite);
            Controls.Add(btnAbbrechen);
            Controls.Add(btnOk);
            Controls.Add(txtEmail);
            Controls.Add(lblEmail);
            Controls.Add(txtNachricht);
            Controls.Add(lblTitel);
            Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "LizenzDialogForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Lizenzstatus";
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblTitel;
        private System.Windows.Forms.TextBox txtNachricht;
        private System.Windows.Forms.Label lblEmail;
        private System.Windows.Forms.TextBox txtEmail;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnAbbrechen;
        private System.Windows.Forms.Button btnWebseite;
        private PictureBox pictureBox1;
    }
}
