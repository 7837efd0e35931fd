using System;

namespace App.Strings {
	internal sealed class ReportStrings {

		private static string header;
		
		private static string footer;
		
		private static string separator;
		
		private static string title;

		private static bool initialized;

		private static string[] readerRegistration;

		private static string[] writerRegistration;

		/// <summary>
		/// Stores the registration of the reader as given.
		/// </summary>
		internal static void RegisterReader(string user, string email, string regCode) {
			readerRegistration = new string[] { user, email, regCode };
		}

		/// <summary>
		/// Stores the registration of the writer as given.
		/// </summary>
		internal static void RegisterWriter(string user, string email, string regCode) {
			writerRegistration = new string[] { user, email, regCode };
		}
	}
}
