/*
 * Describes one image page, either a loose file or a member of an archive, with name parts split
 * from its full path and its size. It also holds loaded, error and pixel-size state that other
 * code sets later. CompareTo orders instances by full path, ignoring case.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace ComicBrowser
{
	/// <summary>
	/// myImage の概要の説明です。
	/// </summary>
	public class myImage : IComparable
	{
		string archiveName;
		string fullPathName;
		string fileName;
		string folderName;
		string extension;
		long fileSize;
		bool isLoaded;
		bool isError;
		bool isBlank;

		public string ArchiveName {get{return archiveName;}}
		public string FullPathName {get{return fullPathName;}}
		public string FileName {get{return fileName;}}
		public string FolderName {get{return folderName;}}
		/// <summary>
		/// Returns the stored extension with exactly one leading dot, so both jpg and .jpg give
		/// .jpg.
		/// </summary>
		public string Extension {get{if(extension.Substring(0,1) == ".")
										return extension;
									else
										return "." + extension;}}
		public long FileSize {get{return fileSize;}}
		public bool IsLoaded {get{return isLoaded;}set{isLoaded = value;}}
		public bool IsError {get{return isError;}set{isError = value;}}
		public bool IsBlank {get{return isBlank;}}
		private int height = 0;
		public int Height {get{return height;}set{height = value;}}
		private int width = 0;
		public int Width {get{return width;}set{width = value;}}

		// ***** for files in folder.
		public myImage(string FullPathName, long FileSize)
		{
			this.fullPathName = FullPathName;
			this.fileSize = FileSize;
			this.archiveName = null;
			this.fileName = myUtility.GetFileName(ref this.fullPathName);
			this.extension = myUtility.GetExtension(ref this.fullPathName);
			this.folderName = myUtility.GetFolderName(ref this.fullPathName);
			this.isLoaded = false;
			this.isError = false;
			// A path of exactly 100 spaces marks a blank placeholder page, and any other path
			// counts as a real file.
			if(FullPathName == new string(' ',100))
			{
				this.isBlank = true;
			}
			else
			{
				this.isBlank = false;
			}
		}

		// ***** for files in archive.
		public myImage(string ArchiveName, string FullPathName, long FileSize)
		{
			// archiveName is non-null only for archive members, and Information uses that to
			// choose its output format.
			this.archiveName = ArchiveName;
			this.fullPathName = FullPathName;
			this.fileSize = FileSize;
			this.archiveName = ArchiveName;
			this.fileName = myUtility.GetFileName(ref this.fullPathName);
			this.extension = myUtility.GetExtension(ref this.fullPathName);
			this.folderName = myUtility.GetFolderName(ref this.fullPathName);
			this.isLoaded = false;
			this.isError = false;
		}

		public string Information()
		{
			// Loose files give fileName, extension, [size], fullPathName followed by a newline.
			// Archive members get the archive name added in front.
			if(this.archiveName == null)
				return
					this.fileName + ", " +
					this.extension + ", " +
					"[" + fileSize + "], " +
					this.fullPathName + "\n";
			else
				return
					this.archiveName + ", " +
					this.fileName + ", " +
					this.extension + ", " +
					"[" + fileSize + "], " +
					this.fullPathName + "\n";
		}
		public int CompareTo(Object obj)
		{
			// Compares lower-cased full paths, so Page2 and page2 compare equal. The cast throws
			// if obj is not a myImage.
			return string.Compare(this.fullPathName.ToLower(),	((myImage)obj).fullPathName.ToLower());
		}
	}
}
