using System;
using System.Collections.Generic;
using System.IO;
using Braranex.SDK;

namespace Braranex.SDK.CommonsUtils
{
	/// <summary>
	/// A Class that contains some useful methods related to the management of directories structure
	/// </summary>
	internal static class DirectoriesUtils
	{
		/// <summary>
		/// The numeric values tell how identifiers are formed; they are not padding widths.
		/// </summary>
		public enum NotExistentDirectoryNameIdentifiers
		{
			ByGuid = 1,
			ByIndex = 2,
			BySixDigitIndex = 9,
            BySevenDigitIndex = 10,
		}

		public static void CopyAsSubDirectory(this string DirectoryPath, string DestinationPath, bool Overwrite, bool Recoursive)
		{
			// Copies into a child named after the source folder: C:\A\Pkg into C:\B lands in
			// C:\B\Pkg.
			string SubDirectoryDestinationPath = PathsUtils.CombineWinPath(DestinationPath, System.IO.Path.GetFileName(DirectoryPath));
			DirectoriesUtils.Copy(DirectoryPath, SubDirectoryDestinationPath, Overwrite, Recoursive);
		}

		public static void Copy(string DirectoryPath, string DestinationPath, bool Overwrite, bool Recoursive)
		{
			DirectoryInfo SourceDirectoryInfo = new DirectoryInfo(DirectoryPath);
			DirectoryInfo DestinationDirectoryInfo = new DirectoryInfo(DestinationPath);

			if (!SourceDirectoryInfo.Exists)
			{
				throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + DirectoryPath);
			}

			if (!DestinationDirectoryInfo.Exists)
			{
				DestinationDirectoryInfo.Create();
			}

			// Refresh after Create, because DirectoryInfo caches state and FullName is used for
			// the file copies.
			DestinationDirectoryInfo.Refresh();

			FileInfo[] InFiles = SourceDirectoryInfo.GetFiles();

			foreach (FileInfo File in InFiles)
			{
				// With Overwrite false, an existing target file throws and stops the copy part
				// way.
				File.CopyTo(PathsUtils.CombineWinPath(DestinationDirectoryInfo.FullName, File.Name), Overwrite);
			}

			if (Recoursive)
			{
				DirectoryInfo[] InSubDirectories = SourceDirectoryInfo.GetDirectories();

				foreach (DirectoryInfo SubDirectory in InSubDirectories)
				{
					DirectoriesUtils.Copy(SubDirectory.FullName, PathsUtils.CombineWinPath(DestinationPath, SubDirectory.Name), Overwrite, Recoursive);
				}
			}
		}

		public static bool CheckNameValidity(string DirectoryName)
		{
			if (DirectoryName.IsEmpty()) { return false; }

			// Only invalid path characters are checked, so name characters such as '*' or ':' are
			// allowed.
			char[] ForbiddenCharacters = System.IO.Path.GetInvalidPathChars();

			foreach (char DirectoryNameChar in DirectoryName.ToCharArray())
			{
				foreach (char ForbiddenCharacter in ForbiddenCharacters)
				{
					if (DirectoryNameChar == ForbiddenCharacter)
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Tenta di creare la directory contenitrice del file specificato
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		public static bool TryToCreateFromFileName(string filePath)
		{
			if (filePath.IsEmpty()) { return false; }

			var InFile = new System.IO.FileInfo(filePath);

			// A bare file name has an empty DirectoryName, which makes TryToCreate return false.
			return DirectoriesUtils.TryToCreate(InFile.DirectoryName);
		}

		/// <summary>
		/// Tenta di creare la directory specificata se non esistente
		/// </summary>
		/// <param name="directoryPath"></param>
		/// <returns></returns>
		public static bool TryToCreate(string directoryPath)
		{
			try
			{
				if (directoryPath.IsEmpty()) { return false; }

				DirectoryInfo InDirectory = new DirectoryInfo(directoryPath);

				if (!InDirectory.Exists)
				{
					InDirectory.Create();
				}

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Tenta di eliminare la directory specificata
		/// </summary>
		/// <param name="directoryPath"></param>
		/// <param name="recoursive"></param>
		/// <returns></returns>
		public static bool TryToDelete(string directoryPath, bool recoursive)
		{
			// An empty path or an already missing directory counts as deleted.
			if (directoryPath.IsEmpty()) { return true; }

			if (!Directory.Exists(directoryPath))
			{
				//directory gia' cancellata
				return true;
			}

			try
			{
				// Without recoursive a non-empty directory throws, which is reported as false.
				Directory.Delete(directoryPath, recoursive);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Deletes, from the bottom up, the subfolders left without files; false if one could not be
		/// read or deleted.
		/// </summary>
		public static bool TryDeleteEmptiesSubDirectories(string directoryPath)
		{
			try
			{
				foreach (string subDirectoryPath in Directory.GetDirectories(directoryPath))
				{
					TryDeleteEmptiesSubDirectories(subDirectoryPath);
					if (Directory.GetFileSystemEntries(subDirectoryPath).Length == 0) { Directory.Delete(subDirectoryPath); }
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public static int TryToDeleteFiles(string directoryPath, string searchPattern, bool forceDeletion, bool recoursive)
		{
			int OutDeletedFiles = 0;

			if (directoryPath.IsEmpty()) { return 0; }
			if (searchPattern.IsEmpty()) { return 0; }

			try
			{
				DirectoryInfo InDirectory = new DirectoryInfo(directoryPath);
				if (!InDirectory.Exists) { return 0; }

				System.IO.FileInfo[] InFilesToDelete = InDirectory.GetFiles(searchPattern, recoursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
				foreach (FileInfo File in InFilesToDelete)
				{
					// Clears attributes such as read-only so File.Delete does not fail on them.
					if (forceDeletion) { FilesUtils.TryToSetAttributes(File.FullName, FileAttributes.Normal); }

					File.Delete();
					OutDeletedFiles++;
				}

				return OutDeletedFiles;
			}
			catch
			{
				// On the first failure the rest are left and only the count so far is returned.
				return OutDeletedFiles;
			}
		}

		/// <summary>
		/// Recupera un nome di directory in maniera tale da avere la certezza che non esista nel basePath specificato. Per ottimizzare i tempi l'indentificativo 
		/// della directory utilizza il formato GUID (utilizza il metodo GetNotExistentDirectoryName).
		/// </summary>
		/// <param name="basePath"></param>
		/// <param name="prefix"></param>
		/// <returns></returns>
		public static string GetNotExistentDirectoryName(string basePath, string prefix)
		{
			return GetNotExistentDirectoryName(basePath, prefix, string.Empty, NotExistentDirectoryNameIdentifiers.ByGuid);
		}

		/// <summary>
		/// Recupera un nome di directory in maniera tale da avere la certezza che non esista nel basePath specificato.
		/// </summary>
		/// <param name="basePath"></param>
		/// <param name="prefix"></param>
		/// <param name="suffix"></param>
		/// <param name="identifierType"></param>
		/// <returns></returns>
		public static string GetNotExistentDirectoryName(string basePath, string prefix, string suffix, NotExistentDirectoryNameIdentifiers identifierType)
		{
			// Whitespace-only prefix or suffix is dropped.
			if (prefix.IsEmpty()) { prefix = string.Empty; }
			if (suffix.IsEmpty()) { suffix = string.Empty; }

			string OutDirectoryNameIdentifier = GetNotExistentDirectoryNameIdentifier(null, identifierType);
			string OutResult = String.Format("{0}{1}{2}", prefix, OutDirectoryNameIdentifier, suffix);

			// Files too block a name, so the returned name is free for a new directory at the time
			// of the check.
			while (Directory.Exists(PathsUtils.CombineWinPath(basePath, OutResult)) || File.Exists(PathsUtils.CombineWinPath(basePath, OutResult)))
			{
				OutDirectoryNameIdentifier = GetNotExistentDirectoryNameIdentifier(OutDirectoryNameIdentifier, identifierType);
				OutResult = String.Format("{0}{1}{2}", prefix, OutDirectoryNameIdentifier, suffix);
			}

			return OutResult;
		}


		/// <summary>
		/// Recupera il nuovo valore del suffisso da utilizzare per il nome file in modo tale da avere la certezza che esso non esista
		/// </summary>
		/// <param name="previousValue"></param>
		/// <param name="identifierType"></param>
		/// <returns></returns>
		private static string GetNotExistentDirectoryNameIdentifier(string previousValue, NotExistentDirectoryNameIdentifiers identifierType)
		{
			int OutPreviousValue = 1;
			string OutResult = string.Empty;

			switch (identifierType)
			{
				case NotExistentDirectoryNameIdentifiers.ByGuid:
					// A new GUID on every call, so a clash just draws another.
					OutResult = Guid.NewGuid().ToString().ToUpper();
					break;

				case NotExistentDirectoryNameIdentifiers.ByIndex:
					OutPreviousValue = 0;
					if (previousValue.IsEmpty() || !int.TryParse(previousValue, out OutPreviousValue))
					{
						OutPreviousValue = 0;
					}
					// Counts up from the previous identifier: none gives "1", then "2".
					OutResult = (OutPreviousValue + 1).ToString();
					break;

				case NotExistentDirectoryNameIdentifiers.BySixDigitIndex:
					OutPreviousValue = 0;
					if (previousValue.IsEmpty() || !int.TryParse(previousValue.TrimStart(new char[] { '0' }), out OutPreviousValue))
					{
						OutPreviousValue = 0;
					}
					// Zero-padded to six: 41 becomes "000042". Past 999999 the pad count goes
					// negative and string construction throws.
					OutResult = new string('0', (6 - (OutPreviousValue + 1).ToString().Length)) + (OutPreviousValue + 1).ToString();
					break;

                case NotExistentDirectoryNameIdentifiers.BySevenDigitIndex:
                    OutPreviousValue = 0;
                    if (previousValue.IsEmpty() || !int.TryParse(previousValue.TrimStart(new char[] { '0' }), out OutPreviousValue))
                    {
                        OutPreviousValue = 0;
                    }
                    // Same as the six-digit case padded to seven: "0000001" first.
                    OutResult = new string('0', (7 - (OutPreviousValue + 1).ToString().Length)) + (OutPreviousValue + 1).ToString();
                    break;
            }

            return OutResult;
		}
	}
}
