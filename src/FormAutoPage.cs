/*
 * Dialog for choosing the auto page-turn interval in seconds. The constructor loads the shared
 * static FormView.autoPageInterval into a spinner, and the start button writes the spinner value
 * back to that field before closing with OK. Cancel closes without touching the field.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ComicBrowser
{
	/// <summary>
	/// 自動ページめくりの間隔
	/// </summary>
	public class FormAutoPage : System.Windows.Forms.Form
	{
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown updownInterval;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;

		public FormAutoPage()
		{
			InitializeComponent();

			/// 現在の間隔
			decimal interval = (decimal)FormView.autoPageInterval;
			// The spinner's decimal limits have scale 1, so it accepts 0.6 to 29.9 in steps of
			// 0.1. Setting Value out of range would throw, so a stored 45 or 0 is replaced by 3
			// first.
			if(interval < this.updownInterval.Minimum || this.updownInterval.Maximum < interval){
				interval = 3;
			}
			this.updownInterval.Value = interval;
		}

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// </summary>
		private void InitializeComponent()
		{
            this.label1 = new System.Windows.Forms.Label();
            this.updownInterval = new System.Windows.Forms.NumericUpDown();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.updownInterval)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(136, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "ページをめくる間隔（秒）";
            // 
            // updownInterval
            // 
            this.updownInterval.DecimalPlaces = 1;
            this.updownInterval.Increment = new System.Decimal(new int[] {
                                                                             1,
                                                                             0,
                                                                             0,
                                                                             65536});
            this.updownInterval.Location = new System.Drawing.Point(160, 16);
            this.updownInterval.Maximum = new System.Decimal(new int[] {
                                                                           299,
                                                                           0,
                                                                           0,
                                                                           65536});
            this.updownInterval.Minimum = new System.Decimal(new int[] {
                                                                           6,
                                                                           0,
                                                                           0,
                                                                           65536});
            this.updownInterval.Name = "updownInterval";
            this.updownInterval.Size = new System.Drawing.Size(56, 19);
            this.updownInterval.TabIndex = 1;
            // 
            // buttonOK
            // 
            this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonOK.Location = new System.Drawing.Point(48, 56);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(80, 24);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "開始";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonCancel.Location = new System.Drawing.Point(136, 56);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(80, 24);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "キャンセル";
            // 
            // FormAutoPage
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(232, 92);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.updownInterval);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAutoPage";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "自動ページめくり";
            ((System.ComponentModel.ISupportInitialize)(this.updownInterval)).EndInit();
            this.ResumeLayout(false);
        }

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// The field is written before DialogResult is set, so a caller that sees OK already
			// finds the new value, for example 2.5f.
			FormView.autoPageInterval = (float)this.updownInterval.Value;
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
	}
}
