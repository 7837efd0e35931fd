/*
 * Shared helpers for the licensing code: debug logging through ConfigUpdater.logger, key lookups
 * in a loaded XML config document, waiting on and retiring queued files, XML serialization to and
 * from files, and a server-OS check. Every constant and message comes from ConfigNumbers and
 * StringTable lookups, so retry limits, delays and texts are set there. ConfigDocument must be
 * assigned before GetConfigValue can find anything. The file methods block the calling thread with
 * sleeps between retries.
 */
namespace Licensing
{
	internal static class Localizer
	{
		internal static System.Xml.XmlDocument ConfigDocument = null;

		private const int OsAnyServer = 29;

		[System.Runtime.InteropServices.DllImport("shlwapi.dll", SetLastError = true, EntryPoint = "#437")]
		private static extern bool IsOS(int os);

		/// <summary>
		/// Evaluated once, when the class is first used: a special folder chosen by lookup, joined
		/// to a looked-up suffix.
		/// </summary>
		internal static string DataFolderPath = System.Environment.GetFolderPath((System.Environment.SpecialFolder)ConfigNumbers.GetValue(2912)) + StringTable.GetString(14204);

		/// <summary>
		/// Starts with an empty handler, so RaiseMessageLogged can invoke the event without a null
		/// check when nothing has subscribed.
		/// </summary>
		public static event System.EventHandler<MessageEventArgs> MessageLogged = delegate (object sender, MessageEventArgs args)
		{
		};

		/// <summary>
		/// Logs the given path, then each file in its directory that matches the looked-up pattern
		/// and search option, with the same looked-up text before and after the list.
		/// </summary>
		internal static void LogDirectoryFiles(string filePath)
		{
			string path = System.IO.Path.GetDirectoryName(filePath);
			ConfigUpdater.logger.Debug(StringTable.GetString(12903) + filePath);
			ConfigUpdater.logger.Debug(StringTable.GetString(12968));
			string[] files = System.IO.Directory.GetFiles(path, StringTable.GetString(8065), (System.IO.SearchOption)ConfigNumbers.GetValue(2796));
			// The start index and the step both come from lookups, so they decide which matches
			// get logged.
			for (int i = ConfigNumbers.GetValue(2800); i < files.Length; i += ConfigNumbers.GetValue(2804))
			{
				string file = files[i];
				ConfigUpdater.logger.Debug(StringTable.GetString(13027) + file);
			}
			ConfigUpdater.logger.Debug(StringTable.GetString(12968));
		}

		/// <summary>
		/// Does nothing when the file is missing. Otherwise it renames the file by appending a
		/// suffix, polls until the file is unlocked or the attempt limit is hit, deletes it, then
		/// sends a pipe notification.
		/// </summary>
		internal static void ArchiveQueueItem(BarcodeOCR.Contracts.Models.QueueData queueData)
		{
			if (System.IO.File.Exists(queueData.FilePath))
			{
				try
				{
					System.IO.File.Move(queueData.FilePath, queueData.FilePath + StringTable.GetString(13040));
					// The path changes only after Move succeeds. If the rename fails, the original
					// path is polled and deleted, and the caller keeps seeing the original path.
					queueData.FilePath += StringTable.GetString(13040);
					System.Threading.Thread.Sleep(ConfigNumbers.GetValue(2808));
				}
				catch (System.Exception e)
				{
					LogDebug(StringTable.GetString(13055) + e.Message);
				}
				try
				{
					int attempt = ConfigNumbers.GetValue(2812);
					while (PdfProcessor.IsFileLocked(queueData.FilePath))
					{
						// Hitting the limit only ends the wait. The delete below is still
						// attempted.
						if (attempt >= ConfigNumbers.GetValue(2816))
						{
							LogDebug(StringTable.GetString(13187) + System.IO.Path.GetFileNameWithoutExtension(queueData.FilePath) + StringTable.GetString(13240) + ConfigNumbers.GetValue(2840) + StringTable.GetString(13291));
							break;
						}
						LogDebug(StringTable.GetString(13310) + attempt + StringTable.GetString(13504));
						attempt += ConfigNumbers.GetValue(2848);
						System.Threading.Thread.Sleep(ConfigNumbers.GetValue(2852));
					}
					LogDebug(StringTable.GetString(13507));
					System.IO.File.Delete(queueData.FilePath);
					// Runs only if Delete did not throw, because both calls share one try block.
					PipeNotifier.SendNotification("", ConfigNumbers.GetValue(2856), ConfigNumbers.GetValue(2860), "");
				}
				catch (System.Exception ex)
				{
					LogDebug(StringTable.GetString(13612) + ex);
				}
				LogDebug(StringTable.GetString(13784));
			}
		}

		/// <summary>
		/// Wraps the key in a looked-up prefix and suffix to form an XPath query. A null
		/// ConfigDocument or a missing node throws inside the try, so both cases return an empty
		/// string.
		/// </summary>
		internal static string GetConfigValue(string key)
		{
			try
			{
				return ConfigDocument.SelectSingleNode(StringTable.GetString(13895) + key + StringTable.GetString(13954)).InnerText;
			}
			catch (System.Exception)
			{
				return "";
			}
		}

		/// <summary>
		/// Retries opening the file and reading one byte until that succeeds or the counter passes
		/// the limit. Each outcome returns its own looked-up flag.
		/// </summary>
		internal static bool WaitForFileAccess(string filePath)
		{
			int attempt = ConfigNumbers.GetValue(2864);
			while (true)
			{
				// The counter is raised before each try, so the count logged on success includes
				// the successful attempt.
				attempt += ConfigNumbers.GetValue(2868);
				try
				{
					using (System.IO.FileStream fileStream = new System.IO.FileStream(filePath, (System.IO.FileMode)ConfigNumbers.GetValue(2872), (System.IO.FileAccess)ConfigNumbers.GetValue(2876), (System.IO.FileShare)ConfigNumbers.GetValue(2880), ConfigNumbers.GetValue(2884)))
					{
						fileStream.ReadByte();
						break;
					}
				}
				catch (System.Exception ex)
				{
					LogDebug(StringTable.GetString(13959) + ex);
					if (attempt > ConfigNumbers.GetValue(2888))
					{
						LogDebug(StringTable.GetString(14050));
						return ConfigNumbers.GetValue(2892) != 0;
					}
					System.Threading.Thread.Sleep(ConfigNumbers.GetValue(2896));
				}
			}
			LogDebug(StringTable.GetString(14123) + attempt);
			return ConfigNumbers.GetValue(2900) != 0;
		}

		internal static string ExecutableDirectory
		{
			get
			{
				// CodeBase is a URI, so the path is unescaped (for example %20 becomes a space)
				// before the directory is taken.
				System.UriBuilder uriBuilder = new System.UriBuilder(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
				return System.IO.Path.GetDirectoryName(System.Uri.UnescapeDataString(uriBuilder.Path));
			}
		}

		public static void LogDebug(object message)
		{
			ConfigUpdater.logger.Debug(message);
		}

		internal static string GetBaseDirectory()
		{
			return System.AppDomain.CurrentDomain.BaseDirectory;
		}

		public static void LogError(object message)
		{
			ConfigUpdater.logger.Debug(message);
			// A null message throws at ToString, after the debug write has already happened.
			ConfigUpdater.LogError(null, string.Empty, message.ToString());
		}

		public static void LogTrace(object message)
		{
		}

		public static void LogError(string message, System.Exception exception)
		{
		}

		private static void RaiseMessageLogged(MessageEventArgs args)
		{
			MessageLogged(null, args);
		}

		/// <summary>
		/// Nothing is written for a null value. Serializing by runtime type includes members of
		/// derived types. Any failure is swallowed, so the caller gets no signal.
		/// </summary>
		public static void SerializeToFile<T>(T value, string filePath)
		{
			if (value == null)
			{
				return;
			}
			try
			{
				System.Xml.XmlWriterSettings xmlWriterSettings = new System.Xml.XmlWriterSettings();
				xmlWriterSettings.NewLineHandling = (System.Xml.NewLineHandling)ConfigNumbers.GetValue(2904);
				System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(value.GetType());
				using (System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create(filePath, xmlWriterSettings))
				{
					xmlSerializer.Serialize(xmlWriter, value);
				}
			}
			catch (System.Exception)
			{
			}
		}

		public static T DeserializeFromFile<T>(string filePath)
		{
			if (string.IsNullOrEmpty(filePath))
			{
				return default(T);
			}
			T value = default(T);
			try
			{
				System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
				// With a null resolver, external DTDs and entities are not fetched while loading
				// or reading.
				xmlDocument.XmlResolver = null;
				xmlDocument.Load(filePath);
				using (System.IO.StringReader textReader = new System.IO.StringReader(xmlDocument.OuterXml))
				{
					System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
					using (System.Xml.XmlReader xmlReader = new System.Xml.XmlTextReader(textReader) { XmlResolver = null })
					{
						value = (T)xmlSerializer.Deserialize(xmlReader);
						xmlReader.Close();
					}
					textReader.Close();
				}
			}
			catch (System.Exception)
			{
			}
			// Stays default(T) after any load or parse failure, so failure and a missing file look
			// the same to the caller.
			return value;
		}

		/// <summary>
		/// Texts are written in the program's one language; there is no translation table.
		/// </summary>
		internal static string Translate(string text)
		{
			return text;
		}

		public static bool IsServerOperatingSystem()
		{
			return IsOS(ConfigNumbers.GetValue(2908));
		}
	}
}
