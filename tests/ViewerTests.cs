/*
 * Drives FormView through reflection and the shared Viewer, Pages and Dialog helpers. It checks
 * which page shows first when a file is opened, and that settings and bookmarks written from the
 * menus are read back by a new FormView after a restart.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using NUnit.Framework;

namespace ComicBrowser.Tests
{
	[TestFixture]
	public class ViewerTests : Fixture
	{
		[Test]
		public void OpeningAnImageShowsTheFirstPageOfItsFolder()
		{
			string folder = Pages.Book();
			FormView view = Viewer.Open(Path.Combine(folder, "002.png"));
			try
			{
				// Opening 002.png still starts at the folder's first page; the label is the file
				// name, CRLF, then the 1-based position over the count.
				Assert.AreEqual("001.png\r\n[1/3]", Viewer.Label(view));
				Assert.AreEqual(Color.Red.ToArgb(), Viewer.Shown(view).GetPixel(5, 5).ToArgb());
				myImageList list = Reflect.Get<myImageList>(view, "imagelist");
				Assert.AreEqual(new[] { "001.png", "002.png", "003.png" }, new[] { list.GetFileName(0), list.GetFileName(1), list.GetFileName(2) });
			}
			finally { Viewer.Close(view); }
		}

		[Test]
		public void SavedSettingsAreReadAtTheNextStart()
		{
			FormView view = Viewer.Open(Path.Combine(Pages.Book(), "001.png"));
			Reflect.Click(view, "menuViewFitToWidth_Click");
			Reflect.Click(view, "menuBackColorWhite_Click");
			// Saving shows a message box; this queues OK so the click returns, and Dialog.Seen
			// records the box's text.
			Dialog.Answer(DialogResult.OK);
			Reflect.Click(view, "menuSave_Click");
			Viewer.Close(view);
			Assert.AreEqual("設定を保存しました。", Dialog.Seen[0]);
			// FitToWidth is written as value 3 under the view key.
			StringAssert.Contains("<add key=\"view\" value=\"3\" />", File.ReadAllText(Viewer.ConfigFile));

			Viewer.Restart();
			view = new FormView();
			Assert.AreEqual(enumView.FitToWidth, Reflect.Get<enumView>(view, "view"));
			Assert.AreEqual(enumBackColor.white, Reflect.Get<enumBackColor>(view, "backColor"));
			// cacheOn was never changed, so it comes back as on.
			Assert.AreEqual(enumCacheOn.on, view.cacheOn);
			view.Dispose();
		}

		[Test]
		public void BookmarksAreKeptAndTheNewestTenSaved()
		{
			string first = Path.Combine(Pages.Book(), "001.png");
			FormView view = Viewer.Open(first);
			Reflect.Click(view, "menuGoNext1_Click");
			Reflect.Click(view, "bookmarkNew_Click");
			ArrayList bookmarks = Reflect.Get<ArrayList>(view, "bookmarks");
			// Eleven old entries go in front of the new bookmark, giving 12; reloading yields 10,
			// with the new bookmark still last at index 9 and StartPage 2 after one step forward.
			for (int ii = 0; ii < 11; ii++)
				bookmarks.Insert(0, new myBookmark(1, false, "/old/" + ii + ".png"));
			Reflect.Call(view, "SaveBookmark");
			Viewer.Close(view);

			Viewer.Restart();
			view = new FormView();
			bookmarks = Reflect.Get<ArrayList>(view, "bookmarks");
			Assert.AreEqual(10, bookmarks.Count);
			myBookmark newest = (myBookmark)bookmarks[9];
			Assert.AreEqual(2, newest.StartPage);
			Assert.AreEqual(first, newest.FullPathName);
			Assert.AreEqual(Path.GetFileName(Path.GetDirectoryName(first)), newest.FileName);   // titled by its folder, as when added
			view.Dispose();
		}
	}
}
