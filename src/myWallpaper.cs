/*
 * Sets the desktop wallpaper. It writes WallpaperStyle and TileWallpaper under HKCU\Control
 * Panel\Desktop, then calls SystemParametersInfo so the new image is saved and the change is
 * broadcast.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace ComicBrowser {
	/// <summary>
	/// 壁紙を設定します。
	/// </summary>
	public class myWallpaper {
		private const int SPI_SETDESKWALLPAPER = 20;
		private const int SPIF_UPDATEINIFILE = 0x01;
		private const int SPIF_SENDWININICHANGE = 0x02;

		[DllImport("user32", CharSet=CharSet.Auto)]
		private static extern int SystemParametersInfo(int uAction, int uParam, string lpvParam, int fuWinIni);

		public static void SetWallpaper(string path, WallpaperLocation location) {
			RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Control Panel\Desktop");
			// Other WallpaperLocation values leave WallpaperStyle as it was; tiling is switched
			// off in every case.
			if (location == WallpaperLocation.Center) {
				key.SetValue("WallpaperStyle", "0");
			} else if (location == WallpaperLocation.Stretch) {
				key.SetValue("WallpaperStyle", "2");
			} else if (location == WallpaperLocation.Fill) {
				key.SetValue("WallpaperStyle", "10");
			}
			key.SetValue("TileWallpaper", "0");
			key.Close();
			// The style values must already be in the registry before this call, which applies
			// them together with the image path.
			SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, path, SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE);
		}
	}
}
