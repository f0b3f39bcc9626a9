/*
 * Wraps four native archive libraries (zip, lzh, rar and gca) behind two operations, chosen by an
 * exact, dot-less, lower-case extension string. GetFileInformation opens an archive and walks its
 * entries with a FindFirst/FindNext pair. It keeps only entries whose extension appears in the
 * shared imagelist's imageformats and appends each one's name and uncompressed size to that list,
 * then closes the handle. ExtractMem takes a member name and an expected size, builds a quoted
 * command line, and unpacks that one member into a byte array.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace ComicBrowser
{
	/// <summary>
	/// myArchive の概要の説明です。
	/// </summary>
	public class myArchive
	{
		/// <summary>
		/// Per-entry record filled in by the FindFirst/FindNext imports. Its field order and fixed
		/// string sizes define the unmanaged layout, so reordering or resizing any field changes
		/// where the native side writes. The managed code only passes it by ref as a scratch buffer
		/// and never reads its fields.
		/// </summary>
		public struct INDIVIDUALINFO
		{
			private uint dwOriginalSize;
			private uint dwCompressedSize;
			private uint dwCRC;
			private uint uFlag;
			private uint uOSType;
			private ushort wRatio;
			private ushort wDate;
			private ushort wTime;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=513)]
			private string szFileName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=3)]
			private string dummy1;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=8)]
			private string szAttribute;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=8)]
			private string szMode;
		}

		private const int FNAME_MAX32 = 512;

		// ***** Declaration of Dlls Functions
		[DllImport("UNZIP32",CharSet=CharSet.Ansi)]
		private static extern int UnZip(IntPtr hwnd,string szCmdLine, StringBuilder SzOutput, int dwSize);

		/// <summary>
		/// Unlike the other three ExtractMem imports, the time argument comes before the attribute
		/// pointer and is a ref int, so ExtractMem passes a local for it instead of IntPtr.Zero.
		/// </summary>
		[DllImport("UNZIP32",CharSet=CharSet.Ansi)]
		private static extern int UnZipExtractMem(IntPtr hWnd,string szCmdLine, byte[]  szBuffer, uint dwSize, ref int lpTime, IntPtr lpwAttr, ref uint lpdwWriteSize);

		[DllImport("UNZIP32",CharSet=CharSet.Ansi)]
		private static extern IntPtr UnZipOpenArchive(IntPtr _hwnd,string _szFileName, uint _dwMode);

		[DllImport("UNZIP32",CharSet=CharSet.Ansi)]
		private static extern int UnZipFindFirst(IntPtr _harc, string _szWildName, ref INDIVIDUALINFO lpSubInfo);

		[DllImport("UNZIP32",CharSet=CharSet.Ansi)]
		private static extern int UnZipGetFileName(IntPtr _harc,System.Text.StringBuilder _lpBuffer,int _nsize);

		[DllImport("UNZIP32",CharSet=CharSet.Ansi)]
		private static extern int UnZipGetOriginalSize(IntPtr _harc);

		[DllImport("UNZIP32",CharSet=CharSet.Ansi)]
		private static extern int UnZipCloseArchive(IntPtr _harc);

		[DllImport("UNZIP32",CharSet=CharSet.Ansi)]
		private static extern int UnZipFindNext(IntPtr _harc, ref INDIVIDUALINFO lpSubInfo);



		[DllImport("UNLHA32",CharSet=CharSet.Ansi)]
		public static extern long Unlha(IntPtr hwnd,string szCmdLine, StringBuilder SzOutput, int dwSize);

		[DllImport("UNLHA32",CharSet=CharSet.Ansi)]
		private static extern int UnlhaExtractMem(IntPtr hWnd,string szCmdLine, byte[]  szBuffer, uint dwSize, IntPtr lpwAttr, IntPtr lpTime, ref uint lpdwWriteSize);

		[DllImport("UNLHA32",CharSet=CharSet.Ansi)]
		public static extern IntPtr UnlhaOpenArchive(IntPtr _hwnd,string _szFileName, uint _dwMode);

		[DllImport("UNLHA32",CharSet=CharSet.Ansi)]
		public static extern int UnlhaFindFirst(IntPtr _harc, string _szWildName, ref INDIVIDUALINFO lpSubInfo);

		[DllImport("UNLHA32",CharSet=CharSet.Ansi)]
		public static extern int UnlhaFindNext(IntPtr _harc, ref INDIVIDUALINFO lpSubInfo);

		[DllImport("UNLHA32",CharSet=CharSet.Ansi)]
		public static extern int UnlhaGetFileName(IntPtr _harc,System.Text.StringBuilder _lpBuffer,int _nsize);

		[DllImport("UNLHA32",CharSet=CharSet.Ansi)]
		private static extern int UnlhaGetOriginalSize(IntPtr _harc);

		[DllImport("UNLHA32",CharSet=CharSet.Ansi)]
		public static extern int UnlhaCloseArchive(IntPtr _harc);

		/// <summary>
		/// The cursor-mode pair is used by GetFileInformation to switch the lzh library's cursor
		/// mode off while listing and to restore it afterwards.
		/// </summary>
		[DllImport("UNLHA32",CharSet=CharSet.Ansi)]
		public static extern bool UnlhaSetCursorMode(bool _CursorMode);

		[DllImport("UNLHA32",CharSet=CharSet.Ansi)]
		public static extern bool UnlhaGetCursorMode();



		[DllImport("UNRAR32",CharSet=CharSet.Ansi)]
		public static extern int Unrar(IntPtr hwnd,string szCmdLine, StringBuilder SzOutput, int dwSize);

		[DllImport("UNRAR32",CharSet=CharSet.Ansi)]
		private static extern int UnrarExtractMem(IntPtr hWnd,string szCmdLine, byte[]  szBuffer, uint dwSize, IntPtr lpwAttr, IntPtr lpTime, ref uint lpdwWriteSize);

		[DllImport("UNRAR32",CharSet=CharSet.Ansi)]
		public static extern IntPtr UnrarOpenArchive(IntPtr _hwnd,string _szFileName, uint _dwMode);

		[DllImport("UNRAR32",CharSet=CharSet.Ansi)]
		public static extern int UnrarFindFirst(IntPtr _harc, string _szWildName, ref INDIVIDUALINFO lpSubInfo);

		[DllImport("UNRAR32",CharSet=CharSet.Ansi)]
		public static extern int UnrarFindNext(IntPtr _harc, ref INDIVIDUALINFO lpSubInfo);

		[DllImport("UNRAR32",CharSet=CharSet.Ansi)]
		public static extern int UnrarGetFileName(IntPtr _harc,System.Text.StringBuilder _lpBuffer,int _nsize);

		[DllImport("UNRAR32",CharSet=CharSet.Ansi)]
		private static extern int UnrarGetOriginalSize(IntPtr _harc);

		[DllImport("UNRAR32",CharSet=CharSet.Ansi)]
		public static extern int UnrarCloseArchive(IntPtr _harc);

		/// <summary>
		/// The rar cursor-mode pair follows the same save, switch-off and restore pattern as the
		/// lzh pair.
		/// </summary>
		[DllImport("UNRAR32",CharSet=CharSet.Ansi)]
		public static extern bool UnrarSetCursorMode(bool _CursorMode);

		[DllImport("UNRAR32",CharSet=CharSet.Ansi)]
		public static extern bool UnrarGetCursorMode();

		[DllImport("UNRAR32",CharSet=CharSet.Ansi)]
		public static extern bool UnrarSetOwnerWindow(IntPtr hwnd);



		[DllImport("UNGCA32",CharSet=CharSet.Ansi)]
		private static extern int UnGCA(System.IntPtr hwnd,string szCmdLine, StringBuilder SzOutput, int dwSize);

		[DllImport("UNGCA32",CharSet=CharSet.Ansi)]
		private static extern int UnGCAExtractMem(System.IntPtr hWnd,string szCmdLine, byte[]  szBuffer, uint dwSize, System.IntPtr lpwAttr, System.IntPtr lpTime, ref uint lpdwWriteSize);

		[DllImport("UNGCA32",CharSet=CharSet.Ansi)]
		private static extern System.IntPtr UnGCAOpenArchive(System.IntPtr _hwnd,string _szFileName, uint _dwMode);

		[DllImport("UNGCA32",CharSet=CharSet.Ansi)]
		private static extern int UnGCAFindFirst(System.IntPtr _harc, string _szWildName, ref INDIVIDUALINFO lpSubInfo);

		[DllImport("UNGCA32",CharSet=CharSet.Ansi)]
		private static extern int UnGCAGetFileName(System.IntPtr _harc,System.Text.StringBuilder _lpBuffer,int _nsize);

		[DllImport("UNGCA32",CharSet=CharSet.Ansi)]
		private static extern int UnGCAGetOriginalSize(System.IntPtr _harc);

		[DllImport("UNGCA32",CharSet=CharSet.Ansi)]
		private static extern int UnGCACloseArchive(System.IntPtr _harc);

		[DllImport("UNGCA32",CharSet=CharSet.Ansi)]
		private static extern int UnGCAFindNext(System.IntPtr _harc, ref INDIVIDUALINFO lpSubInfo);


		/// <summary>
		/// Set once by the constructor. GetFileInformation reads its imageformats string as the
		/// filter and appends every accepted entry to it.
		/// </summary>
		private myImageList imagelist = null;

		public myArchive(myImageList ImageList)
		{
			imagelist = ImageList;
		}

		// 圧縮ファイル内の１ファイルをメモリに展開する
		public byte[] ExtractMem(IntPtr Handle, string FileName, string Extension, string MemberName, long FileSize)
		{
			// The archive path and member name are each wrapped in quotes so that spaces survive.
			// For example, C:\a b.zip and p 01.jpg become "C:\a b.zip" "p 01.jpg".
			string cmdLine = "\"" + FileName + "\" \"" + MemberName + "\"";
			// The buffer is sized from the caller's FileSize, and the same value, cast to uint, is
			// passed to the library as the buffer length.
			byte[] buffer = new byte[FileSize];
			uint writeSize = 0;
			int time = 0;
			// Starts at -1, so an extension matching none of the four branches falls through to
			// the exception below.
			int result = -1;
			if(Extension == "zip")
				result = UnZipExtractMem(Handle, cmdLine, buffer, (uint)FileSize, ref time, IntPtr.Zero, ref writeSize);
			else if(Extension == "lzh")
				result = UnlhaExtractMem(Handle, cmdLine, buffer, (uint)FileSize, IntPtr.Zero, IntPtr.Zero, ref writeSize);
			else if(Extension == "rar")
				result = UnrarExtractMem(Handle, cmdLine, buffer, (uint)FileSize, IntPtr.Zero, IntPtr.Zero, ref writeSize);
			else if(Extension == "gca")
				result = UnGCAExtractMem(Handle, cmdLine, buffer, (uint)FileSize, IntPtr.Zero, IntPtr.Zero, ref writeSize);
			// Any nonzero status from the library counts as failure and is reported with only the
			// member name.
			if(result != 0)
				throw new Exception("ExtractMem: " + MemberName);
			// Shrinks the buffer when the library wrote fewer bytes than expected. For example,
			// FileSize 1000 with writeSize 940 returns a 940-byte array, while an exact fill is
			// returned as is.
			if(writeSize < FileSize)
				Array.Resize(ref buffer, (int)writeSize);
			return buffer;
		}

		/// <summary>
		/// Each branch runs only for its own extension, so an unrecognised extension adds nothing.
		/// The lzh and rar branches also wrap the whole walk in a cursor-mode save and restore,
		/// which the zip and gca branches do not.
		/// </summary>
		public void GetFileInformation(string FileName, string Extension)
		{
			if(Extension == "zip")
			{
				int wrkint;

				IntPtr hArc = UnZipOpenArchive(IntPtr.Zero,FileName,256);
				INDIVIDUALINFO sp = new INDIVIDUALINFO();
				// FindFirst positions the handle on the first entry. A result of -1 ends the
				// listing before the loop, and the handle is closed first so it is not left open.
				int unzipint = UnZipFindFirst(hArc,"*.*",ref sp);

				if(unzipint == -1) // Error.
				{
					UnZipCloseArchive(hArc);
					return;
				}
				// A do/while is used because FindFirst has already selected the first entry. The
				// name and size getters read whichever entry the handle currently points at, and
				// FindNext returning -1 stops the walk.
				do
				{
					System.Text.StringBuilder szFileName = new StringBuilder(256);
					// The name is read into a 256-character buffer. The returned status in wrkint
					// is not checked and is overwritten by the size below.
					wrkint = UnZipGetFileName(hArc,szFileName,256);
					string cmpFileName = szFileName.ToString();
					// An entry with no extension gives an empty string and is skipped by the next
					// test.
					string newExtension = myUtility.GetExtension(ref cmpFileName);
					if(newExtension != "")
					{
						// The match is a substring search for the dotted extension in
						// imageformats. For entry page01.jpg the test is whether ".jpg" occurs
						// anywhere in that string, with case as written.
						if(imagelist.imageformats.IndexOf("."+newExtension) >= 0)
						{
							// This is the uncompressed size of the current entry, and it is stored
							// alongside the name in imagelist.
							wrkint = UnZipGetOriginalSize(hArc);
							// Adds the name as the library returned it, read again from the
							// builder rather than taken from cmpFileName, which was passed by ref.
							imagelist.Add(szFileName.ToString(),wrkint);
						}
					}
				}while(UnZipFindNext(hArc,ref sp)!= -1);
				UnZipCloseArchive(hArc);
			}

			if(Extension == "lzh")
			{
				bool orgCursorMode;
				// Cursor mode is saved and switched off before opening the archive. Each exit
				// below turns it back on only if it was on originally.
				orgCursorMode = UnlhaGetCursorMode();
				if(orgCursorMode == true)
					UnlhaSetCursorMode(false);

				IntPtr hArc = UnlhaOpenArchive(IntPtr.Zero,FileName,0);
				INDIVIDUALINFO sp = new INDIVIDUALINFO();
				if(UnlhaFindFirst(hArc,"*.*",ref sp) == -1)
				{
					UnlhaCloseArchive(hArc);
					if(orgCursorMode == true)
						UnlhaSetCursorMode(true);
					return;
				}
				do
				{
					System.Text.StringBuilder szFileName = new StringBuilder(256);
					UnlhaGetFileName(hArc,szFileName,256);

					string cmpFileName = szFileName.ToString();
					string newExtension = myUtility.GetExtension(ref cmpFileName);
					if(newExtension != "")
					{
						if(imagelist.imageformats.IndexOf("."+newExtension) >= 0)
						{
							int wrkint = UnlhaGetOriginalSize(hArc);
							imagelist.Add(szFileName.ToString(),wrkint);
						}
					}
				}while(UnlhaFindNext(hArc,ref sp) != -1);
				UnlhaCloseArchive(hArc);
				// Restored after the handle is closed, matching the early-exit path above.
				if(orgCursorMode == true)
					UnlhaSetCursorMode(true);
			}

			if(Extension == "rar")
			{
				bool orgCursorMode;
				// Same save, switch-off and restore of cursor mode as the lzh branch, using the
				// rar library.
				orgCursorMode = UnrarGetCursorMode();
				if(orgCursorMode == true)
					UnrarSetCursorMode(false);
				
				IntPtr hArc = UnrarOpenArchive(IntPtr.Zero,FileName,0);
				INDIVIDUALINFO sp = new INDIVIDUALINFO();
				if(UnrarFindFirst(hArc,"*.*",ref sp) == -1)
				{
					UnrarCloseArchive(hArc);
					if(orgCursorMode == true)
						UnrarSetCursorMode(true);
					return;
				}
				do
				{
					System.Text.StringBuilder szFileName = new StringBuilder(256);
					UnrarGetFileName(hArc,szFileName,256);

					string cmpFileName = szFileName.ToString();
					string newExtension = myUtility.GetExtension(ref cmpFileName);
					if(newExtension != "")
					{
						if(imagelist.imageformats.IndexOf("."+newExtension) >= 0)
						{
							int wrkint = UnrarGetOriginalSize(hArc);
							imagelist.Add(szFileName.ToString(),wrkint);
						}
					}
				}while(UnrarFindNext(hArc,ref sp) != -1);
				UnrarCloseArchive(hArc);
				if(orgCursorMode == true)
					UnrarSetCursorMode(true);
			}


			if(Extension == "gca")
			{
				int wrkint;

				// Follows the zip branch step for step, including its open-mode value, but calls
				// the gca library.
				IntPtr hArc = UnGCAOpenArchive(IntPtr.Zero,FileName,256);
				INDIVIDUALINFO sp = new INDIVIDUALINFO();
				int unzipint = UnGCAFindFirst(hArc,"*.*",ref sp);

				if(unzipint == -1) // Error.
				{
					UnGCACloseArchive(hArc);
					return;
				}
				do
				{
					System.Text.StringBuilder szFileName = new StringBuilder(256);
					wrkint = UnGCAGetFileName(hArc,szFileName,256);
					string cmpFileName = szFileName.ToString();
					string newExtension = myUtility.GetExtension(ref cmpFileName);
					if(newExtension != "")
					{
						if(imagelist.imageformats.IndexOf("."+newExtension) >= 0)
						{
							wrkint = UnGCAGetOriginalSize(hArc);
							imagelist.Add(szFileName.ToString(),wrkint);
						}
					}
				}while(UnGCAFindNext(hArc,ref sp)!= -1);
				UnGCACloseArchive(hArc);
			}
		}
	}
}
