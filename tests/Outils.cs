using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FICHSUP_PSY.Tests
{
	/// <summary>
	/// What the tests share: a fresh copy of the shipped work folder for each test, reflection on
	/// the forms' private members, and the closing of the forms left open.
	/// </summary>
	static class Outils
	{
		public static readonly string Bin = Path.GetDirectoryName(typeof(Outils).Assembly.Location) + "/";

		/// <summary>
		/// Copies the shipped work folder into a new temporary folder and makes it the program's
		/// work folder; returns it, ending with '/'.
		/// </summary>
		public static string Travail()
		{
			string sDossier = Path.Combine(Path.GetTempPath(), "fichsup-" + Guid.NewGuid().ToString("N")) + "/";
			Quatevia.Commun.ParametrageRepertoire.ParamRepertoire.CopierVersRepertoire(Bin + "Travail", sDossier);
			Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.RepertoireTravail = sDossier;
			new QUATEVIA.API.PP.UTILS.BD.AccesBD();
			return sDossier;
		}

		/// <summary>
		/// Runs a test's windows on a thread of their own, so that what they leave in its message
		/// queue (Application.Exit's quit message) stays there; rethrows what the test threw.
		/// </summary>
		public static void Ecran(Action test)
		{
			Exception erreur = null;
			Thread fil = new Thread(delegate ()
			{
				try
				{
					test();
				}
				catch (Exception e)
				{
					erreur = e;
				}
				finally
				{
					FermeTout();
				}
			});
			fil.SetApartmentState(ApartmentState.STA);
			fil.Start();
			fil.Join();
			if (erreur != null)
				throw new Exception(erreur.Message, erreur);
		}

		/// <summary>
		/// Starts the main window as Main does and lets it load.
		/// </summary>
		public static Form1 Demarre()
		{
			Form1 f = new Form1();
			f.Show();
			Attend();
			return f;
		}

		/// <summary>
		/// Runs ouvre, which opens a modal window of type T, and pendant on that window once it is
		/// shown, inside its modal loop; the window is closed after pendant if still open.
		/// </summary>
		public static T Modale<T>(Action ouvre, Action<T> pendant) where T : Form
		{
			T trouvee = null;
			Exception erreur = null;
			System.Windows.Forms.Timer minuterie = new System.Windows.Forms.Timer();
			minuterie.Interval = 50;
			minuterie.Tick += delegate
			{
				T f = (T)Ouvertes().Find(x => x is T && x.Visible);
				if (f == null || trouvee != null)
					return;
				trouvee = f;
				minuterie.Stop();
				try
				{
					pendant(f);
				}
				catch (Exception e)
				{
					erreur = e;
				}
				if (!f.IsDisposed)
					f.Close();
			};
			minuterie.Start();
			ouvre();
			minuterie.Dispose();
			if (erreur != null)
				throw new Exception(erreur.Message, erreur);
			Assert.NotNull(trouvee);
			return trouvee;
		}

		/// <summary>
		/// Raises a control's event as the user's action does, through its protected On... method.
		/// </summary>
		public static void Declenche(Control c, string sMethode)
		{
			Appelle(c, sMethode, EventArgs.Empty);
			Attend();
		}

		/// <summary>
		/// A value of the base, read through the program's access class.
		/// </summary>
		public static string Valeur(string sRequete)
		{
			return Convert.ToString(new QUATEVIA.API.PP.UTILS.BD.AccesBD().doREQ_SEL(sRequete));
		}

		public static object Appelle(object o, string sMethode, params object[] tArgs)
		{
			try
			{
				return o.GetType().GetMethod(sMethode, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, tArgs);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		public static T Champ<T>(object o, string sChamp)
		{
			return (T)o.GetType().GetField(sChamp, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
		}

		/// <summary>
		/// Lets the windows process their pending events.
		/// </summary>
		public static void Attend()
		{
			for (int i = 0; i < 5; i++)
				Application.DoEvents();
		}

		public static List<Form> Ouvertes()
		{
			List<Form> l = new List<Form>();
			foreach (Form f in Application.OpenForms)
				l.Add(f);
			return l;
		}

		public static void FermeTout()
		{
			foreach (Form f in Ouvertes())
				f.Dispose();
		}
	}

	/// <summary>
	/// Answers the message boxes that the code opens on this thread, and keeps their texts.
	/// </summary>
	sealed class Boites : IDisposable
	{
		public readonly List<string> Textes = new List<string>();
		public DialogResult Reponse;
		public readonly List<string> Titres = new List<string>();
		private readonly System.Windows.Forms.Timer minuterie = new System.Windows.Forms.Timer();

		public Boites(DialogResult reponse)
		{
			Reponse = reponse;
			minuterie.Interval = 50;
			minuterie.Tick += delegate
			{
				foreach (Form f in Outils.Ouvertes())
				{
					if (f.GetType().Name != "MessageBoxForm" || !f.Visible)
						continue;
					Titres.Add(f.Text);
					Textes.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f));
					// The button giving the chosen answer (Mono names it, and gives No the result
					// Cancel), else the box's only one (OK).
					Button choisi = null;
					foreach (Control c in f.Controls)
						if (c is Button && (choisi == null || ((Button)c).DialogResult == Reponse || c.Text == Reponse.ToString()))
							choisi = (Button)c;
					choisi.PerformClick();
				}
			};
			minuterie.Start();
		}

		public void Dispose()
		{
			minuterie.Dispose();
		}
	}
}
