/*
 * Loads Susie plugin DLLs (*.spi) from a folder and uses them to decode image bytes into a Bitmap.
 * SusieLoadLibrary keeps each DLL whose GetPluginInfo(0) reports 00IN or 00AM, binding its
 * IsSupported and GetPicture exports as delegates in a mySusieInfo. GetPicture asks each 00IN
 * plugin, in load order, whether it accepts the data, and lets the first willing one decode it.
 * CreateBitmap turns the returned header and bits into a Bitmap. plugins stays null until a plugin
 * loads, and SusieFreeLibrary unloads every module and sets it back to null.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace ComicBrowser
{
	/// <summary>
	/// mySusieInfo の概要の説明です。
	/// 読み込んだSusieプラグイン１つの情報
	/// </summary>
	public class mySusieInfo
	{
		public string fileName;
		/// <summary>
		/// True when the version string is "00IN"; GetPicture and GetFilterString use only these
		/// plugins.
		/// </summary>
		public bool isIN;
		/// <summary>
		/// Entries from GetPluginInfo numbers 2, 4, 6… joined with ";".
		/// </summary>
		public string imageFormat;
		public string description;
		public IntPtr hModule;
		public mySusieIF.IsSupportedHandler isSupported;
		public mySusieIF.GetPictureHandler getPicture;
	}

	/// <summary>
	/// mySusieIF の概要の説明です。
	/// Susieプラグイン(*.spi)の読み込みと画像の展開
	/// </summary>
	public class mySusieIF
	{
		/// <summary>
		/// The delegates mirror the plugin exports called with stdcall, and strings are marshalled
		/// as ANSI.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet=CharSet.Ansi)]
		public delegate int GetPluginInfoHandler(int infono, StringBuilder buf, int buflen);
		[UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet=CharSet.Ansi)]
		public delegate int IsSupportedHandler(string filename, byte[] dw);
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate int GetPictureHandler(byte[] buf, int len, uint flag, out IntPtr pHBInfo, out IntPtr pHBm, IntPtr lpPrgressCallback, int lData);

		[DllImport("kernel32", CharSet=CharSet.Auto)]
		private static extern IntPtr LoadLibrary(string lpFileName);
		[DllImport("kernel32", CharSet=CharSet.Ansi)]
		private static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);
		[DllImport("kernel32")]
		private static extern bool FreeLibrary(IntPtr hModule);
		[DllImport("kernel32")]
		private static extern IntPtr LocalLock(IntPtr hMem);
		[DllImport("kernel32")]
		private static extern bool LocalUnlock(IntPtr hMem);
		[DllImport("kernel32")]
		private static extern IntPtr LocalFree(IntPtr hMem);

		// 読み込んだプラグイン（mySusieInfo）。無ければnull
		public ArrayList plugins = null;

		// フォルダ内のプラグインを全て読み込む
		public void SusieLoadLibrary(string PluginFolder)
		{
			if(PluginFolder == null || !Directory.Exists(PluginFolder))
				return;
			foreach(string file in Directory.GetFiles(PluginFolder, "*.spi"))
			{
				IntPtr hModule = LoadLibrary(file);
				// Files that fail to load as modules are skipped.
				if(hModule == IntPtr.Zero)
					continue;
				IntPtr proc = GetProcAddress(hModule, "GetPluginInfo");
				string version = "";
				GetPluginInfoHandler getPluginInfo = null;
				if(proc != IntPtr.Zero)
				{
					getPluginInfo = (GetPluginInfoHandler)Marshal.GetDelegateForFunctionPointer(proc, typeof(GetPluginInfoHandler));
					version = GetInfo(getPluginInfo, 0);
				}
				// A DLL without GetPluginInfo keeps version "" and is unloaded here too, so past
				// this check getPluginInfo is non-null.
				if(version != "00IN" && version != "00AM")
				{
					FreeLibrary(hModule);
					continue;
				}
				mySusieInfo info = new mySusieInfo();
				info.fileName = file;
				info.hModule = hModule;
				info.isIN = version == "00IN";
				info.description = GetInfo(getPluginInfo, 1);
				info.imageFormat = "";
				// Even info numbers are read until the first empty answer, so entries "A" at 2 and
				// "B" at 4 give "A;B".
				for(int ii = 2; ; ii += 2)
				{
					string format = GetInfo(getPluginInfo, ii);
					if(format == "")
						break;
					info.imageFormat += (info.imageFormat == "" ? "" : ";") + format;
				}
				proc = GetProcAddress(hModule, "IsSupported");
				if(proc != IntPtr.Zero)
					info.isSupported = (IsSupportedHandler)Marshal.GetDelegateForFunctionPointer(proc, typeof(IsSupportedHandler));
				proc = GetProcAddress(hModule, "GetPicture");
				if(proc != IntPtr.Zero)
					info.getPicture = (GetPictureHandler)Marshal.GetDelegateForFunctionPointer(proc, typeof(GetPictureHandler));
				// Created on the first accepted plugin, so a folder with none leaves plugins null.
				if(plugins == null)
					plugins = new ArrayList();
				plugins.Add(info);
			}
		}

		private static string GetInfo(GetPluginInfoHandler getPluginInfo, int infono)
		{
			StringBuilder buf = new StringBuilder(256);
			// A result of zero or less counts as no answer and gives "".
			if(getPluginInfo(infono, buf, buf.Capacity) <= 0)
				return "";
			return buf.ToString();
		}

		// 読み込んだプラグインを全て解放する
		public void SusieFreeLibrary()
		{
			if(plugins == null)
				return;
			foreach(mySusieInfo info in plugins)
				FreeLibrary(info.hModule);
			// Reset to null so later calls return early instead of using delegates into freed
			// modules.
			plugins = null;
		}

		// 00INプラグインの拡張子を "*.ext;" の形で返す
		public string GetFilterString()
		{
			string filter = "";
			if(plugins == null)
				return filter;
			foreach(mySusieInfo info in plugins)
			{
				if(!info.isIN)
					continue;
				foreach(string format in info.imageFormat.ToLower().Split(';'))
				{
					// Each pattern is added once across all plugins: two plugins listing *.jpg
					// give a single "*.jpg;".
					if(format != "" && filter.IndexOf(format + ";") < 0)
						filter += format + ";";
				}
			}
			return filter;
		}

		// プラグインで画像を展開する。対応するプラグインが無ければnull
		public Bitmap GetPicture(string FileName, byte[] Data)
		{
			if(plugins == null)
				return null;
			// IsSupportedには先頭2KBを渡す
			byte[] head = new byte[2048];
			// When the data is shorter than 2048 bytes, head stays zero-padded after the copied
			// part.
			Array.Copy(Data, head, Math.Min(Data.Length, head.Length));
			foreach(mySusieInfo info in plugins)
			{
				if(!info.isIN || info.isSupported == null || info.getPicture == null)
					continue;
				// A zero from IsSupported means the plugin declines, and the next plugin is asked.
				if(info.isSupported(FileName, head) == 0)
					continue;
				IntPtr hBInfo;
				IntPtr hBm;
				// A nonzero return counts as failure and the next plugin is tried.
				if(info.getPicture(Data, Data.Length, 1, out hBInfo, out hBm, IntPtr.Zero, 0) != 0)
					continue;
				try
				{
					// The finally frees both handles whether or not the conversion throws.
					return CreateBitmap(hBInfo, hBm);
				}
				finally
				{
					LocalFree(hBInfo);
					LocalFree(hBm);
				}
			}
			return null;
		}

		// BITMAPINFOとビットデータにBITMAPFILEHEADERを付けてGDI+に読ませる
		private static Bitmap CreateBitmap(IntPtr hBInfo, IntPtr hBm)
		{
			IntPtr pInfo = LocalLock(hBInfo);
			IntPtr pBits = LocalLock(hBm);
			try
			{
				// BITMAPINFOHEADER fields are read at their fixed offsets. Height can be negative
				// for top-down rows, so only its magnitude is used for sizing.
				int biSize = Marshal.ReadInt32(pInfo, 0);
				int width = Marshal.ReadInt32(pInfo, 4);
				int height = Math.Abs(Marshal.ReadInt32(pInfo, 8));
				int bitCount = Marshal.ReadInt16(pInfo, 14);
				int compression = Marshal.ReadInt32(pInfo, 16);
				int sizeImage = Marshal.ReadInt32(pInfo, 20);
				int clrUsed = Marshal.ReadInt32(pInfo, 32);
				// For 8 bits or fewer, a zero colour count means a full palette: 8-bit gives 256
				// entries, which is 1024 bytes.
				if(clrUsed == 0 && bitCount <= 8)
					clrUsed = 1 << bitCount;
				// Compression 3 (BI_BITFIELDS) adds three 4-byte colour masks after the header.
				int infoSize = biSize + clrUsed * 4 + (compression == 3 ? 12 : 0);
				if(sizeImage == 0 || compression == 0)
					sizeImage = ((width * bitCount + 31) / 32) * 4 * height;

				// A 14-byte BITMAPFILEHEADER goes in front: "BM", the total size at offset 2, and
				// at offset 10 the offset where the pixel bits begin.
				byte[] bmp = new byte[14 + infoSize + sizeImage];
				bmp[0] = (byte)'B';
				bmp[1] = (byte)'M';
				BitConverter.GetBytes(bmp.Length).CopyTo(bmp, 2);
				BitConverter.GetBytes(14 + infoSize).CopyTo(bmp, 10);
				Marshal.Copy(pInfo, bmp, 14, infoSize);
				Marshal.Copy(pBits, bmp, 14 + infoSize, sizeImage);
				using(Image decoded = Image.FromStream(new MemoryStream(bmp)))
					return new Bitmap(decoded);
			}
			finally
			{
				// The handles are only unlocked here; GetPicture frees them.
				LocalUnlock(hBInfo);
				LocalUnlock(hBm);
			}
		}
	}
}
