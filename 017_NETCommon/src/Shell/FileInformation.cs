/*
 * Asks the Windows shell, through SHGetFileInfoA, for the type name and the small and large icons
 * of a path, and keeps them for the read-only properties. The constructor runs both queries, so
 * all three values are set before the object is returned. Dispose releases the two icon handles.
 * SHGFI_USEFILEATTRIBUTES with FILE_ATTRIBUTE_NORMAL makes the shell answer from the name and
 * extension, not from a file on disk.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace NETCommon.Shell
{
	public class FileInformation : IDisposable
	{
		/// <summary>
		/// Matches the shell's ANSI SHFILEINFO layout, with its two strings marshalled inline at
		/// fixed sizes of 260 and 80 characters.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
		internal struct SHFILEINFO
		{
			public IntPtr hIcon;
			public int    iIcon;
			public int    dwAttributes;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=260)]
			public string szDisplayName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=80)]
			public string szTypeName;
		}

		[DllImport("shell32.dll")]
		private static extern int SHGetFileInfoA ( string path, uint attributes, ref SHFILEINFO shfi, uint fileInfoSize, uint flags );
		
		[DllImport("user32.dll")]
		private static extern int DestroyIcon ( IntPtr iconHandle );

		private const uint SHGFI_TYPENAME       = 0x400;
		private const uint SHGFI_ICON           = 0x100;
		private const uint SHGFI_LARGEICON      = 0x0;    // 'Large icon
		private const uint SHGFI_SMALLICON      = 0x1;    // 'Small icon
		private const uint SHGFI_USEFILEATTRIBUTES = 0x10;
		private const uint FILE_ATTRIBUTE_NORMAL   = 0x80;

		string typeName;
		Icon smallIcon;
		Icon largeIcon;

		private void Init( string fileName )
		{
			FileInformation.SHFILEINFO shinfo = new FileInformation.SHFILEINFO();

            SHGetFileInfoA(fileName, FILE_ATTRIBUTE_NORMAL, ref shinfo, (uint)Marshal.SizeOf(shinfo),SHGFI_ICON | SHGFI_TYPENAME | SHGFI_SMALLICON | SHGFI_USEFILEATTRIBUTES);
			smallIcon = Icon.FromHandle( shinfo.hIcon );
			// The type name is copied out here because the struct is reused by the second query.
			typeName = shinfo.szTypeName;

            SHGetFileInfoA(fileName, FILE_ATTRIBUTE_NORMAL, ref shinfo, (uint)Marshal.SizeOf(shinfo), SHGFI_ICON | SHGFI_LARGEICON | SHGFI_USEFILEATTRIBUTES );
			largeIcon = Icon.FromHandle( shinfo.hIcon );
		}

		public FileInformation( string fileName )
		{
			this.Init( fileName );
		}

		public Icon SmallIcon
		{
			get
			{
				return smallIcon;
			}
		}

		public Icon LargeIcon
		{
			get
			{
				return largeIcon;
			}
		}

		public string FileTypeName
		{
			get
			{
				return typeName;
			}
		}

		/// <summary>
		/// Icon.FromHandle does not take ownership of a handle, so each shell-created handle is
		/// destroyed before its wrapper is disposed.
		/// </summary>
		public void Dispose()
		{
			if( largeIcon != null )
			{
				DestroyIcon( largeIcon.Handle );
				largeIcon.Dispose();
			}
			if ( smallIcon != null )
			{
				DestroyIcon( smallIcon.Handle );
				smallIcon.Dispose();
			}
		}
	}
}
