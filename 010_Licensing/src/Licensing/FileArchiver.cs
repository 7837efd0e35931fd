/*
 * Packs a directory tree into one gzip-compressed stream of length-prefixed entries and unpacks it
 * again, and also wraps the Ionic zip library to save or extract whole directories. Each entry is
 * a 4-byte name length, the name as 2-byte chars, a 4-byte content length, then the raw bytes, all
 * in BitConverter's machine byte order. CompressDirectory feeds each relative path to
 * AppendFileEntry, and DecompressArchive calls ReadFileEntry until it returns false. The zip
 * methods catch every exception and return false instead.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Ionic.Zip;

namespace Licensing
{
	internal static class FileArchiver
	{
		internal static void AppendFileEntry(string baseDirectory, string relativePath, GZipStream stream)
		{
			char[] array = relativePath.ToCharArray();
			// The prefix counts chars, not bytes: "a\b.txt" writes 7, then 14 name bytes follow.
			stream.Write(BitConverter.GetBytes(array.Length), 0, 4);
			char[] chars = array;
			for (int i = 0; i < chars.Length; i++)
			{
				char value = chars[i];
				stream.Write(BitConverter.GetBytes(value), 0, 2);
			}
			byte[] contents = File.ReadAllBytes(Path.Combine(baseDirectory, relativePath));
			stream.Write(BitConverter.GetBytes(contents.Length), 0, 4);
			stream.Write(contents, 0, contents.Length);
		}

		internal static bool ReadFileEntry(string baseDirectory, GZipStream stream)
		{
			byte[] array = new byte[4];
			// A clean end of the stream lands here, and this false is what stops
			// DecompressArchive's loop.
			if (!FileArchiver.ReadExact(stream, array, 4))
			{
				return false;
			}
			int nameLength = BitConverter.ToInt32(array, 0);
			array = new byte[2];
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < nameLength; i++)
			{
				if (!FileArchiver.ReadExact(stream, array, 2))
				{
					return false;
				}
				char value = BitConverter.ToChar(array, 0);
				stringBuilder.Append(value);
			}
			string @string = stringBuilder.ToString();
			array = new byte[4];
			if (!FileArchiver.ReadExact(stream, array, 4))
			{
				return false;
			}
			int contentLength = BitConverter.ToInt32(array, 0);
			array = new byte[contentLength];
			int offset = 0;
			while (offset < array.Length)
			{
				int read = stream.Read(array, offset, array.Length - offset);
				if (read <= 0)
				{
					break;
				}
				offset += read;
			}
			// An entry whose resolved path falls outside the base directory is skipped, but its
			// bytes are already consumed and true is returned, so the following entries still line
			// up and reading continues.
			string fullPath = Path.GetFullPath(Path.Combine(baseDirectory, @string));
			// The trailing separator keeps a base of "C:\data" from matching "C:\database\x"; the
			// comparison ignores case.
			string fullBase = Path.GetFullPath(baseDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			if (!fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
			string directoryName = Path.GetDirectoryName(fullPath);
			if (!Directory.Exists(directoryName))
			{
				Directory.CreateDirectory(directoryName);
			}
			using (FileStream fileStream = new FileStream(fullPath, FileMode.Create, FileAccess.Write, FileShare.None))
			{
				fileStream.Write(array, 0, contentLength);
			}
			return true;
		}

		/// <summary>
		/// Stream.Read may return fewer bytes than asked, so this loops until count bytes are
		/// filled and returns false if the stream ends first.
		/// </summary>
		private static bool ReadExact(Stream stream, byte[] buffer, int count)
		{
			int offset = 0;
			while (offset < count)
			{
				int read = stream.Read(buffer, offset, count - offset);
				if (read <= 0)
				{
					return false;
				}
				offset += read;
			}
			return true;
		}

		private static void CompressDirectory(string sourceDirectory, string archivePath)
		{
			string[] files = Directory.GetFiles(sourceDirectory, StringTable.cb09b8fb8e623f2155eb202bd48a18a94(8065), SearchOption.AllDirectories);
			// Strips the source path and its separator: "C:\src" gives 7, turning
			// "C:\src\sub\f.txt" into "sub\f.txt"; a source already ending in a separator uses its
			// own length.
			int prefixLength = (sourceDirectory[sourceDirectory.Length - 1] != Path.DirectorySeparatorChar) ? (sourceDirectory.Length + 1) : sourceDirectory.Length;
			using (FileStream fileStream = new FileStream(archivePath, FileMode.Create, FileAccess.Write, FileShare.None))
			{
				using (GZipStream stream = new GZipStream(fileStream, CompressionMode.Compress))
				{
					string[] array = files;
					for (int i = 0; i < array.Length; i++)
					{
						string relativePath = array[i].Substring(prefixLength);
						FileArchiver.AppendFileEntry(sourceDirectory, relativePath, stream);
					}
				}
			}
		}

		private static void DecompressArchive(string archivePath, string baseDirectory)
		{
			using (FileStream fileStream = new FileStream(archivePath, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				using (GZipStream stream = new GZipStream(fileStream, CompressionMode.Decompress))
				{
					// All the work happens in the condition, one entry per pass.
					while (FileArchiver.ReadFileEntry(baseDirectory, stream))
					{
					}
				}
			}
		}

		internal static bool ZipDirectory(string sourceDirectory, string zipPath)
		{
			bool result;
			try
			{
				using (Ionic.Zip.ZipFile zipFile = new Ionic.Zip.ZipFile())
				{
					// The empty path places the directory's contents at the archive root.
					zipFile.AddDirectory(sourceDirectory, "");
					zipFile.Save(zipPath);
				}
				result = true;
			}
			catch (Exception)
			{
				result = false;
			}
			return result;
		}

		internal static bool ExtractZip(string archivePath, string zipPath)
		{
			bool result;
			try
			{
				new Ionic.Zip.ZipFile();
				using (Ionic.Zip.ZipFile zipFile = Ionic.Zip.ZipFile.Read(archivePath))
				{
					// Files already in the destination are replaced without error.
					zipFile.ExtractExistingFile = ExtractExistingFileAction.OverwriteSilently;
					// Only entries matching the selection string are extracted, into the directory
					// given by zipPath.
					zipFile.ExtractSelectedEntries(StringTable.cb09b8fb8e623f2155eb202bd48a18a94(35058), "", zipPath);
				}
				result = true;
			}
			catch (Exception)
			{
				result = false;
			}
			return result;
		}
	}
}
