/*
 * Sends one file to the destinations saved by the Config control under the same registry subkey.
 * The constructor reads those settings into fields and, the first time any instance is built,
 * triggers license registration. Print decrypts its argument into a file path. It then places
 * copies in the server hot folder together with a .pcf list that pairs each copy with a printer,
 * and prints directly to each chosen local printer. The result is an empty string, or the
 * exception message if local printing throws. Exceptions from the server branch propagate to the
 * caller.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using Microsoft.Win32;
using Test;
using PrintServer.Core;

namespace qPrint
{
	public class QuickPrint
	{
		/// <summary>
		/// Process-wide flag: 0 until the first QuickPrint is constructed, and that construction
		/// calls IxbevelLicense.Init.
		/// </summary>
		static int lm = 0;

		private bool server;
		private bool local;
		private string folder = "";
		private string serverPrinters = "";
		private string localPrinters = "";
		private string subkey = "";

		public QuickPrint(string subkey)
		{
			// CreateSubKey makes the key if it is missing, so absent values fall back to "no" and
			// empty strings: both destinations are off.
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Sample Computer\" + subkey))
			{
				this.subkey = subkey;

				if (lm == 0)
				{
					Test.IxbevelLicense.Init();
					lm = 1;
				}


				server = key.GetValue("server", "no").ToString() == "yes";
				local = key.GetValue("local", "no").ToString() == "yes";
				folder = key.GetValue("folder", "").ToString();
				serverPrinters = key.GetValue("server-printers", "").ToString();
				localPrinters = key.GetValue("local-printers", "").ToString();
			}
		}

		public string Print(string filePath)
		{
			// The argument is Base64 cipher text rather than a plain path. Input that is not valid
			// Base64 throws here, before any printing.
			filePath = DecryptText(filePath, "aofy54gbsu");
			if (server && serverPrinters.Length > 0) 
			{
				string[] pl = serverPrinters.Split(new char[] {';'});
				// Copies go into a subfolder named after the subkey, which CreateDirectory makes
				// if it is missing.
				string newDir = Path.Combine(folder, subkey);
				Directory.CreateDirectory(newDir);
				string newFile = Path.Combine(newDir, Path.GetFileName(filePath));
				string[] lines = new string[pl.Length];
				// For printers "P1;P2" and report.pdf, the copies are newDir\report.pdf and
				// newDir\1_report.pdf. File.Copy does not overwrite, so it throws if a copy with
				// that name already exists.
				for (int i = 0; i < pl.Length; i++) 
				{
					// a copy for each printer: the hot folder moves or deletes a file once it has printed it
					string copy = i == 0 ? newFile : Path.Combine(newDir, i + "_" + Path.GetFileName(filePath));
					File.Copy(filePath, copy);
					lines[i] = copy + "\t" + pl[i];
				}
				// The .pcf shares the first copy's name, for example report.pcf. It has one
				// tab-separated "copy path, printer" line per printer and is written only after
				// all copies exist.
				File.WriteAllText(Path.ChangeExtension(newFile, ".pcf"), string.Join(Environment.NewLine, lines));
			}
			if (local)
			{
				try
				{
					string progress = "";

					string[] printers = localPrinters.Split(new char[] { ';' });
					foreach (string pr in printers)
					{
						string ret;
						// A 100 ms pause comes before each local print job.
						System.Threading.Thread.Sleep(100);
						PdfPrint.PrintDocument(filePath, pr, PrintEngine.AdvancedPrinting, PaperOrientation.portrait, 100, PrintMode.fit, false, 1, -1, "", null, false, "", "", out ret);
						progress += ret + "\r\n";
					}
				}
				catch (Exception e)
				{
					// The first failing printer ends the loop, and later printers are not tried.
					return e.Message;
				}
			}

			return "";
		}


		/// <summary>
		/// Mirror of DecryptText: the same derived key, IV and CBC mode, with the result encoded as
		/// Base64.
		/// </summary>
		private string EncryptText(string plainText, string passPhrase)
		{
			byte[] keyBytes = Encoding.UTF8.GetBytes("soct5s4flo92sbna");
			byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
			byte[] bytes = new PasswordDeriveBytes(passPhrase, null).GetBytes(32);
			ICryptoTransform cryptoTransform = new RijndaelManaged { Mode = CipherMode.CBC }.CreateEncryptor(bytes, keyBytes);
			MemoryStream memoryStream = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write);
			cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
			cryptoStream.FlushFinalBlock();
			byte[] arr = memoryStream.ToArray();
			memoryStream.Close();
			cryptoStream.Close();
			return Convert.ToBase64String(arr);
		}
		private string DecryptText(string cipherText, string passPhrase)
		{
			byte[] keyBytes = Encoding.ASCII.GetBytes("soct5s4flo92sbna");
			byte[] bytes1 = Convert.FromBase64String(cipherText);
			// A 32-byte AES key is derived from the passphrase with PasswordDeriveBytes and no
			// salt, and a fixed ASCII string is used as the CBC IV.
			byte[] bytes2 = new PasswordDeriveBytes(passPhrase, null).GetBytes(32);
			ICryptoTransform cryptoTransform = new RijndaelManaged()
			{
				Mode = CipherMode.CBC
			}.CreateDecryptor(bytes2, keyBytes);
			MemoryStream memoryStream = new MemoryStream(bytes1);
			CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Read);
			// The plaintext is never longer than the cipher text, so a buffer of that size holds
			// it, and count trims away the padding.
			byte[] buffer = new byte[bytes1.Length];
			int count = cryptoStream.Read(buffer, 0, buffer.Length);
			memoryStream.Close();
			cryptoStream.Close();
			return Encoding.UTF8.GetString(buffer, 0, count);
		}
	}
}
