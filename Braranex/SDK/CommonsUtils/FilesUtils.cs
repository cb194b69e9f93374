using System;
using System.IO;

namespace Braranex.SDK.CommonsUtils
{
	/// <summary>
	/// Fornisce funzioni di utilità per l'accesso ai file
	/// </summary>
	static class FilesUtils
	{

		#region " Metodi pubblici "

		/// <summary>
		/// Indica se il nome di un file o di una cartella è valido (parzialmente)
		/// </summary>
		/// <param name="FileName">Stringa da controllare</param>
		public static bool CheckNameValidity(string FileName)
		{

			// Only rejects characters from Path.GetInvalidPathChars; file-name-only characters
			// such as '?' or '*' still pass, hence "partial" validity.
			if (FileName.IsEmpty())
				return false;

			char[] caratteriNonValidi = Path.GetInvalidPathChars();
			char[] caratteri = FileName.ToCharArray();

			foreach (char carattere in caratteri)
			{
				foreach (char carattereNonValido in caratteriNonValidi)
				{
					if (carattere == carattereNonValido)
						return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Restituisce un nome di file che corrisponde a uno non ancora esistente nella cartella specificata
		/// </summary>
		/// <param name="basePath">Cartella di destinazione</param>
		/// <param name="prefix">Prefisso</param>
		/// <param name="extension">Estensione</param>
		public static string GetNotExistentFileName(string basePath, string prefix, string extension)
		{
			// Defaults to a GUID identifier with no suffix, so the existence loop almost never
			// runs more than once.
			return FilesUtils.GetNotExistentFileName(basePath, prefix, string.Empty, extension, NotExistentFileNameIdentifiers.ByGuid);
		}

		/// <summary>
		/// Restituisce un nome di file che corrisponde a uno non ancora esistente nella cartella specificata
		/// </summary>
		/// <param name="basePath">Cartella di destinazione</param>
		/// <param name="prefix">Prefisso</param>
		/// <param name="suffix">Suffisso</param>
		/// <param name="extension">Estensione</param>
		/// <param name="identifierType">Tipo di identificatore</param>
		public static string GetNotExistentFileName(string basePath, string prefix, string suffix, string extension, NotExistentFileNameIdentifiers identifierType)
		{
			// Null or empty parts are normalised to string.Empty so string.Format below never sees
			// null.
			if (prefix.IsEmpty())
				prefix = string.Empty;

			if (suffix.IsEmpty())
				suffix = string.Empty;

			if (extension.IsEmpty())
				extension = string.Empty;

			// Leading and trailing dots are stripped because the format string adds its own dot;
			// ".txt" and "txt" both give "name.txt". An empty extension still leaves a trailing
			// dot, e.g. "tmp_ABC.".
			extension = extension.Trim('.');

			// A null previous value starts the sequence: index types begin at 1, GUIDs are random.
			string newID = FilesUtils.GetNotExistentFileNameIdentifier(null, identifierType);
			string newFileName = string.Format("{0}{1}{2}.{3}", prefix, newID, suffix, extension);

			// Retries with the next identifier until no file of that name exists; the check and
			// any later creation are separate steps, so another process may take the name in
			// between.
			while (File.Exists(PathsUtils.CombineWinPath(basePath, newFileName)))
			{
				newID = FilesUtils.GetNotExistentFileNameIdentifier(newID, identifierType);
				newFileName = string.Format("{0}{1}{2}.{3}", prefix, newID, suffix, extension);
			}

			return newFileName;
		}

		/// <summary>
		/// Restituisce il percorso completo di un file non ancora esistente nella cartella specificata
		/// </summary>
		public static string GetNotExistentFilePath(string basePath, string prefix, string suffix, string extension, NotExistentFileNameIdentifiers identifierType)
		{
			return PathsUtils.CombineWinPath(basePath, GetNotExistentFileName(basePath, prefix, suffix, extension, identifierType));
		}

		/// <summary>
		/// Restituisce un nuovo identificatore per il filename
		/// </summary>
		/// <param name="previousValue">Valore precedente</param>
		/// <param name="identifierType">Tipo di identificatore</param>
		static string GetNotExistentFileNameIdentifier(string previousValue, NotExistentFileNameIdentifiers identifierType)
		{
			int indexValue = 1;
			string newID = string.Empty;

			switch (identifierType)
			{
				case NotExistentFileNameIdentifiers.ByGuid:
					newID = Guid.NewGuid().ToString().ToUpper();
					break;

				case NotExistentFileNameIdentifiers.ByIndex:
					indexValue = 0;
					// Unparsable or empty previous values restart the count at 0, giving "1".
					if (previousValue.IsEmpty() || !int.TryParse(previousValue, out indexValue))
						indexValue = 0;
					newID = (indexValue + 1).ToString();
					break;

				case NotExistentFileNameIdentifiers.BySixDigitIndex:
					indexValue = 0;
					// Leading zeros are trimmed before parsing; "000000" trims to "" and fails to
					// parse, which also restarts at 0. Example: "000041" → 41 → "000042".
					if (previousValue.IsEmpty() || !int.TryParse(previousValue.TrimStart('0'), out indexValue))
						indexValue = 0;
					// Pads to six digits; once the value exceeds 999999 the padding count becomes
					// negative and new string throws ArgumentOutOfRangeException.
					newID = new string('0', 6 - (indexValue + 1).ToString().Length) + (indexValue + 1).ToString();
					break;

				case NotExistentFileNameIdentifiers.SqlServerSyntax:
					// "_1", "_2", ... after the prefix, as in "name_1.txt".
					if (previousValue.IsEmpty() || !int.TryParse(previousValue.TrimStart('_'), out indexValue))
						indexValue = 0;
					newID = "_" + (indexValue + 1).ToString();
					break;

				case NotExistentFileNameIdentifiers.BySevenDigitIndex:
					indexValue = 0;
					if (previousValue.IsEmpty() || !int.TryParse(previousValue.TrimStart('0'), out indexValue))
						indexValue = 0;
					// Same as the six-digit case but padded to seven digits, e.g. "0000009" →
					// "0000010".
					newID = new string('0', 7 - (indexValue + 1).ToString().Length) + (indexValue + 1).ToString();
					break;
			}

			// An identifier type not handled above returns an empty identifier, and since it never
			// changes the loops in the callers would repeat the same name.
			return newID;
		}

		/// <summary>
		/// Restituisce un nome di file che non corrisponde a nessun file in uso nella cartella specificata
		/// </summary>
		/// <param name="basePath">Cartella di destinazione</param>
		/// <param name="prefix">Prefisso</param>
		/// <param name="extension">Estensione</param>
		public static string GetNotInUseFileName(string basePath, string prefix, string extension)
		{
			return FilesUtils.GetNotInUseFileName(basePath, prefix, string.Empty, extension, NotExistentFileNameIdentifiers.ByGuid);
		}

		/// <summary>
		/// Restituisce un nome di file che non corrisponde a nessun file in uso nella cartella specificata
		/// </summary>
		/// <param name="basePath">Cartella di destinazione</param>
		/// <param name="prefix">Prefisso</param>
		/// <param name="suffix">Suffisso</param>
		/// <param name="extension">Estensione</param>
		/// <param name="identifierType">Tipo di identificatore</param>
		public static string GetNotInUseFileName(string basePath, string prefix, string suffix, string extension, NotExistentFileNameIdentifiers identifierType)
		{
			if (prefix.IsEmpty())
				prefix = string.Empty;

			if (suffix.IsEmpty())
				suffix = string.Empty;

			if (extension.IsEmpty())
				extension = string.Empty;

			extension = extension.Trim('.');

			string newID = FilesUtils.GetNotExistentFileNameIdentifier(null, identifierType);
			string newFileName = string.Format("{0}{1}{2}.{3}", prefix, newID, suffix, extension);

			// Unlike GetNotExistentFileName, an existing file whose name is free to open for
			// writing is accepted and returned.
			while (CheckIfFileIsInUse(PathsUtils.CombineWinPath(basePath, newFileName)))
			{
				newID = FilesUtils.GetNotExistentFileNameIdentifier(newID, identifierType);
				newFileName = string.Format("{0}{1}{2}.{3}", prefix, newID, suffix, extension);
			}

			return newFileName;
		}
		/// <summary>
		/// Indica se un file è in uso
		/// </summary>
		/// <param name="filePath">File da verificare</param>
		public static bool CheckIfFileIsInUse(string filePath)
		{
			if (!File.Exists(filePath))
				return false;

			try
			{
				// Opening in append mode gives write access without truncating the content; any
				// failure (lock, permissions, read-only) is reported as "in use".
				using (StreamWriter wSr = new StreamWriter(filePath, true))
				{
					// do nothing, simply check if file is writeable
                }
			
				return false;
			}
			catch
			{
				return true;
			}
		}

		/// <summary>
		/// Provvede a cancellare il file specificato senza segnalare eventuali eccezioni
		/// </summary>
		/// <param name="filePath">Percorso del file</param>
		public static bool TryToDelete(string filePath)
		{
			return TryToDelete(filePath, false);
		}

		/// <summary>
		/// Provvede a cancellare il file specificato senza segnalare eventuali eccezioni
		/// </summary>
		/// <param name="filePath">Percorso del file</param>
		/// <param name="force">Forza se necessario l'eliminazione del file, resettandone gli attributi</param>
		public static bool TryToDelete(string filePath, bool force)
		{
			// An empty path or a missing file counts as successfully deleted, so callers can treat
			// true as "file is gone".
			if (filePath.IsEmpty())
				return true;

			if (!File.Exists(filePath))
				return true;

			try
			{
				// Clearing attributes first lets read-only files be deleted; the result of
				// TryToSetAttributes is ignored and File.Delete reports any failure.
				if (force)
					TryToSetAttributes(filePath, FileAttributes.Normal);

				File.Delete(filePath);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Provvede a cambiare gli attributi del file
		/// </summary>
		/// <param name="filePath">Percorso del file</param>
		/// <param name="attributes">Attributi</param>
		public static bool TryToSetAttributes(string filePath, FileAttributes attributes)
		{
			if (!File.Exists(filePath))
				return false;

			try
			{
				File.SetAttributes(filePath, attributes);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Provvede a copiare il file nella destinazione indicata
		/// </summary>
		/// <param name="sourceFile">File da copiare</param>
		/// <param name="destinationDir">Cartella della destinazione</param>
		/// <param name="overwrite">Indica se sovrascrivere l'eventuale file esistente</param>
		public static bool CopyTo(this string sourceFile, string destinationDir, bool overwrite)
		{
			return CopyTo(sourceFile, destinationDir, false, overwrite, false, null);
		}

		/// <summary>
		/// Provvede a copiare il file nella destinazione indicata specificando maggiori opzioni
		/// </summary>
		/// <param name="sourceFile">File da copiare</param>
		/// <param name="destinationDir">Cartella della destinazione</param>
		/// <param name="createDestination">Indica se di creare la destinazione nel caso questa non esistesse</param>
		/// <param name="overwrite">Indica se sovrascrivere l'eventuale file esistente</param>
		/// <param name="resetAttribs">Indica di resettare gli attributi del file di destinazione</param>
		public static bool CopyTo(string sourceFile, string destinationDir, bool createDestination, bool overwrite, bool resetAttribs)
		{
			return CopyTo(sourceFile, destinationDir, createDestination, overwrite, resetAttribs, null);
		}

		/// <summary>
		/// Provvede a copiare il file nella destinazione indicata applicando una maschera degli attributi specificata
		/// </summary>
		/// <param name="sourceFile">File da copiare</param>
		/// <param name="destinationDir">Cartella della destinazione</param>
		/// <param name="createDestination">Indica se di creare la destinazione nel caso questa non esistesse</param>
		/// <param name="overwrite">Indica se sovrascrivere l'eventuale file esistente</param>
		/// <param name="attribMask">Maschera degli attributi ("-r, - a, - s, - h")</param>
		public static bool CopyTo(string sourceFile, string destinationDir, bool createDestination, bool overwrite, string attribMask)
		{
			return CopyTo(sourceFile, destinationDir, createDestination, overwrite, false, attribMask);
		}

		/// <summary>
		/// Provvede a copiare il file nella destinazione indicata specificando maggiori opzioni
		/// </summary>
		/// <param name="sourceFile">File da copiare</param>
		/// <param name="destinationDir">Cartella della destinazione</param>
		/// <param name="createDestination">Indica se di creare la destinazione nel caso questa non esistesse</param>
		/// <param name="overwrite">Indica se sovrascrivere l'eventuale file esistente</param>
		/// <param name="resetAttribs">Indica di resettare gli attributi del file di destinazione</param>
		/// <param name="attribMask">Maschera degli attributi ("-r, - a, - s, - h")</param>
		public static bool CopyTo(string sourceFile, string destinationDir, bool createDestination, bool overwrite, bool resetAttribs, string attribMask)
		{

			// The destination file keeps the source file name; only the folder is chosen by the
			// caller.
			FileInfo sourceFile_FileInfo = new FileInfo(sourceFile);
			DirectoryInfo destinationDir_DirectoryInfo = new DirectoryInfo(destinationDir);
			FileInfo destinationFile_FileInfo = new FileInfo(PathsUtils.CombineWinPath(destinationDir, sourceFile_FileInfo.Name));


			if (!sourceFile_FileInfo.Exists)
				return false;

			if (!destinationDir_DirectoryInfo.Exists && !createDestination)
				return false;

			if (!destinationDir_DirectoryInfo.Exists && createDestination)
			{
				destinationDir_DirectoryInfo.Create();
				// Refresh is needed because DirectoryInfo caches Exists from its first query.
				destinationDir_DirectoryInfo.Refresh();
			}


			if (destinationFile_FileInfo.Exists && !overwrite)
				return false;

			if (destinationFile_FileInfo.Exists && overwrite)
			{
				// Attributes are reset before Delete so a read-only destination can still be
				// overwritten.
				destinationFile_FileInfo.Attributes = System.IO.FileAttributes.Normal;
				destinationFile_FileInfo.Delete();
				destinationFile_FileInfo.Refresh();
			}

			// Copy failures propagate as exceptions; only the precondition checks above return
			// false.
			sourceFile_FileInfo.CopyTo(destinationFile_FileInfo.FullName, overwrite);

			// With no attributes to apply the copy is done.
			if (attribMask.IsEmpty() && !resetAttribs)
				return true;

			SetAttributes(destinationFile_FileInfo.FullName, attribMask, resetAttribs);

			return true;
		}

		/// <summary>
		/// Modifica gli attributi del file secondo la maschera specificata
		/// </summary>
		/// <param name="filePath">Percorso completo del file da modificare</param>
		/// <param name="attribMask">Maschera degli attributi ("-r, - a, - s, - h")</param>
		public static bool SetAttributes(string filePath, string attribMask)
		{
			return SetAttributes(filePath, attribMask, false);
		}

		/// <summary>
		/// Modifica gli attributi del file secondo la maschera specificata
		/// </summary>
		/// <param name="filePath">Percorso del file</param>
		/// <param name="attribMask">Maschera degli attributi ("-r, - a, - s, - h")</param>
		/// <param name="resetBeforeApply">Resetta gli attributi del file prima di applicare la maschera</param>
		public static bool SetAttributes(string filePath, string attribMask, bool resetBeforeApply)
		{

			FileInfo file = new FileInfo(filePath);

			if (!file.Exists)
				return false;

			if (resetBeforeApply)
				file.Attributes = FileAttributes.Normal;


			if (attribMask.IsEmpty())
				return true;

			// Normalises the mask into tokens of sign+letter. Example: "-r, +h" → "-r+h" →
			// ",-r,+h" → ["-r", "+h"].
			string[] maskElements = attribMask.Replace(" ", "").Replace("-", ",-").Replace("+", ",+").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			System.Collections.Generic.List<FileAttributes> additionalAttribs = new System.Collections.Generic.List<FileAttributes>();
			System.Collections.Generic.List<FileAttributes> removingAttribs = new System.Collections.Generic.List<FileAttributes>();

			foreach (string maskElement in maskElements)
			{

				// Each token must be exactly a sign and one letter; anything else throws before
				// any attribute is changed.
				if (maskElement.Length != 2)
					throw new ArgumentException("Maschera degli attributi non valida");

				FileAttributes fileAttrib = FileAttributes.Normal;

				switch (maskElement.Substring(1, 1).ToLower())
				{
					case "r":
						fileAttrib = FileAttributes.ReadOnly;
						break;
					case "a":
						fileAttrib = FileAttributes.Archive;
						break;
					case "s":
						fileAttrib = FileAttributes.System;
						break;
					case "h":
						fileAttrib = FileAttributes.Hidden;
						break;
					case "i":
						fileAttrib = FileAttributes.NotContentIndexed;
						break;

					default:
						throw new ArgumentException("Maschera degli attributi non valida");
				}

				if (maskElement.Substring(0, 1) == "+")
					additionalAttribs.Add(fileAttrib);
				else if (maskElement.Substring(0, 1) == "-")
					removingAttribs.Add(fileAttrib);
				else
					throw new ArgumentException("Maschera degli attributi non valida");

			}

			// Removals are applied before additions, so a mask with both "-h" and "+h" leaves the
			// file hidden.
			FileAttributes newAttribs = file.Attributes;

			foreach (FileAttributes fileAttrib in removingAttribs)
				newAttribs &= ~fileAttrib;

			foreach (FileAttributes fileAttrib in additionalAttribs)
				newAttribs |= fileAttrib;


			file.Attributes = newAttribs;

			return true;

		}

		/// <summary>
		/// Sposta il file nel percorso indicato; restituisce false se non è stato possibile
		/// </summary>
		public static bool TryMoveTo(string sourceFilePath, string destinationFilePath)
		{
			try
			{
				File.Move(sourceFilePath, destinationFilePath);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Restituisce la dimensione in byte indicata da un testo come "50Mb"
		/// </summary>
		public static UInt64 GetFileSizeInBytes(string fileSize)
		{
			return Braranex.SDK.Tracing.XmlFilesTracingAppender.GetFileSizeInBytes(fileSize);
		}

		/// <summary>
		/// Provvede a creare il file e a riempirlo con il contenuto specificato
		/// </summary>
		/// <param name="filePath">Percorso del file</param>
		/// <param name="fileContent">Contenuto del file</param>
		public static void CreateFile(string filePath, byte[] fileContent)
		{
			// FileMode.Create truncates an existing file. The using block closes the stream even
			// when Write throws.
			using (FileStream temporaryFile = new FileStream(filePath, FileMode.Create, FileAccess.Write))
			{
				temporaryFile.Write(fileContent, 0, fileContent.Length);
			}
		}
		#endregion

		#region "Classi enumerative"

		/// <summary>
		/// Identifica la tipologia dell'identificatore da utilizzare per la generazione di un nome di file fittizio
		/// </summary>
		public enum NotExistentFileNameIdentifiers
		{
			/// <summary>
			/// The numeric values are explicit and not contiguous; they may be stored as numbers,
			/// so existing values should not be renumbered.
			/// </summary>
			ByGuid = 1,
			ByIndex = 2,
			BySixDigitIndex = 9,
			BySevenDigitIndex = 10,
			SqlServerSyntax = 11
		}

		#endregion
	}
}
