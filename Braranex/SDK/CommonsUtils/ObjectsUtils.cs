using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Braranex.SDK.CommonsUtils
{
	/// <summary>
	/// Fornisce funzioni di utilità per elaborare gli oggetti
	/// </summary>
	static class ObjectsUtils
	{
		#region " Metodi pubblici "

		/// <summary>
		/// Restituisce un duplicato (tramite serializzazione) dell'oggetto indicato
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="sourceObj">Oggetto sorgente</param>
		public static T CloneObject<T>(T sourceObj)
		{
			using (MemoryStream memStream = new MemoryStream())
			{
				// The whole object graph must be marked [Serializable], otherwise Serialize
				// throws; the result is a deep copy.
				BinaryFormatter binaryFormatter = new BinaryFormatter();

				binaryFormatter.Serialize(memStream, sourceObj);
				// The stream is rewound because Serialize leaves its position at the end.
				memStream.Seek(0, System.IO.SeekOrigin.Begin);
				return (T)binaryFormatter.Deserialize(memStream);
			}
		}

		/// <summary>
		/// Provvede a copiare le proprietà e i campi dall'oggetto sorgente a quello di destinazione
		/// </summary>
		/// <param name="sourceObj">Oggetto sorgente</param>
		/// <param name="destinationObj">Oggetto di destinazione</param>
		/// <param name="matchType">Indica il tipo di oggetto sul quale rileva le proprietà</param>
		public static void CopyMembers(object sourceObj, object destinationObj, Type matchType)
		{
			CopyMembers(sourceObj, destinationObj, matchType, true, true);
		}

		/// <summary>
		/// Provvede a copiare le proprietà e i campi dall'oggetto sorgente a quello di destinazione specificando le opzioni di copia
		/// </summary>
		/// <param name="sourceObj">Oggetto sorgente</param>
		/// <param name="destinationObj">Oggetto di destinazione</param>
		/// <param name="matchType">Indica il tipo di oggetto sul quale rileva le proprietà</param>
		/// <param name="copyProperties">Indica di copiare le proprietà</param>
		/// <param name="copyFields">Indica di copiare i campi</param>
		public static void CopyMembers(object sourceObj, object destinationObj, Type matchType, bool copyProperties, bool copyFields)
		{
			if (sourceObj == null)
				throw new ArgumentNullException("Destination cannot be null.");

			if (destinationObj == null)
				throw new ArgumentNullException("Destination cannot be null.");

			// Type compatibility is checked inside the recursive helper, not here.
			copyMembersRecoursively(sourceObj, destinationObj, matchType, copyProperties, copyFields);
		}

		/// <summary>
		/// Provvede a copiare in modo ricorsivo le proprietà e i campi dall'oggetto sorgente a quello di destinazione
		/// </summary>
		/// <param name="sourceObj">Oggetto sorgente</param>
		/// <param name="destinationObj">Oggetto di destinazione</param>
		/// <param name="matchType">Indica il tipo di oggetto sul quale rileva le proprietà</param>
		/// <param name="copyProperties">Indica di copiare le proprietà</param>
		/// <param name="copyFields">Indica di copiare i campi</param>
		private static void copyMembersRecoursively(object sourceObj, object destinationObj, Type matchType, bool copyProperties, bool copyFields)
		{

			Type sourceType = sourceObj.GetType();
			Type destinationType = destinationObj.GetType();

			if (matchType != null)
			{
				// Both objects must be matchType or derive from it, so matching members can be
				// read from both.
				if (sourceType != matchType && !matchType.IsAssignableFrom(sourceType))
					throw new ArgumentException("Source object and destination object are not compatible");

				if (destinationType != matchType && !matchType.IsAssignableFrom(destinationType))
					throw new ArgumentException("Source object and destination object are not compatible");
			}

			if (copyProperties)
			{
				// Properties are looked up on matchType rather than on the runtime types, so
				// members only on derived types are not copied. matchType must not be null when
				// copying.
				PropertyInfo[] destinationProperties = matchType.GetProperties();

				foreach (PropertyInfo destinationProperty in destinationProperties)
				{

					if (!destinationProperty.CanWrite)
						continue;

					PropertyInfo[] sourceProperties = matchType.GetProperties();

					foreach (PropertyInfo sourceProperty in sourceProperties)
					{
						// Name and type must both match; read-only destination properties were
						// already skipped.
						if (sourceProperty.CanRead
                            && sourceProperty.Name == destinationProperty.Name
							&& sourceProperty.PropertyType == destinationProperty.PropertyType)
							destinationProperty.SetValue(destinationObj, sourceProperty.GetValue(sourceObj, null), null);
					}

				}
			}

			if (copyFields)
			{
				// Only public instance fields are copied; constants and static fields are left alone.
				FieldInfo[] destinationFields = matchType.GetFields(BindingFlags.Public | BindingFlags.Instance);

				foreach (FieldInfo destinationField in destinationFields)
				{
					FieldInfo[] sourceFields = matchType.GetFields(BindingFlags.Public | BindingFlags.Instance);

					foreach (FieldInfo sourceField in sourceFields)
					{
						if (sourceField.Name == destinationField.Name
							             && sourceField.FieldType == destinationField.FieldType)
							destinationField.SetValue(destinationObj, sourceField.GetValue(sourceObj));
					}

				}

			}
		}
	
		/// <summary>
		/// Provvede a convertire un oggetto in Xml
		/// </summary>
		/// <param name="obj">Oggetto</param>
		/// <returns>Xml relativo</returns>
		public static string ConvertToXML(object obj)
		{
			return ConvertToXML(obj, false, false, Encoding.UTF8, false);
		}

		/// <summary>
		/// Provvede a convertire un oggetto in Xml
		/// </summary>
		/// <param name="obj">Oggetto</param>
		/// <param name="omitXmlDeclaration">Omette l'intestazione Xml, solitamente è utile in situazioni Soap</param>
		/// <returns>Xml relativo</returns>
		public static string ConvertToXML(object obj, bool omitXmlDeclaration)
		{
			return ConvertToXML(obj, omitXmlDeclaration, false, Encoding.UTF8, false);
		}
	
		/// <summary>
		/// Provvede a convertire un oggetto in Xml
		/// </summary>
		/// <param name="obj">Oggetto</param>
		/// <param name="omitXmlDeclaration">Omette l'intestazione Xml, solitamente è utile in situazioni Soap</param>
		/// <param name="omitRootAttributes">Omette gli attributi radice come gli attributi che descrivono il namespace Xml ed il namespace Xsd</param>
		/// <returns>Xml relativo</returns>
		public static string ConvertToXML(object obj, bool omitXmlDeclaration, bool omitRootAttributes)
		{
			return ConvertToXML(obj, omitXmlDeclaration, omitRootAttributes, Encoding.UTF8, false);
		}
	
		/// <summary>
		/// Provvede a convertire un oggetto in Xml
		/// </summary>
		/// <param name="obj">Oggetto</param>
		/// <param name="omitXmlDeclaration">Omette l'intestazione Xml, solitamente è utile in situazioni Soap</param>
		/// <param name="textEncoding">Text encoding di default System.Text.Encoding.UTF8</param>
		/// <returns>Xml relativo</returns>
		public static string ConvertToXML(object obj, bool omitXmlDeclaration, Encoding textEncoding)
		{
			return ConvertToXML(obj, omitXmlDeclaration, false, textEncoding, false);
		}

		/// <summary>
		/// Provvede a convertire un oggetto in Xml
		/// </summary>
		/// <param name="obj">Oggetto</param>
		/// <param name="omitXmlDeclaration">Omette l'intestazione Xml, solitamente è utile in situazioni Soap</param>
		/// <param name="omitRootAttributes">Omette gli attributi radice come gli attributi che descrivono il namespace Xml ed il namespace Xsd</param>
		/// <param name="textEncoding">Text encoding di default System.Text.Encoding.UTF8</param>
		/// <returns>Xml relativo</returns>
		public static string ConvertToXML(object obj, bool omitXmlDeclaration, bool omitRootAttributes, Encoding textEncoding)
		{
			return ConvertToXML(obj, omitXmlDeclaration, omitRootAttributes, textEncoding, false);
		}

		/// <summary>
		/// Provvede a convertire un oggetto in Xml
		/// </summary>
		/// <param name="obj">Oggetto</param>
		/// <param name="omitXmlDeclaration">Omette l'intestazione Xml, solitamente è utile in situazioni Soap</param>
		/// <param name="omitRootAttributes">Omette gli attributi radice come gli attributi che descrivono il namespace Xml ed il namespace Xsd</param>
		/// <param name="textEncoding">Text encoding di default System.Text.Encoding.UTF8</param>
		/// <param name="raiseExceptions">In caso di errore rimanda l'eccezione al chiamante in caso contrario restituisce un null</param>
		/// <returns>Xml relativo</returns>
		public static string ConvertToXML(object obj, bool omitXmlDeclaration, bool omitRootAttributes, Encoding textEncoding, bool raiseExceptions)
		{
			try
			{
				if (obj == null)
					return string.Empty;

				if (textEncoding == null)
					textEncoding = Encoding.UTF8;

				XmlWriterSettings settings = new XmlWriterSettings();
				settings.IndentChars = "\t";
				settings.Indent = true;
				// The output and its declaration use textEncoding.
				settings.Encoding = textEncoding;
				settings.OmitXmlDeclaration = omitXmlDeclaration;

				XmlSerializerNamespaces ns = new XmlSerializerNamespaces();

				// Registering an empty prefix and namespace stops XmlSerializer from adding the
				// xmlns:xsi and xmlns:xsd attributes on the root.
				if (omitRootAttributes)
					ns.Add("", "");

				string xmlOutput = string.Empty;

				using (MemoryStream memoryStream = new MemoryStream())
				{
					using (StreamWriter textWriter = new StreamWriter(memoryStream, textEncoding))
					{
						using (XmlWriter xmlWriter = XmlWriter.Create(textWriter, settings))
						{
							XmlSerializer xs = new XmlSerializer(obj.GetType());
							xs.Serialize(xmlWriter, obj, ns);

							// Rewinding happens while the XmlWriter is still open, so everything
							// read depends on what has been flushed to the stream at that point.
							memoryStream.Position = 0;
							using (StreamReader streamReader = new StreamReader(memoryStream, textEncoding))
							{
								xmlOutput = streamReader.ReadToEnd();
							}

						}

					}

				}

				return xmlOutput;

			}
			catch (Exception ex)
			{
                // With raiseExceptions false, any failure yields null, while a null object yields
                // an empty string; callers can tell these cases apart.
                if (raiseExceptions)
                    throw ex;
                else
					return null;
			}

		}
		
		/// <summary>
		/// Restituisce l'oggetto ottenuto dall'Xml
		/// </summary>
		/// <param name="xml">Xml dell'oggetto</param>
		/// <param name="type">Tipo dell'oggetto</param>
		public static object GetInstanceFromXML(string xml, Type type)
		{

			if (string.IsNullOrEmpty(xml))
				return null;


			XmlSerializer xs = new XmlSerializer(type);

			using (StringReader stringReader = new StringReader(xml))
			{
				using (XmlTextReader xmlReader = new XmlTextReader(stringReader))
				{
					// DTDs are prohibited and the external resolver removed, so script XML cannot
					// pull in external entities or files.
					xmlReader.DtdProcessing = DtdProcessing.Prohibit;
					xmlReader.XmlResolver = null;
					return xs.Deserialize(xmlReader);
				}
			}
		}
	
		/// <summary>
		/// Restituisce l'oggetto ottenuto dall'Xml
		/// </summary>
		/// <param name="xml">Xml dell'oggetto</param>
		public static T GetInstanceFromXML<T>(string xml)
		{

			if (string.IsNullOrEmpty(xml))
				return default(T);


			XmlSerializer xs = new XmlSerializer(typeof(T));

			using (StringReader stringReader = new StringReader(xml))
			{
				using (XmlTextReader xmlReader = new XmlTextReader(stringReader))
				{
					xmlReader.DtdProcessing = DtdProcessing.Prohibit;
					xmlReader.XmlResolver = null;
					return (T)xs.Deserialize(xmlReader);
				}
			}
		}
	
		/// <summary>
		/// Carica in un oggetto esistente le informazioni ottenute dall'Xml
		/// </summary>
		/// <typeparam name="T">Tipo dell'oggetto</typeparam>
		/// <param name="xml">Xml dell'oggetto</param>
		/// <param name="objectToLoad">Oggetto da caricare</param>
		public static void LoadInstanceFromXML<T>(string xml, ref T objectToLoad)
		{
			if (xml == null || xml.Trim().Length == 0)
				throw new ArgumentException("xml source cannot be null or empty");

			if (objectToLoad == null)
				throw new ArgumentException("objectToLoad cannot be nothing");

			// The freshly deserialised object's readable properties and public fields are copied
			// onto the caller's instance; the reference itself is left unchanged.
			T newObject = ObjectsUtils.GetInstanceFromXML<T>(xml);

			if (objectToLoad != null)
				ObjectsUtils.CopyMembers(newObject, objectToLoad, typeof(T), true, true);
		}

		#endregion

	}
}
