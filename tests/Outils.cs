using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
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
			Copie(Bin + "Travail", sDossier);
			Quatevia.Commun.ParametrageRepertoire.Properties.Settings.Default.RepertoireTravail = sDossier;
			new QUATEVIA.API.PP.UTILS.BD.AccesBD();
			return sDossier;
		}

		static void Copie(string sSource, string sCible)
		{
			Directory.CreateDirectory(sCible);
			foreach (string f in Directory.GetFiles(sSource))
				File.Copy(f, Path.Combine(sCible, Path.GetFileName(f)));
			foreach (string d in Directory.GetDirectories(sSource))
				Copie(d, Path.Combine(sCible, Path.GetFileName(d)));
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
		private readonly Timer minuterie = new Timer();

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
					Textes.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f));
					f.DialogResult = Reponse;
				}
			};
			minuterie.Start();
		}

		public void Dispose()
		{
			minuterie.Dispose();
			Outils.FermeTout();
		}
	}
}
