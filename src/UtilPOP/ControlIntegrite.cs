using System;
using System.IO;
using System.Security.Cryptography;

namespace UtilPOP
{
	/// <summary>
	/// Contrôle d'intégrité des fichiers de l'application.
	/// </summary>
	public class ControlIntegrite
	{
		/// <summary>
		/// Empreinte SHA-1, en hexadécimal, du contenu des fichiers mis bout à bout dans l'ordre
		/// de la liste. Un fichier absent lève FileNotFoundException.
		/// </summary>
		public static string CalculVersion(string[] sFichiers)
		{
			using (SHA1 oSha = SHA1.Create())
			{
				foreach (string sFichier in sFichiers)
				{
					byte[] tOctets = File.ReadAllBytes(sFichier);
					oSha.TransformBlock(tOctets, 0, tOctets.Length, null, 0);
				}
				oSha.TransformFinalBlock(new byte[0], 0, 0);
				return BitConverter.ToString(oSha.Hash).Replace("-", "");
			}
		}
	}
}
