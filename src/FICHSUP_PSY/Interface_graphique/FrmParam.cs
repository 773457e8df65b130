/*
 * Edits the work folder and backup folder kept in the shared directory settings, plus this
 * program's startup flag. The constructor fills the fields from the saved values. Valider copies
 * the old work folder when needed, saves all three values and closes with OK. Annuler or Escape
 * closes with Cancel.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Quatevia.Commun.ParametrageRepertoire;

namespace FICHSUP_PSY.Interface_graphique
{
	/// <summary>
	/// Paramètres : répertoire de travail, répertoire de sauvegarde des archives envoyées, et
	/// affichage de cette fenêtre au démarrage. Ils sont enregistrés à la validation et lus au
	/// démarrage suivant.
	/// </summary>
	public class FrmParam : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblTravail;
		private System.Windows.Forms.Label lblSauvegarde;
		private System.Windows.Forms.TextBox tbTravail;
		private System.Windows.Forms.TextBox tbSauvegarde;
		private System.Windows.Forms.CheckBox chkAfficheParam;
		private System.Windows.Forms.Button btnValider;
		private System.Windows.Forms.Button btnAnnuler;

		public FrmParam()
		{
			InitializeComponent();
			tbTravail.Text = Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.RepertoireTravail;
			tbSauvegarde.Text = Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.RepertoireSauvegarde;
			chkAfficheParam.Checked = FICHSUP_PSY.Properties.Settings.Default.AfficheParam;
		}

		private void InitializeComponent()
		{
			this.lblTravail = new System.Windows.Forms.Label();
			this.lblSauvegarde = new System.Windows.Forms.Label();
			this.tbTravail = new System.Windows.Forms.TextBox();
			this.tbSauvegarde = new System.Windows.Forms.TextBox();
			this.chkAfficheParam = new System.Windows.Forms.CheckBox();
			this.btnValider = new System.Windows.Forms.Button();
			this.btnAnnuler = new System.Windows.Forms.Button();
			this.lblTravail.Location = new System.Drawing.Point(16, 16);
			this.lblTravail.Size = new System.Drawing.Size(160, 20);
			this.lblTravail.Text = "Répertoire de travail :";
			this.tbTravail.Location = new System.Drawing.Point(176, 16);
			this.tbTravail.Size = new System.Drawing.Size(360, 20);
			this.lblSauvegarde.Location = new System.Drawing.Point(16, 48);
			this.lblSauvegarde.Size = new System.Drawing.Size(160, 20);
			this.lblSauvegarde.Text = "Répertoire de sauvegarde :";
			this.tbSauvegarde.Location = new System.Drawing.Point(176, 48);
			this.tbSauvegarde.Size = new System.Drawing.Size(360, 20);
			this.chkAfficheParam.Location = new System.Drawing.Point(16, 80);
			this.chkAfficheParam.Size = new System.Drawing.Size(360, 24);
			this.chkAfficheParam.Text = "Afficher les paramètres au démarrage";
			this.btnValider.Location = new System.Drawing.Point(376, 120);
			this.btnValider.Text = "Valider";
			this.btnValider.Click += new System.EventHandler(this.btnValider_Click);
			this.btnAnnuler.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnAnnuler.Location = new System.Drawing.Point(461, 120);
			this.btnAnnuler.Text = "Annuler";
			this.btnAnnuler.Click += new System.EventHandler(this.btnAnnuler_Click);
			this.AcceptButton = this.btnValider;
			this.CancelButton = this.btnAnnuler;
			this.ClientSize = new System.Drawing.Size(552, 160);
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblTravail, this.tbTravail, this.lblSauvegarde, this.tbSauvegarde, this.chkAfficheParam, this.btnValider, this.btnAnnuler });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Paramètres";
		}

		/// <summary>
		/// Enregistre les trois paramètres. Un nouveau répertoire de travail encore vide reçoit
		/// une copie de l'actuel, pour que le démarrage suivant y trouve ses fichiers.
		/// </summary>
		private void btnValider_Click(object sender, System.EventArgs e)
		{
			try
			{
				string sAncien = Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.RepertoireTravail;
				string sNouveau = tbTravail.Text.Trim();
				// Copy only when the folder changes, the old one exists and the new one is missing
				// or empty. From C:\A to a missing D:\B everything is copied, but a D:\B already
				// holding a file is simply adopted, so files already in the new folder are not
				// overwritten.
				if (sNouveau != sAncien && Directory.Exists(sAncien) && (!Directory.Exists(sNouveau) || Directory.GetFileSystemEntries(sNouveau).Length == 0))
					ParamRepertoire.CopierVersRepertoire(sAncien, sNouveau);
				Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.RepertoireTravail = sNouveau;
				Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.RepertoireSauvegarde = tbSauvegarde.Text.Trim();
				Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.Save();
				FICHSUP_PSY.Classe.Util.SaveAfficheParam(chkAfficheParam.Checked);
				DialogResult = DialogResult.OK;
				Close();
			}
			catch (System.Exception ex)
			{
				// The copy runs before any setting is assigned, so a failure there leaves the
				// saved settings unchanged and keeps the dialog open for correction.
				MessageBox.Show(ex.Message, "Paramètres", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void btnAnnuler_Click(object sender, System.EventArgs e)
		{
			Close();
		}
	}
}
