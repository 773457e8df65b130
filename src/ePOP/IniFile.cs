/*
 * Reads and writes key values in the INI file given at construction, through the kernel32 Ansi
 * profile functions.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace ePOP
{
	public class IniFile

		{

		public string path;


		[DllImport("kernel32", CharSet = CharSet.Ansi)]
		private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);


		[DllImport("kernel32", CharSet = CharSet.Ansi)]
		private static extern int GetPrivateProfileString(string section, string key, string def, System.Text.StringBuilder retVal, int size, string filePath);


		public IniFile(string INIPath)

			{

			path = INIPath;

			}


		public void IniWriteValue(string Section, string Key, string Value)

			{

			WritePrivateProfileString(Section, Key, Value, path);

		}


		public string IniReadValue(string Section, string Key)

			{

			// Values longer than 254 characters are truncated, and a missing key returns the empty
			// default.
			System.Text.StringBuilder temp = new System.Text.StringBuilder(255);

			GetPrivateProfileString(Section, Key, "", temp, 255, path);

			return temp.ToString();


		}

	}
}
