/*
 * Lists wallpaper placement modes, numbered implicitly: Center 0, Fill 1, Stretch 2.
 */
namespace ComicBrowser {
	public enum WallpaperLocation {
		Center,
		Fill,
		Stretch
	}
}
