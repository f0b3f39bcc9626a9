/*
 * Dialog for jumping to a page. The constructor limits the spinner to the list's image count and
 * preselects the current page. The OK button stores the choice in the shared static
 * FormView.goPageN before closing with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ComicBrowser
{
	/// <summary>
	/// ページ指定
	/// </summary>
	public class FormGoPageN : System.Windows.Forms.Form
	{
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown updownPage;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;

		public FormGoPageN(myImageList ImageList)
		{
			InitializeComponent();

			/// ページは１から画像数まで
			this.updownPage.Maximum = ImageList.GetCount();
			// Pages are shown one-based while list positions are zero-based, so position 4 appears
			// as page 5.
			this.updownPage.Value = ImageList.GetCurrentPosition() + 1;
			this.label1.Text = "ページ (1～" + ImageList.GetCount().ToString() + ")";
		}

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// </summary>
		private void InitializeComponent()
		{
            this.label1 = new System.Windows.Forms.Label();
            this.updownPage = new System.Windows.Forms.NumericUpDown();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.updownPage)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 16);
            this.label1.TabIndex = 0;
            // 
            // updownPage
            // 
            this.updownPage.Location = new System.Drawing.Point(144, 16);
            this.updownPage.Minimum = new System.Decimal(new int[] {
                                                                       1,
                                                                       0,
                                                                       0,
                                                                       0});
            this.updownPage.Name = "updownPage";
            this.updownPage.Size = new System.Drawing.Size(72, 19);
            this.updownPage.TabIndex = 1;
            // 
            // buttonOK
            // 
            this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonOK.Location = new System.Drawing.Point(48, 56);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(80, 24);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "移動";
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
            // FormGoPageN
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(232, 92);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.updownPage);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormGoPageN";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ページ指定";
            ((System.ComponentModel.ISupportInitialize)(this.updownPage)).EndInit();
            this.ResumeLayout(false);
        }

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// Converts back to a zero-based position, so page 5 is stored as 4.
			FormView.goPageN = (int)this.updownPage.Value - 1;
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
	}
}
