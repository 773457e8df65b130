using System.IO;

namespace Quatevia.Commun.ParametrageRepertoire
{
	/// <summary>
	/// Opérations sur les répertoires paramétrés.
	/// </summary>
	public class ParamRepertoire
	{
		/// <summary>
		/// Copie l'arborescence du répertoire source dans le répertoire cible, en créant les
		/// sous-répertoires manquants et en remplaçant les fichiers de même nom.
		/// </summary>
		public static void CopierVersRepertoire(string sSource, string sCible)
		{
			if (!Directory.Exists(sSource))
				throw new DirectoryNotFoundException("Le répertoire " + sSource + " n'existe pas.");
			Directory.CreateDirectory(sCible);
			foreach (string sFichier in Directory.GetFiles(sSource))
				File.Copy(sFichier, Path.Combine(sCible, Path.GetFileName(sFichier)), true);
			foreach (string sRep in Directory.GetDirectories(sSource))
				CopierVersRepertoire(sRep, Path.Combine(sCible, Path.GetFileName(sRep)));
		}
	}
}
