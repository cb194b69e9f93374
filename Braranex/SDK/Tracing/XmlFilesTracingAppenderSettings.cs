/*
 * Carries the folder paths, file-name template, extension and size limit read by
 * XmlFilesTracingAppender. The constructor rejects empty arguments and makes the extension start
 * with a dot; these four values are read-only afterwards. The date and time formats, the separator
 * replacement and the size limit can be changed later. Setting MaximumFileSize parses the text and
 * stores the byte count that the appender compares file lengths with.
 */
using System;


namespace Braranex.SDK.Tracing
{
	/// <summary>
	/// Definisce una classe di 'settings' per il funzionamento di appenders che scrivono su file in formato indentato leggibile
	/// </summary>
	[Serializable]
	public class XmlFilesTracingAppenderSettings : ITracingAppenderSettings
	{
		#region internal constants

		/// <summary>
		/// The escaped '-', ':' and '.' stay literal in .NET custom date and time formats.
		/// </summary>
		internal const string DEFAULT__TRACE_DATE_FORMAT = "yyyy\\-MM\\-dd";
		internal const string DEFAULT__TRACE_TIME_FORMAT = "HH\\:mm\\:ss\\.fff";
		internal const string DEFAULT__MAXIMUM_FILE_SIZE = "50Mb";
		/// <summary>
		/// Equals 52428800 bytes, the value "50Mb" parses to. The byte default is not derived from
		/// the text default, so the two must be changed together.
		/// </summary>
		internal const int DEFAULT__MAXIMUM_FILE_SIZE_IN_BYTES = 50 * 1024 * 1024;

		#endregion

		#region Constructors

		public XmlFilesTracingAppenderSettings(string tracesFilesBaseDirPath,
			string tracesFilesSubDirPath, string fileName, string fileExtension)
		{
			// Verifica parametri
			if (tracesFilesBaseDirPath.IsEmpty()) { throw new ArgumentException("Il parametro 'tracesFilesBaseDirPath' non deve essere vuoto"); }
			if (tracesFilesSubDirPath.IsEmpty()) { throw new ArgumentException("Il parametro 'tracesFilesSubDirPath' non deve essere vuoto"); }
			if (fileName.IsEmpty()) { throw new ArgumentException("Il parametro 'fileName' non deve essere vuoto"); }
			if (fileExtension.IsEmpty()) { throw new ArgumentException("Il parametro 'fileExtension' non deve essere vuoto"); }

			// Inizializzazione valori formato file
			fileExtension = fileExtension.Trim();
			// For example, " xml " becomes ".xml" and "trace.xml" becomes ".trace.xml".
			if (!fileExtension.StartsWith(".")) { fileExtension = String.Format(".{0}", fileExtension); }

			// Memorizza le impostazioni
			_TraceFilesBaseDirectoryPath = tracesFilesBaseDirPath;
			_TraceFilesSubDirectoriesPath = tracesFilesSubDirPath;
			_TraceFileNameFormat = fileName;
			_TraceFileExtension = fileExtension;
		}

		#endregion

		#region Public properties

		protected string _TraceFilesBaseDirectoryPath = String.Empty;
		public string TraceFilesBaseDirectoryPath { get { return _TraceFilesBaseDirectoryPath; } }

		protected string _TraceFilesSubDirectoriesPath = String.Empty;
		public string TraceFilesSubDirectoriesPath { get { return _TraceFilesSubDirectoriesPath; } }

		protected string _TraceFileNameFormat = "MyApp";
		public string TraceFileName { get { return _TraceFileNameFormat; } }

		protected string _TraceFileExtension = ".trace.xml";
		public string TraceFileExtension { get { return _TraceFileExtension; } }

		protected string _ReplacementStringWhenEqualToFieldsSeparator = null;
		public string ReplacementStringWhenEqualToFieldsSeparator
		{
			get { return _ReplacementStringWhenEqualToFieldsSeparator; }
			set { _ReplacementStringWhenEqualToFieldsSeparator = value; }
		}

		protected string _LogDateFormat = DEFAULT__TRACE_DATE_FORMAT;
		public string LogDateFormat
		{
			get { return _LogDateFormat; }
			set { _LogDateFormat = value; }
		}

		protected string _LogTimeFormat = DEFAULT__TRACE_TIME_FORMAT;
		public string LogTimeFormat
		{
			get { return _LogTimeFormat; }
			set { _LogTimeFormat = value; }
		}

		protected string _MaximumFileSize = DEFAULT__MAXIMUM_FILE_SIZE;
		public string MaximumFileSize
		{
			get { return _MaximumFileSize; }
			set
			{
				// Parsing runs before either field is assigned. Null, empty or malformed text
				// throws ArgumentException and leaves both the text and the byte count unchanged.
				_MaximumFileSizeInBytes = (long)XmlFilesTracingAppender.GetFileSizeInBytes(value);
				_MaximumFileSize = value.Trim();
			}
		}

		protected long _MaximumFileSizeInBytes = DEFAULT__MAXIMUM_FILE_SIZE_IN_BYTES;
		public long MaximumFileSizeInBytes { get { return _MaximumFileSizeInBytes; } }

		#endregion

		#region Public methods

		public object Clone() { return Braranex.SDK.CommonsUtils.ObjectsUtils.CloneObject(this); }

		#endregion
	}
}
