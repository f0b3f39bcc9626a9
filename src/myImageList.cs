/*
 * Holds the ordered list of images from a folder or an archive and serves them through a prefetch
 * cache that a background thread fills. The constructor builds the list: for archives myArchive
 * calls back into Add, and for folders it scans the file's folder for listed extensions; either
 * way the list is then sorted. A caller moves currentPosition and asks GetImage, while
 * threadMethod on another thread decodes the requested page first, then nearby pages inside a
 * window of cacheCount. Every access to cache and requestPosition happens inside lock(cache).
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Threading;

namespace ComicBrowser
{
	/// <summary>
	/// myImageList の概要の説明です。
	/// フォルダまたは圧縮ファイル内の画像の一覧と、先読みキャッシュ
	/// </summary>
	public class myImageList
	{
		public string imageformats;

		private string targetName;
		private bool isArchive;
		private string archiveExtension;
		private IntPtr handle;
		private mySusieIF susieIF;
		private int cacheCount;
		private enumHavePriority havePriority;
		private ArrayList images = new ArrayList();
		private int currentPosition = 0;

		// 先読みキャッシュ（ページ番号 → 画像）
		private Hashtable cache = new Hashtable();
		private int requestPosition = -1;
		private volatile bool threadStop = false;

		// 内部デコーダ(GDI+)で読める拡張子
		private const string innerFormats = ".jpg;.jpeg;.jpe;.png;.bmp;.tiff;";

		public string TargetName {get{return targetName;}}
		public bool IsArchive {get{return isArchive;}}

		public myImageList(string FileName, IntPtr Handle, string ImageFormats, mySusieIF SusieIF, int CacheCount, enumHavePriority HavePriority)
		{
			targetName = FileName;
			handle = Handle;
			imageformats = ImageFormats;
			susieIF = SusieIF;
			cacheCount = CacheCount;
			havePriority = HavePriority;

			// Only the extension selects archive mode; GetExtension returns it in lower case, so
			// "ZIP" also matches.
			string extension = myUtility.GetExtension(ref targetName);
			if(extension == "zip" || extension == "lzh" || extension == "rar" || extension == "gca")
			{
				isArchive = true;
				archiveExtension = extension;
				// The list is filled through Add callbacks on this instance, which is why the
				// instance itself is handed over.
				new myArchive(this).GetFileInformation(FileName, extension);
			}
			else
			{
				isArchive = false;
				foreach(string file in Directory.GetFiles(myUtility.GetFolderName(ref targetName)))
				{
					string wfile = file;
					string newExtension = myUtility.GetExtension(ref wfile);
					// Files without an extension are skipped; the others are kept when ".ext"
					// occurs anywhere in imageformats.
					if(newExtension != "" && imageformats.IndexOf("." + newExtension) >= 0)
						images.Add(new myImage(file, new FileInfo(file).Length));
				}
			}
			// ArrayList.Sort orders by the elements' own IComparable implementation in myImage.
			images.Sort();
		}

		// 圧縮ファイル内の画像を追加する
		public void Add(string FileName, int FileSize)
		{
			images.Add(new myImage(targetName, FileName, FileSize));
		}

		public int GetCount()
		{
			return images.Count;
		}

		public int GetCurrentPosition()
		{
			return currentPosition;
		}

		public void SetCurrentPosition(int Position)
		{
			currentPosition = Position;
		}

		public string GetFileName(int Position)
		{
			return ((myImage)images[Position]).FileName;
		}

		// n枚先。最後を越えたら先頭に戻る
		public int GetNextPosition(int n)
		{
			// Wraps to 0 instead of clamping: with 10 images at position 9, n=2 gives 11, which
			// returns 0.
			int position = currentPosition + n;
			if(position >= images.Count)
				position = 0;
			return position;
		}

		// n枚前。先頭より前には戻らない
		// 自動判別の２ページ表示では、横長の画像は１枚で表示されるので、前の見開きの先頭に戻る
		public int GetPreviousPosition(int n, enumTwoPage twoPage)
		{
			int position = currentPosition - n;
			// In auto mode n is ignored and the step is worked out from the spread layout.
			if(twoPage == enumTwoPage.auto)
			{
				// 縦長の画像は先頭か横長の画像の次から２枚ずつ組になる
				int start = currentPosition;
				// IsWide relies on the Width and Height that CreateImage records for each decoded
				// page.
				while(start > 0 && !IsWide(start - 1))
					start--;
				position = currentPosition - 1;
				// With no wide pages and current=4, start is 0 and position is 3; because 4-0 is
				// even it steps to 2, the first page of the previous pair. If page 2 is wide and
				// current=3, start is 3 and the result is 2, the single wide page.
				if(position > start && (currentPosition - start) % 2 == 0)
					position--;
			}
			// Clamps at the first page.
			if(position < 0)
				position = 0;
			return position;
		}

		private bool IsWide(int Position)
		{
			myImage image = (myImage)images[Position];
			return image.Width > image.Height;
		}

		// 画像の元のデータ
		private byte[] ReadData(myImage image)
		{
			if(isArchive)
				return new myArchive(this).ExtractMem(handle, targetName, archiveExtension, image.FullPathName, image.FileSize);
			return File.ReadAllBytes(image.FullPathName);
		}

		// 指定位置の画像を読み込んで作成する
		public void CreateImage(int Position, ref Image image)
		{
			myImage info = (myImage)images[Position];
			// Starting from null lets each decoder below run only while no earlier one has
			// produced an image.
			image = null;
			try
			{
				byte[] data = ReadData(info);
				// The trailing ";" keeps a partial extension from matching, and the lookup only
				// succeeds when Extension includes its leading dot.
				bool inner = innerFormats.IndexOf(info.Extension.ToLower() + ";") >= 0;
				// havePriority sets the order: Susie then GDI+, or GDI+ then Susie. GDI+ is tried
				// only for the extensions listed in innerFormats.
				if(havePriority == enumHavePriority.Susie && susieIF != null)
					image = susieIF.GetPicture(info.FileName, data);
				if(image == null && inner)
					image = CreateInnerImage(data);
				if(image == null && havePriority == enumHavePriority.Inner && susieIF != null)
					image = susieIF.GetPicture(info.FileName, data);
			}
			catch
			{
				image = null;
			}
			// A failed page still gets a blank 100×100 bitmap, so neither the cache nor callers
			// see null; IsError records the failure.
			info.IsError = image == null;
			if(image == null)
				image = new Bitmap(100, 100);
			info.Width = image.Width;
			info.Height = image.Height;
			info.IsLoaded = true;
		}

		// 内部デコーダ(GDI+)で作成する。読めなければnull
		private static Image CreateInnerImage(byte[] data)
		{
			try
			{
				// Image.FromStream needs its stream for the image's lifetime, so copying into a
				// new Bitmap lets the decoded image be disposed here.
				using(Image decoded = Image.FromStream(new MemoryStream(data)))
					return new Bitmap(decoded);
			}
			catch
			{
				return null;
			}
		}

		// 先読みされた画像。まだ読まれていなければnull
		public Image GetImage(int Position)
		{
			lock(cache)
			{
				// On a miss the page becomes requestPosition, which the prefetch thread loads
				// before anything else; the caller must ask again later.
				if(cache.ContainsKey(Position))
					return (Image)cache[Position];
				requestPosition = Position;
				return null;
			}
		}

		// 先読みスレッドの本体
		public void threadMethod()
		{
			while(!threadStop)
			{
				int target = -1;
				lock(cache)
				{
					// The window starts a quarter of cacheCount behind the current page and is
					// pulled back so it ends at the last image. With 100 images, cacheCount 8 and
					// current 50 it spans 48 to 55. At current 98 it spans 92 to 99.
					int start = Math.Max(0, Math.Min(currentPosition - cacheCount / 4, images.Count - cacheCount));
					int end = Math.Min(images.Count, start + cacheCount);
					// 範囲外の画像は捨てる（表示中かもしれないのでDisposeしない）
					foreach(int key in new ArrayList(cache.Keys))
						if((key < start || key >= end) && key != requestPosition)
							cache.Remove(key);
					// The requested page comes first, then the nearest missing pages forward from
					// current, then backward.
					if(requestPosition >= 0 && !cache.ContainsKey(requestPosition))
						target = requestPosition;
					for(int ii = currentPosition; target < 0 && ii < end; ii++)
						if(!cache.ContainsKey(ii))
							target = ii;
					for(int ii = currentPosition - 1; target < 0 && ii >= start; ii--)
						if(!cache.ContainsKey(ii))
							target = ii;
				}
				if(target < 0)
				{
					// Nothing is left to load, so the thread polls again after 50 ms.
					Thread.Sleep(50);
					continue;
				}
				Image image = null;
				// Decoding runs outside the lock, so GetImage is not blocked while a page loads.
				CreateImage(target, ref image);
				lock(cache)
					cache[target] = image;
			}
		}

		public void SetThreadStop()
		{
			// threadStop is volatile, so the loop sees this on its next pass and ends after any
			// page it is decoding.
			threadStop = true;
		}

		public void SetThreadStart()
		{
			threadStop = false;
		}

		public void CacheInitialize()
		{
			lock(cache)
			{
				// Entries are dropped without Dispose, since a cached image may still be on
				// screen.
				cache.Clear();
				requestPosition = -1;
			}
		}

		// 元のファイルを保存する。成功すれば0
		public int SaveFile(string FileName, int Position)
		{
			try
			{
				// Saves the raw bytes from the folder or archive, not a re-encoded image; any
				// exception yields 1.
				File.WriteAllBytes(FileName, ReadData((myImage)images[Position]));
				return 0;
			}
			catch
			{
				return 1;
			}
		}
	}
}
