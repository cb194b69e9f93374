/*
 * Appends trace items as XML fragments to files. Their folder and name come from the settings,
 * where <...> markers can be filled from the trace's group ID, the group creation date or the
 * trace date. A new file first receives an XML declaration and a Header element; each trace then
 * follows as its own Trace element. When the chosen file is already larger than the limit, a name
 * with a "^n" suffix is used instead. When writing fails, the main path is retried and then the
 * "~1" to "~100" alternates are tried. Initialize binds the parent tracing service, whose lifetime
 * setting ClearExpiredTraces reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Globalization;
using Braranex.SDK.CommonsUtils;


namespace Braranex.SDK.Tracing
{
	public class XmlFilesTracingAppender : ITracingAppender
	{
		/// <summary>
		/// Round-trip style: seven fractional-second digits plus the UTC offset or Z, written with
		/// the invariant culture.
		/// </summary>
		private const string XML_SERIALIZATION_DATETIME_FORMAT = "yyyy-MM-ddTHH:mm:ss.fffffffK";

		#region Marker constant declarations

		/// <summary>
		/// Marker names recognized between '&lt;' and '&gt;' in the subfolder and file-name
		/// templates. The two date markers are prefixes followed by a .NET date format, as in
		/// &lt;TRACE_DATE|yyyyMM&gt;.
		/// </summary>
		private const string MARKER__ROOT_BLOCK = "BLOCK_ID";
		private const string MARKER_BEGIN__BLOCK_DATE = "BLOCK_DATE|";
		private const string MARKER_BEGIN__TRACE_DATE = "TRACE_DATE|";

		#endregion

		#region Properties

		protected bool _Initialized = false;
		protected string _FileHeader = null;
		protected string _IndentedTextFileEmptyLine = null;

		public bool Initialized { get { return _Initialized; } }

		protected ITracingService parentTracingService = null;
		protected UInt64 currentFileSize = 0;
		protected XmlFilesTracingAppenderSettings _Settings;
		public XmlFilesTracingAppenderSettings Settings { get { return _Settings; } }

		#endregion

		#region Public methods

		/// <summary>
		/// Returns null and hands back the constructor's exception instead of throwing it.
		/// </summary>
		public static XmlFilesTracingAppender TryGetNew(XmlFilesTracingAppenderSettings settings, out Exception raisedException)
		{
			raisedException = null;

			try
			{
				return new XmlFilesTracingAppender(settings);
			}
			catch (Exception ex)
			{
				raisedException = ex;
				return null;
			}
		}

		protected XmlFilesTracingAppender(XmlFilesTracingAppenderSettings settings)
		{
			// Verifica parametri
			if (settings == null) { throw new ArgumentException("settings parameter cannot be null"); }
			// Impostazioni appender
			_Settings = settings;
		}

		/// <summary>
		/// A second call throws, so an instance is bound to only one tracing service. Until this
		/// runs, ClearExpiredTraces has no service to read the lifetime from and reports false.
		/// </summary>
		public bool Initialize(ITracingService parentTracingService)
		{
			// Verifica se l'appender è già stato inizializzato
			if (_Initialized) { throw new Exception("L'appender è già stato inizializzato"); }
			// Appender inizializzato
			_Initialized = true;
			// Imposta il riferimento al tracing service
			this.parentTracingService = parentTracingService;
			// Restituisce esito positivo
			return true;
		}

		/// <summary>
		/// Deletes files with the trace extension anywhere below the base folder when their last
		/// write is more than the lifetime in hours before referenceDate. Example: a lifetime of 48
		/// and a file written 50 hours before referenceDate means the file is deleted. A missing
		/// base folder counts as success, and any exception gives false.
		/// </summary>
		public bool ClearExpiredTraces(DateTime referenceDate)
		{
			// Elimina le tracce scadute
			try
			{
				var baseDir = new DirectoryInfo(_Settings.TraceFilesBaseDirectoryPath);
				if (baseDir.Exists == false) { return true; }
				var traceFiles = baseDir.GetFiles(String.Format("*{0}", Settings.TraceFileExtension), SearchOption.AllDirectories);
				foreach (var traceFile in traceFiles)
				{
					// Se il file è più vecchio di quanto attualmente consentito viene eliminato
					if (referenceDate.Subtract(traceFile.LastWriteTime).TotalHours > parentTracingService.Settings.TracesFilesLifeLengthInHours)
					{
						Braranex.SDK.CommonsUtils.FilesUtils.TryToDelete(traceFile.FullName);
					}
				}
				// Ripulisce le Directory vuote lasciate dal processo precedente
				deleteEmptyDirectoryies(baseDir.FullName);

				return true;

			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Tries the main file up to three times, 50 ms apart, then the alternates '~1' to '~100'.
		/// It returns false when every attempt failed.
		/// </summary>
		public bool PersistTrace(ITraceItem trace)
		{
			bool itemWrited = false;

			int attemptCounter = 1;
			// The trace is serialized once, and that text is reused for every attempt.
			string traceString = GenerateTrace(trace);
			while (!itemWrited && attemptCounter <= 3)
			{
				// The path is computed again on each attempt, so a file that grew past the limit
				// in the meantime is replaced by its "^n" successor.
				if (WriteTraceOnFile(GetTraceFilePath(trace), traceString))
				{
					itemWrited = true;
					break;
				}
				attemptCounter++;
				Thread.Sleep(50);
			}

			// Se la traccia non è stata ancora scritta su file tenta di scriverla in file alternativi
			if (itemWrited == false)
			{
				for (int i = 1; i <= 100; i++)
				{
					// Alternate i turns the name into "name~i" before the extension. The oversize
					// "^n" handling applies to these names too.
					if (WriteTraceOnFile(GetTraceFilePath(trace, i), traceString))
					{
						itemWrited = true;
						break;
					}
				}
			}

			// Restituisce l'esito dell'operazione
			return itemWrited;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Works depth-first: children are pruned before their parent is checked, so a folder
		/// holding only empty folders is removed in the same pass. The starting folder is removed
		/// too when it ends up empty. Access-denied and vanished folders are skipped, other
		/// exceptions propagate, and an empty path throws.
		/// </summary>
		protected static void deleteEmptyDirectoryies(string dirFullPath)
		{
			// Verifica path passato
			if (dirFullPath.IsEmpty()) { throw new ArgumentException("La directory specificata non è valida"); }
			// Se la directory non esiste restituisce true
			if (Directory.Exists(dirFullPath) == false) { return; }

			try
			{
				var directories = Directory.EnumerateDirectories(dirFullPath);
				foreach (var dir in directories)
				{
					deleteEmptyDirectoryies(dir);
				}

				// Se la cartella non ha altri file la cancella
				var entries = Directory.EnumerateFileSystemEntries(dirFullPath);

				if (entries.Any() == false)
				{
					try
					{
						Directory.Delete(dirFullPath);
					}
					catch (UnauthorizedAccessException) { }
					catch (DirectoryNotFoundException) { }
				}
			}
			catch (UnauthorizedAccessException) { }
		}

		private bool WriteTraceOnFile(string filePath, string msg)
		{
			try
			{
				// Existence is read before opening because OpenOrCreate does not report whether it
				// created the file. This flag decides whether the header is written.
				bool fileIsToCreate = !File.Exists(filePath);

				// FileShare.Read lets readers open the file but refuses a second writer. That
				// writer's open fails, and it returns false here.
				using (FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read))
				{
					// Muove il puntatore a fine linea
					fs.Seek(0, SeekOrigin.End);
					StreamWriter sw = new StreamWriter(fs, Encoding.UTF8);

					// Se la traccia è la prima del file ne aggiunge la struttura XML di base
					if (fileIsToCreate) { sw.WriteLine(GenerateFileHeader()); }

					// Aggiunge la traccia al file
					sw.WriteLine(msg);
					// The writer is not disposed, so this Flush is what moves buffered text into
					// the stream before the using block closes it.
					sw.Flush();
				}

				return true;
			}
			catch (Exception) { return false; }
		}

		/// <summary>
		/// Parses sizes such as "10Mb", "512 kb" or "100". The digits before the first non-digit
		/// are the number, and the trimmed rest is a unit b, kb, mb or gb, matched
		/// case-insensitively; no unit means Mb. Example: "10 Kb" splits at index 2 into "10" and
		/// "Kb", giving 10240. A leading space leaves an empty number and throws. "1.5Mb" yields
		/// the unit ".5Mb" and also throws.
		/// </summary>
		public static UInt64 GetFileSizeInBytes(string FileSize)
		{
			UInt64 fileSize = 0;
			FileSizeFormats fileSizeFormat = FileSizeFormats.Mb;

			if (FileSize == null || FileSize.Trim().Length == 0) { throw new ArgumentException("FileSize parameter cannot be null or empty"); }

			// KeySize variables
			char[] stripChars = FileSize.ToCharArray();
			int indexOfLetters = -1;
			int cont;
			for (cont = 0; cont < stripChars.Length; cont++)
			{
				if (Char.IsDigit(stripChars[cont]) == false)
				{
					indexOfLetters = cont;
					break;
				}
			}
			string sizeValue;
			string sizeType;

			if (indexOfLetters < 0)
			{
				sizeValue = FileSize;
				sizeType = "Mb";
			}
			else
			{
				sizeValue = FileSize.Substring(0, indexOfLetters).Trim();
				sizeType = FileSize.Substring(indexOfLetters, FileSize.Length - indexOfLetters).Trim();
			}

			if (UInt64.TryParse(sizeValue, out fileSize) == false) { throw new ArgumentException("Invalid size exception"); }
			switch (sizeType.ToLower())
			{
				case "b":
					fileSizeFormat = FileSizeFormats.B;
					break;
				case "kb":
					fileSizeFormat = FileSizeFormats.Kb;
					break;
				case "mb":
					fileSizeFormat = FileSizeFormats.Mb;
					break;
				case "gb":
					fileSizeFormat = FileSizeFormats.Gb;
					break;

				default:
					throw new ArgumentException("Invalid size format exception");
			}

			return GetFileSizeInBytes(fileSize, fileSizeFormat);
		}

		/// <summary>
		/// Multiplies by powers of 1024. For example, 50 Mb is 50 × 1048576 = 52428800 bytes. A
		/// size of zero returns 0 for every unit.
		/// </summary>
		public static UInt64 GetFileSizeInBytes(UInt64 FileSize, FileSizeFormats FileSizeFormat)
		{
			if (FileSize <= 0) { return 0; }

			switch (FileSizeFormat)
			{
				case FileSizeFormats.B:
					return FileSize;
				case FileSizeFormats.Kb:
					return FileSize * 1024;
				case FileSizeFormats.Mb:
					return FileSize * (UInt64)Math.Pow(1024, 2);
				case FileSizeFormats.Gb:
					return FileSize * (UInt64)Math.Pow(1024, 3);

				default:
					throw new Exception("Unsupported file size format");
			}
		}

		/// <summary>
		/// Builds the trace folder from the base path and the subfolder template, then creates it
		/// and returns null if creation fails. A template without '&lt;' is used as it is.
		/// Otherwise each recognized marker is resolved once into a dictionary and every occurrence
		/// is replaced. Unrecognized markers stay in the text. A trace without a group gives empty
		/// text for both group markers.
		/// </summary>
		protected string GetTracesDirectoryPath(ITraceItem trace)
		{
			// Generazione path cartella di destinazione
			string path = null;
			if (_Settings.TraceFilesSubDirectoriesPath.IndexOf("<") < 0)
			{
				path = PathsUtils.CombineWinPath(_Settings.TraceFilesBaseDirectoryPath, _Settings.TraceFilesSubDirectoriesPath);
			}
			else
			{
				// Generazione di un path personalizzato tramite 'Markers'
				var preExistingBlockIds = new Dictionary<string, string>();
				string _tempTraceFileName = _Settings.TraceFilesSubDirectoriesPath;
				string traceFilePath = _Settings.TraceFilesSubDirectoriesPath;
				var openMarkerBracketIndexes = _tempTraceFileName.AllIndexesOf('<', true);
				foreach (var i in openMarkerBracketIndexes)
				{
					string marker = _tempTraceFileName.MiddlePart((i + 1), _tempTraceFileName.IndexOf('>', i) - 1).Trim();

					// Valori predefiniti
					if (marker.Equals(MARKER__ROOT_BLOCK, StringComparison.CurrentCultureIgnoreCase) &&
						preExistingBlockIds.ContainsKey(marker) == false)
					{
						string replacement = (trace.TraceGroup == null) ? String.Empty : trace.TraceGroup.ID;
						preExistingBlockIds.Add(marker, replacement);
					}
					// Date del block
					else if (marker.StartsWith(MARKER_BEGIN__BLOCK_DATE, StringComparison.CurrentCultureIgnoreCase) &&
						preExistingBlockIds.ContainsKey(marker) == false)
					{
						string format = marker.Substring(MARKER_BEGIN__BLOCK_DATE.Length);
						string replacement = (trace.TraceGroup == null) ? String.Empty :
							trace.TraceGroup.CreationDate.ToString(format, System.Globalization.CultureInfo.InvariantCulture);
						preExistingBlockIds.Add(marker, replacement);
					}
					// Date della traccia
					else if (marker.StartsWith(MARKER_BEGIN__TRACE_DATE, StringComparison.CurrentCultureIgnoreCase) &&
						preExistingBlockIds.ContainsKey(marker) == false)
					{
						string format = marker.Substring(MARKER_BEGIN__TRACE_DATE.Length);
						string replacement = trace.Date.ToString(format, System.Globalization.CultureInfo.InvariantCulture);
						preExistingBlockIds.Add(marker, replacement);
					}
				}

				foreach (var marker in preExistingBlockIds.Keys)
				{
					traceFilePath = traceFilePath.Replace(String.Format("<{0}>", marker), preExistingBlockIds[marker], true);
				}

				// Generazione path
				path = PathsUtils.CombineWinPath(_Settings.TraceFilesBaseDirectoryPath, traceFilePath);
			}

			// Crea la cartella se non esiste
			if (DirectoriesUtils.TryToCreate(path) == false) { return null; }

			// Restituisce il path della cartella generato
			return path;
		}

		protected string GetTraceFilePath(ITraceItem trace)
		{
			return GetTraceFilePath(trace, null);
		}

		/// <summary>
		/// Resolves the name template like the folder template, adds "~index" when an alternate is
		/// requested, then appends the extension. Example: name "App", extension ".trace.xml",
		/// index 3 gives "App~3.trace.xml". If that file exceeds the limit, "App~3^1.trace.xml" and
		/// then "App~3^2.trace.xml" are tried, and so on.
		/// </summary>
		protected string GetTraceFilePath(ITraceItem trace, int? logIndex)
		{
			string traceFileName = null;

			if (_Settings.TraceFileName.IndexOf("<") < 0)
			{
				traceFileName = _Settings.TraceFileName;
			}
			else
			{
				// Generazione di un nome personalizzato tramite 'Markers'
				var preExistingBlockIds = new Dictionary<string, string>();
				string _tempTraceFileName = _Settings.TraceFileName;
				string traceFilePath = _Settings.TraceFileName;
				var openMarkerBracketIndexes = _tempTraceFileName.AllIndexesOf('<', true);
				foreach (var i in openMarkerBracketIndexes)
				{
					string marker = _tempTraceFileName.MiddlePart((i + 1), _tempTraceFileName.IndexOf('>', i) - 1).Trim();

					// Valori predefiniti
					if (marker.Equals(MARKER__ROOT_BLOCK, StringComparison.CurrentCultureIgnoreCase) &&
						preExistingBlockIds.ContainsKey(marker) == false)
					{
						string replacement = (trace.TraceGroup == null) ? String.Empty : trace.TraceGroup.ID;
						preExistingBlockIds.Add(marker, replacement);
					}
					// Date del block
					else if (marker.StartsWith(MARKER_BEGIN__BLOCK_DATE, StringComparison.CurrentCultureIgnoreCase) &&
						preExistingBlockIds.ContainsKey(marker) == false)
					{
						string format = marker.Substring(MARKER_BEGIN__BLOCK_DATE.Length);
						string replacement = (trace.TraceGroup == null) ? String.Empty :
							trace.TraceGroup.CreationDate.ToString(format, System.Globalization.CultureInfo.InvariantCulture);
						preExistingBlockIds.Add(marker, replacement);
					}
					// Date della traccia
					else if (marker.StartsWith(MARKER_BEGIN__TRACE_DATE, StringComparison.CurrentCultureIgnoreCase) &&
						preExistingBlockIds.ContainsKey(marker) == false)
					{
						string format = marker.Substring(MARKER_BEGIN__TRACE_DATE.Length);
						string replacement = trace.Date.ToString(format, System.Globalization.CultureInfo.InvariantCulture);
						preExistingBlockIds.Add(marker, replacement);
					}
				}

				foreach (var marker in preExistingBlockIds.Keys)
				{
					traceFilePath = traceFilePath.Replace(String.Format("<{0}>", marker), preExistingBlockIds[marker], true);
				}

				// Generazione path
				traceFileName = traceFilePath;
			}

			// Se siamo in una nuova riscritatura di file viene restituito il path del file di cui bisogna occupare il nome ('~' + indice)
			if (logIndex != null) { traceFileName = String.Format("{0}~{1}", traceFileName, logIndex.Value); }


			// Percorso file di log
			var f = new FileInfo(PathsUtils.CombineWinPath(GetTracesDirectoryPath(trace),
				String.Format("{0}{1}", traceFileName, _Settings.TraceFileExtension)));

			// Se il file esiste e supera il limite di dimensioni
			int oversizedFileCounter = 1;
			// Only files strictly larger than the limit are skipped. The check happens before
			// writing, so the chosen file can end up one trace past the limit.
			while (f.Exists && f.Length > _Settings.MaximumFileSizeInBytes)
			{
				// Generazione nome file
				f = new FileInfo(PathsUtils.CombineWinPath(GetTracesDirectoryPath(trace),
					String.Format("{0}^{1}{2}", traceFileName, oversizedFileCounter.ToString(), _Settings.TraceFileExtension)));

				// Incremento contatore file
				oversizedFileCounter += 1;
			}

			return f.FullName;
		}

		/// <summary>
		/// Written once at the top of each new file: the XML declaration, then a Header element
		/// carrying version "1.0" and the current local time.
		/// </summary>
		protected string GenerateFileHeader()
		{
			var sb = new StringBuilder();

			// XML declaration and elaborations
			sb.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");

			XmlHeaderNode mainNode = new XmlHeaderNode("1.0", DateTime.Now);
			sb.AppendLine(mainNode.ToXml());

			return sb.ToString();
		}

		[XmlRoot("Header")]
		public class XmlHeaderNode
		{
			/// <summary>
			/// XmlSerializer needs this public parameterless constructor.
			/// </summary>
			public XmlHeaderNode() { }

			public XmlHeaderNode(string traceFileVersion, DateTime creationDate)
			{
				TraceFileVersion = traceFileVersion;
				CreationDate = creationDate;
			}

			[XmlElement("TraceFileVersion")]
			public string TraceFileVersion { get; set; }

			[XmlElement("CreationDate")]
			public DateTime CreationDate { get; set; }

			public string ToXml()
			{
				return Braranex.SDK.CommonsUtils.ObjectsUtils.ConvertToXML(this, true, true);
			}
		}

		/// <summary>
		/// Builds one Trace element with type and date attributes. The ID, source, group, context
		/// and message children are added only when their values are not null. Elapsed appears only
		/// if at least one duration exists. Attached data goes into a CDATA section, so its text is
		/// written unescaped.
		/// </summary>
		protected string GenerateTrace(ITraceItem trace)
		{
			var outerNode = new XElement("Trace");
			outerNode.Add(new XAttribute("type", getXmlEnumAttributeValue(trace.TraceType)));
			outerNode.Add(new XAttribute("date", trace.Date.ToString(XML_SERIALIZATION_DATETIME_FORMAT, CultureInfo.InvariantCulture)));

			if (trace.ID != null) { outerNode.Add(new XElement("ID", trace.ID)); }
			if (trace.SourceTrace != null) { outerNode.Add(new XElement("SourceTraceID", trace.SourceTrace.ID)); }
			if (trace.TraceGroup != null) { outerNode.Add(new XElement("GroupID", trace.TraceGroup.ID)); }
			if (trace.ContextData != null) { outerNode.Add(new XElement("ContextData", trace.ContextData)); }
			if (trace.Message != null) { outerNode.Add(new XElement("Message", trace.Message)); }

			// Evaluation of defined elapsed
			var elapsedFromGroupCreation = trace.GetElapsedTimeFromTraceGroupCreation();
			var elapsedFromSourceTraceCreation = trace.GetElapsedTimeFromTraceSourceCreation();
			var elapsedNode = new XElement("Elapsed");
			if (elapsedFromGroupCreation.HasValue)
			{
				elapsedNode.Add(new XAttribute("FromGroupCreation", elapsedFromGroupCreation.ToString()));
			}
			if (elapsedFromSourceTraceCreation.HasValue)
			{
				elapsedNode.Add(new XAttribute("FromSourceCreation", elapsedFromSourceTraceCreation.ToString()));
			}
			if (elapsedNode.Attributes().Count() > 0) { outerNode.Add(elapsedNode); }

			// Evaluation of AttachedData
			if (trace.AttachedDataContext != AttachedDataTypes.None)
			{
				outerNode.Add(new XElement("AttachedDataContext", getXmlEnumAttributeValue(trace.AttachedDataContext)));
			}
			if (trace.AttachedData != null)
			{
				outerNode.Add(new XElement("AttachedData", new XCData(trace.AttachedData)));
			}

			return outerNode.ToString();
		}

		/// <summary>
		/// Returns the name from an XmlEnum attribute on the field that matches the value, and
		/// falls back to the value's own name otherwise. A combined flags value matches no single
		/// field, so it falls back too.
		/// </summary>
		private string getXmlEnumAttributeValue(Enum e)
		{
			foreach (FieldInfo fi in e.GetType().GetFields())
			{
				object[] attributes = fi.GetCustomAttributes(typeof(XmlEnumAttribute), false);
				if (e.ToString().Equals(fi.Name, StringComparison.InvariantCulture) && attributes != null && attributes.Length > 0)
				{
					return ((XmlEnumAttribute)attributes[0]).Name;
				}
			}

			return e.ToString();
		}

		#endregion
	}
}
