/*
 * Shows a fixed About dialog with the product name and version from the assembly information and
 * the folder passed by the caller. OK closes it with DialogResult.OK, as does Enter or Escape.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace nsApropos
{
	/// <summary>
	/// Fenêtre "A propos" : nom et version du produit, et dossier de l'application.
	/// </summary>
	public class Apropos : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblProduit;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Label lblDossier;
		private System.Windows.Forms.Button btnOK;

		public Apropos(string sPathApp)
		{
			InitializeComponent();
			lblProduit.Text = Application.ProductName;
			lblVersion.Text = "Version " + Application.ProductVersion;
			lblDossier.Text = sPathApp;
		}

		private void InitializeComponent()
		{
			this.lblProduit = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.lblDossier = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.lblProduit.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
			this.lblProduit.Location = new System.Drawing.Point(16, 16);
			this.lblProduit.Size = new System.Drawing.Size(328, 20);
			this.lblVersion.Location = new System.Drawing.Point(16, 44);
			this.lblVersion.Size = new System.Drawing.Size(328, 20);
			this.lblDossier.Location = new System.Drawing.Point(16, 72);
			this.lblDossier.Size = new System.Drawing.Size(328, 32);
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(264, 112);
			this.btnOK.Text = "OK";
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnOK;
			this.ClientSize = new System.Drawing.Size(360, 148);
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblProduit, this.lblVersion, this.lblDossier, this.btnOK });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "A propos";
		}
	}
}
