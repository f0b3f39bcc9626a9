/*
 * Represents a saved reading position, made of a start page and an archive or folder path. It
 * converts this to and from text of the form NNNN:F:path, where NNNN is the page padded to four
 * digits and F is 1 for an archive or 0 for a folder. IsSaveString checks that form before the
 * string constructor parses it.
 */
namespace ComicBrowser
{
	/// <summary>
	/// myBookmark の概要の説明です。
	/// </summary>
	public class myBookmark
	{
		public static bool IsSaveString(string savestring)
		{
			bool IsSaveString = true;
			// The string must have more than 7 characters, so the path is at least one character,
			// and colons at positions 4 and 6. For example, 0012:1:C:\x.zip passes.
			if(savestring != null && savestring.Length > 7
				&& savestring.Substring(4,1) == ":" && savestring.Substring(6,1) == ":")
			{
				try
				{
					int.Parse(savestring.Substring(0,4));
				}
				catch
				{
					IsSaveString = false;
				}
				if(! (savestring.Substring(5,1) == "1" || savestring.Substring(5,1) == "0"))
					IsSaveString = false;
			}
			else
			{
				IsSaveString = false;
			}

			return IsSaveString;
		}

		public myBookmark(string savestring)
		{
			startPage = int.Parse(savestring.Substring(0,4));
			if(savestring.Substring(5,1) == "1")
			{
				isArchive = true;
			}
			else if(savestring.Substring(5,1) == "0")
			{
				isArchive = false;
			}
			// Everything after the second colon is the path, so colons inside it, such as a drive
			// letter's, are kept.
			fullPathName = savestring.Substring(7,savestring.Length-7);
			if(isArchive == true)
				fileName = myUtility.GetFileName(ref fullPathName);
			else
				fileName = myUtility.GetParentFolderName(ref fullPathName);
		}

		public myBookmark(int StartPage, bool IsArchive, string FullPathName)
		{
			startPage		= StartPage;
			isArchive		= IsArchive;
			fullPathName	= FullPathName;
			if(isArchive == true)
				fileName		= myUtility.GetFileName(ref fullPathName);
			else
				fileName		= myUtility.GetParentFolderName(ref fullPathName);
		}

		public string GetSaveString()
		{
			// Padding to four digits keeps the layout fixed. For example, page 12 in a folder
			// gives 0012:0: followed by the path.
			string savestring = this.StartPage.ToString("0000");
			savestring = savestring + ":";
			if(this.IsArchive == true)
				savestring = savestring + "1";
			else
				savestring = savestring + "0";
			savestring = savestring + ":";
			savestring = savestring + this.FullPathName;
			return savestring;
		}

		private int startPage;
		private bool isArchive;
		private string fileName;
		private string fullPathName;

		public int StartPage {get {return startPage;}}
		public bool IsArchive {get {return isArchive;}}
		public string FileName {get {return fileName;}}
		public string FullPathName {get {return fullPathName;}}

	}
}
