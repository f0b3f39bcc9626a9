/*
 * Declares the program's option sets as enums with explicit integer values. They cover view
 * fitting, paging, image effects, rotation, cache and loader priority settings. The explicit
 * numbers fix each member's integer value whatever its place in the declaration.
 */
namespace ComicBrowser {
	public enum enumAction {
		normal = 0,
		zoomup = 1,
		zoomdown = 2,
		movenext = 3,
		moveprev = 4
	}

	public enum enumBackColor {
		black = 0,
		white = 1
	}

	public enum enumCacheOn { //キャッシュのオンオフ
		off = 0,
		on = 1
	}

	public enum enumDirection {
		/// <summary>
		/// Values step by two with gaps, so casting an integer such as 1 or 3 gives a value that
		/// names no member.
		/// </summary>
		stop = 0,
		down = 2,
		left = 4,
		right = 6,
		up = 8
	}

	public enum enumEffect {
		none = 0,
		negaposi = 1,
		gray = 2,
		lightup = 3,
		lightdown = 4,
		sharp1 = 5,
		sharp2 = 6,
		cloud1 = 7,
		cloud2 = 8,
		unnoise1 = 9,
		unnoise2 = 10,
		twovalue = 11,
		pastel = 12,
		dislight = 13,
		sepia = 14,
		cutcolor = 15
	}

	public enum enumGo {
		none = 0,
		next = 1,
		previous = 2
	}

	public enum enumHavePriority {
		Inner = 0, //内蔵
		Susie = 1 //スージー
	}

	public enum enumHeaderHide {
		False = 0,
		True = 1
	}

	public enum enumNextPage {
		Left = 0,
		Right = 1
	}

	public enum enumQuality {
		/// <summary>
		/// Declaration order differs from numeric order: low is 5 while normal, listed after it, is
		/// 0.
		/// </summary>
		low = 5,	//低品質
		normal = 0, //普通
		highSmooth = 6, //高品質滑らか
		highSharp = 7	//高品質くっきり
	}

	public enum enumReverse {
		None = 0,
		Reverse = 1
	}

	public enum enumRotate {
		None = 0,
		Left90 = 1,
		Right90 = 2,
		Left180 = 3
	}

	public enum enumSaveImage { //画像保存方法
		Original = 0, //オリジナル画像
		View = 1, //見開き画像
		ViewParts = 2 //見開き画像・分割全て
	}

	public enum enumScroll { //スクロール設定
		Little = 0, //ちょっと
		Half = 1, //半分
		Page = 2 //１ページ
	}

	public enum enumTwoPage { //２ページ表示
		none = 0,
		same = 1,
		cutjoin = 2,
		two = 3,
		auto = 4
	}

	public enum enumView {
		FitToHeightLargeOnly = 0,
		FitToHeight = 1,
		Original = 2,
		FitToWidth = 3,
		FitToScreen = 4
	}
}
