/*
 * Splits path strings at the last \ or /, giving the file name, lower-case extension, folder and
 * parent folder name. The ref parameters are only read, never reassigned.
 */
using System;

namespace ComicBrowser
{
	/// <summary>
	/// myUtility の概要の説明です。
	/// ファイル名の分解（区切りは \ と / のどちらでもよい）
	/// </summary>
	public class myUtility
	{
		// 区切り文字の位置
		private static int LastSeparator(ref string FullPathName)
		{
			return FullPathName.LastIndexOfAny(new char[] {'\\', '/'});
		}

		// ファイル名（フォルダ部分を除く）
		public static string GetFileName(ref string FullPathName)
		{
			// With no separator the index is -1, so the whole string is returned.
			return FullPathName.Substring(LastSeparator(ref FullPathName) + 1);
		}

		// 拡張子（ドットなし・小文字）。無ければ空文字
		public static string GetExtension(ref string FullPathName)
		{
			string filename = GetFileName(ref FullPathName);
			int pos = filename.LastIndexOf('.');
			if(pos < 0)
				return "";
			// "a\B.JPG" gives "jpg"; a name ending in a dot gives "".
			return filename.Substring(pos + 1).ToLower();
		}

		// フォルダ部分
		public static string GetFolderName(ref string FullPathName)
		{
			int pos = LastSeparator(ref FullPathName);
			if(pos < 0)
				return "";
			return FullPathName.Substring(0, pos);
		}

		// ファイルを含むフォルダの名前
		public static string GetParentFolderName(ref string FullPathName)
		{
			string folder = GetFolderName(ref FullPathName);
			// "C:\x\y\f.zip" gives folder "C:\x\y" and then "y".
			return GetFileName(ref folder);
		}
	}
}
