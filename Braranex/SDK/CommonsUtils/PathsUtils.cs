using System;
using System.IO;
using System.Text;

namespace Braranex.SDK.CommonsUtils
{
	/// <summary>
	/// Fornisce funzioni di utilità per l'accesso ai percorsi
	/// </summary>
	static class PathsUtils
	{

		/// <summary>
		/// Provvede a unire diverse sezioni di un percorso in un percorso unico nel formato winzoz
		/// </summary>
		/// <param name="Sections">Sezioni del percorso come ad esempio "cartella1", "cartella2", "file.txt"</param>
		public static string CombineWinPath(params string[] Sections)
		{
			if (Sections == null || Sections.Length == 0)
				return string.Empty;

			// A leading "\\" is remembered separately because each section's backslashes are
			// trimmed below.
			bool unc = (!string.IsNullOrEmpty(Sections[0]) && Sections[0].StartsWith(@"\\") ? true : false);

			StringBuilder sBuilder = new StringBuilder();

			foreach (string section in Sections)
			{
				if (section == null || section.Trim().Length == 0)
					continue;

				// Example: ("C:\dir\", "\sub", "f.txt") → "C:\dir\sub\f.txt". Empty or whitespace
				// sections are skipped.
				string s = section.Trim('\\');
				sBuilder.AppendFormat(@"{0}\", s);
			}

			return (unc ? "\\\\" : "") + sBuilder.ToString().TrimEnd('\\');
		}


		/// <summary>
		/// Provvede a unire diverse sezioni di un percorso in un percorso unico nel formato url
		/// </summary>
		/// <param name="Sections">Sezioni del percorso come ad esempio "http://server.example", "cartella1", "cartella2", "file.txt"</param>
		public static string CombineUrl(params string[] Sections)
		{
			if (Sections == null || Sections.Length == 0)
				return string.Empty;

			StringBuilder sBuilder = new StringBuilder();

			foreach (string section in Sections)
			{
				if (section == null || section.Trim().Length == 0)
					continue;

				string s = section.Replace(@"\", "/");
				sBuilder.AppendFormat("{0}/", s);
			}

			char[] rawChar = sBuilder.ToString().ToCharArray();
			sBuilder = new StringBuilder();

			bool withinProtocol = false;
			bool withinSlashes = false;

			for (int counter = 0; counter <= rawChar.GetUpperBound(0); counter++)
			{

				switch (rawChar[counter])
				{
					// All whitespace is removed anywhere in the URL, including inside path
					// segments.
					case '\t':
					case '\n':
					case '\r':
					case ' ':
						break;

					case ':':
						// Protocol or port
						withinProtocol = true;
						sBuilder.Append(rawChar[counter]);
						break;

					case '/':
						// Duplicated slashes are kept only after the protocol
						if (!withinProtocol && withinSlashes)
							break;

						withinSlashes = true;
						sBuilder.Append(rawChar[counter]);
						break;


					default:
						withinProtocol = false;
						withinSlashes = false;
						sBuilder.Append(rawChar[counter]);
						break;

				}

			}

			string output = sBuilder.ToString();

			if (!output.EndsWith("://"))
				output = output.TrimEnd('/');

			return output;
		}

		/// <summary>
		/// Provvede a modificare l'estensione di un percorso
		/// </summary>
		/// <param name="uri">Percorso di partenza</param>
		/// <param name="newExtension">Nuova estensione</param>
		public static string ChangeFileExtensionFromUri(string uri, string newExtension)
		{

			if (uri == null)
				uri = string.Empty;

			if (newExtension == null)
				newExtension = string.Empty;

			// The last dot is taken anywhere in the string, so a dot in a folder name is treated
			// as the extension when the file has none. newExtension must include its own dot, e.g.
			// ("a/b.txt", ".xml") → "a/b.xml".
			int seekPos = uri.LastIndexOf('.');

			if (seekPos == -1)
				return uri;

			return uri.Substring(0, uri.Length - (uri.Length - seekPos)) + newExtension;
		}

		/// <summary>
		/// Indica se un percorso è specificato in forma relativa
		/// </summary>
		/// <param name="path">Percorso dell'oggetto da verificare</param>
		public static bool IsRelative(string path)
		{
			path = path.NotNull().Trim();

			// Paths shorter than two characters, including a single letter such as "a", are
			// reported as not relative.
			if (path.Length < 2) return false;

			char[] chars = path.ToCharArray();

			if (chars[0] == '.') return true;

			if (path.StartsWith("\\\\")) return false; // Unc path
			if (path.StartsWith("//")) return false; // Unc path

			if (path.IndexOf(":") > 0) return false;// Drive + Path

			if (chars[0] == '\\' && char.IsLetterOrDigit(chars[1])) return true; // Es.: \folder1\file.txt anziché C:\Folder1\file.txt
			if (chars[0] == '/' && char.IsLetterOrDigit(chars[1])) return true; // Es.: \folder1\file.txt anziché C:\Folder1\file.txt

			if (char.IsLetterOrDigit(chars[0])) return true;

			return false;

		}

		/// <summary>
		/// Provvede a convertire un percorso relativo in uno assoluto a partire da un percorso di base
		/// </summary>
		/// <param name="baseDirectoryPath">Percorso di base (ad esemnpio Application.ExecutableDir)</param>
		/// <param name="path">Percorso relativo</param>
		public static string GetAbsoluteWinPath(string baseDirectoryPath, string path)
		{
			if (baseDirectoryPath.IsEmpty())
				throw new ArgumentException("The parameter 'baseDirectoryPath' cannot be null");

			if (!PathsUtils.IsRelative(path))
				return path;

			// A leading backslash is removed so that Path.Combine does not treat the path as
			// rooted; "\folder" becomes base\folder.
			return Path.GetFullPath(Path.Combine(baseDirectoryPath.Trim().TrimEnd(@"\", StringComparison.CurrentCultureIgnoreCase), path.TrimStart(@"\", StringComparison.CurrentCultureIgnoreCase)));
		}

		/// <summary>
		/// Restituisce una stringa che rappresenta il percorso del file sostituendo i caratteri non validi con quelli specificati
		/// </summary>
		/// <param name="fileName">Percorso del file</param>
		public static string GetValidFileName(string fileName, string replacementString)
		{

			char[] invalidChars = Path.GetInvalidFileNameChars();
			StringBuilder newFileName = new StringBuilder();

			foreach (char charElement in fileName.ToCharArray())
			{
				bool matchChar = true;
				foreach (char invalidCharElement in invalidChars)
				{
					if (charElement == invalidCharElement)
					{
						matchChar = false;
						break;
					}
				}

				if (matchChar)
					newFileName.Append(charElement);
				else
					newFileName.Append(replacementString);

			}

			return newFileName.ToString();
		}
	}
}
