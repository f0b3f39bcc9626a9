/*
 * Drives FormView as a user would: paging, jumps, auto paging, scrolling, zoom, rotation, view and
 * two-page modes, quality, bookmarks, saving, options and quitting. Each test opens a viewer into
 * the view field, which the teardown closes. Pages are checked through the [n/total] part of the
 * information label, and sizes through the picture box. Modal dialogs are answered by queuing
 * Dialog.Answer before the call that opens them, because the handler does not return until the
 * dialog closes. Menu commands are run from inside the menu's own loop with Choose. Options and
 * bookmarks are checked in the settings file the program writes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace ComicBrowser.Tests
{
	// The viewer's menus, keys and dialogs, driven through FormView's handlers as the menus and keys call them.
	[TestFixture]
	public class MenuAndKeyTests : Fixture
	{
		/// <summary>
		/// Set by each test so the teardown can close it even when an assert fails midway.
		/// </summary>
		FormView view;

		[TearDown]
		public void CloseView() { if (view != null && !view.IsDisposed) Viewer.Close(view); view = null; }

		/// <summary>
		/// For a label "001.png\r\n[2/3] …" this gives "[2/3]": the second line up to its first
		/// space.
		/// </summary>
		static string Page(FormView view) { return Viewer.Label(view).Split('\n')[1].Split(' ')[0]; }

		static PictureBox Picture(FormView view) { return Reflect.Get<PictureBox>(view, "pictureView"); }

		// pages of the given sizes, 001.png on, in red, lime, blue, then grey
		static string Book(params Size[] sizes)
		{
			string folder = Pages.Folder();
			Color[] colors = { Color.Red, Color.Lime, Color.Blue };
			for (int ii = 0; ii < sizes.Length; ii++)
				Pages.Write(folder, (ii + 1).ToString("000") + ".png", sizes[ii].Width, sizes[ii].Height, ii < 3 ? colors[ii] : Color.Gray);
			return Path.Combine(folder, "001.png");
		}

		[Test]
		public void PagingByKeysClicksWheelAndMenu()
		{
			view = Viewer.Open(Path.Combine(Pages.Book(), "001.png"));
			Reflect.Key(view, Keys.Space);
			Assert.AreEqual("[2/3]", Page(view));
			Reflect.Key(view, Keys.Left);                      // next page on the left: Left goes on
			Assert.AreEqual("[3/3]", Page(view));
			Reflect.Key(view, Keys.Right);
			Assert.AreEqual("[2/3]", Page(view));
			// A left click moves on like Left, and a right click goes back like Right.
			Reflect.Mouse(view, "FormView_MouseUp", MouseButtons.Left);
			Assert.AreEqual("[3/3]", Page(view));
			Reflect.Mouse(view, "FormView_MouseUp", MouseButtons.Right);
			Assert.AreEqual("[2/3]", Page(view));
			Reflect.Click(view, "menuGoPrevious_Click");
			Assert.AreEqual("[1/3]", Page(view));
			Reflect.Click(view, "menuGoNext1_Click");
			Assert.AreEqual("[2/3]", Page(view));
			Reflect.Click(view, "menuGoPrevious1_Click");
			Assert.AreEqual("[1/3]", Page(view));
			// Five notches of −120 move one page on, from [1/3] to [2/3].
			for (int notch = 0; notch < 5; notch++)
				Reflect.Mouse(view, "FormView_MouseWheel", MouseButtons.None, -120);
			Assert.AreEqual("[2/3]", Page(view));

			// at the last page: the question; No stays and starts again
			Reflect.Key(view, Keys.Space);
			// Queued before the Space that asks the question, since that handler waits on the
			// modal dialog.
			Dialog.Answer(DialogResult.No);
			Reflect.Key(view, Keys.Space);
			Assert.AreEqual("最後の画像です。終了しますか？", Dialog.Seen[0]);
			Assert.AreEqual("[1/3]", Page(view));
			Assert.IsFalse(view.IsDisposed);
			Reflect.Click(view, "menuGoPrevious_Click");       // never before the first page
			Assert.AreEqual("[1/3]", Page(view));
		}

		// a click on an item of the menu that is about to be shown: Mono's menu closes and runs the item's command inside Show
		static void Choose(FormView view, string item)
		{
			// BeginInvoke only queues the call; it runs once a message loop pumps, which the
			// menu's Show does. Choose must therefore come before the key or tick that shows the
			// menu.
			view.BeginInvoke((Action)(() =>
			{
				object tracker = Reflect.Get<object>(Reflect.Get<ContextMenu>(view, "contextPopup"), "tracker");
				// Runs the item as if it had been clicked while focused in the open menu, which
				// also closes the menu.
				Reflect.Call(tracker, "ExecFocusedItem", null, Reflect.Get<MenuItem>(view, item));
			}));
		}

		[Test]
		public void ItemsOfTheMKeyMenuAct()
		{
			view = Viewer.Open(Path.Combine(Pages.Book(), "001.png"));
			Choose(view, "menuGoNext1");
			Reflect.Key(view, Keys.M);
			Assert.AreEqual("[2/3]", Page(view));
			Choose(view, "menuBookmarkNew");
			Reflect.Key(view, Keys.M);
			// The new bookmark is saved at once as page 0002; the value starts with the four-digit
			// page.
			StringAssert.Contains("\"bookmark1\" value=\"0002:0:", File.ReadAllText(Viewer.ConfigFile));
		}

		[Test]
		public void TheRightButtonHeldAgainOpensTheMenuAgain()
		{
			view = Viewer.Open(Path.Combine(Pages.Book(), "001.png"));
			for (int hold = 0; hold < 2; hold++)
			{
				// the menu opens when the held button's timer ticks, and takes the button's release: no MouseUp comes
				Choose(view, "menuBackColorWhite");
				// Pressing the right button starts timerRight; the second pass shows that a hold
				// after a menu has closed arms the timer again.
				Reflect.Mouse(view, "FormView_MouseDown", MouseButtons.Right);
				Assert.IsTrue(Reflect.Get<System.Windows.Forms.Timer>(view, "timerRight").Enabled, "hold " + hold);
				Reflect.Click(view, "timerRight_Tick");
			}
		}

		[Test]
		public void JumpsByThePageJumpUnitAndToAGivenPage()
		{
			view = Viewer.Open(Book(new Size[12].Populate(new Size(20, 30))));
			// The default jump is 10 pages: 1 becomes 11 of 12. B jumps back, and the middle
			// button jumps forward.
			Reflect.Key(view, Keys.N);
			Assert.AreEqual("[11/12]", Page(view));
			Reflect.Key(view, Keys.B);
			Assert.AreEqual("[1/12]", Page(view));
			Reflect.Mouse(view, "FormView_MouseUp", MouseButtons.Middle);
			Assert.AreEqual("[11/12]", Page(view));
			// Jumping past 12 asks whether to quit; No starts again at page 1.
			Dialog.Answer(DialogResult.No);
			Reflect.Key(view, Keys.N);
			Assert.AreEqual("[1/12]", Page(view));

			Dialog.Answer(DialogResult.None, form =>
			{
				// The page dialog opens on the current page, 1.
				Assert.AreEqual(1, Reflect.Get<NumericUpDown>(form, "updownPage").Value);
				Reflect.Get<NumericUpDown>(form, "updownPage").Value = 7;
				Reflect.Get<Button>(form, "buttonOK").PerformClick();
			});
			Reflect.Click(view, "menuGoPageN_Click");
			Assert.AreEqual("[7/12]", Page(view));
		}

		[Test]
		public void AutoPagingTurnsPagesUntilAKey()
		{
			view = Viewer.Open(Path.Combine(Pages.Book(), "001.png"));
			Dialog.Answer(DialogResult.None, form =>
			{
				// 1.5 seconds becomes a timer interval of 1500 ms and is saved as 1.5.
				Reflect.Get<NumericUpDown>(form, "updownInterval").Value = 1.5m;
				Reflect.Get<Button>(form, "buttonOK").PerformClick();
			});
			Reflect.Click(view, "menuAutoPage_Click");
			System.Windows.Forms.Timer timer = Reflect.Get<System.Windows.Forms.Timer>(view, "timerAutoPage");
			Assert.IsTrue(timer.Enabled);
			Assert.AreEqual(1500, timer.Interval);
			StringAssert.Contains("<add key=\"autoPageInterval\" value=\"1.5\" />", File.ReadAllText(Viewer.ConfigFile));
			Reflect.Click(view, "timerAutoPage_Tick");
			Assert.AreEqual("[2/3]", Page(view));
			StringAssert.EndsWith(" Auto", Viewer.Label(view));

			// A key stops auto paging, so the next tick turns no page and the timer is off.
			Reflect.Key(view, Keys.Down);
			Reflect.Click(view, "timerAutoPage_Tick");
			Assert.AreEqual("[2/3]", Page(view));
			Assert.IsFalse(timer.Enabled);

			// Cancel in the interval dialog leaves auto paging off.
			Dialog.Answer(DialogResult.Cancel);
			Reflect.Click(view, "menuAutoPage_Click");
			Assert.IsFalse(Reflect.Get<bool>(view, "autoPage"));
		}

		[Test]
		public void ScrollingInsideATallPageByEachMode()
		{
			view = Viewer.Open(Book(new Size(200, 2000), new Size(200, 2000)));
			// Original size: the 2000-row page is taller than the window, so it scrolls.
			Reflect.Click(view, "menuViewOriginal_Click");
			PictureBox picture = Picture(view);
			Assert.AreEqual(0, picture.Top);
			Reflect.Key(view, Keys.Down);                      // scroll by page
			Assert.AreEqual(-view.Height, picture.Top);
			Reflect.Click(view, "menuScrollByHalf_Click");
			// Choosing the original size again puts the page back at its top, so the half step
			// below is measured from 0.
			Reflect.Click(view, "menuViewOriginal_Click");
			Reflect.Key(view, Keys.Down);
			Assert.AreEqual(-view.Height / 2, picture.Top);
			Reflect.Click(view, "menuScrollByLittle_Click");
			Reflect.Key(view, Keys.Down);
			// The little step is 10 pixels, both for a key and for each tick of the held left
			// button.
			Assert.AreEqual(-view.Height / 2 - 10, picture.Top);
			Reflect.Click(view, "timerLeft_Tick");           // holding the left button
			Assert.AreEqual(-view.Height / 2 - 20, picture.Top);
			// One wheel notch up moves back the 20 pixels scrolled by the two little steps.
			Reflect.Mouse(view, "FormView_MouseWheel", MouseButtons.None, 120);
			Assert.AreEqual(-view.Height / 2, picture.Top);
			Reflect.Click(view, "menuScrollByPage_Click");     // by the screen, as the page load sets it
			Reflect.Key(view, Keys.Down);
			Assert.AreEqual(-view.Height / 2 - view.Height, picture.Top);

			// the edges: down stops at the bottom, up at the top
			Assert.IsTrue((bool)Reflect.Call(view, "Scroll", enumDirection.down, 5000));
			// The bottom is reached when the page's last row meets the window's bottom, at Height
			// − 2000; a further scroll then returns false.
			Assert.AreEqual(view.Height - 2000, picture.Top);
			Assert.IsFalse((bool)Reflect.Call(view, "Scroll", enumDirection.down, 10));
			Assert.IsTrue((bool)Reflect.Call(view, "Scroll", enumDirection.up, 5000));
			Assert.AreEqual(0, picture.Top);
			Assert.IsFalse((bool)Reflect.Call(view, "Scroll", enumDirection.up, 10));

			// the next page opens at its top, the previous one at its bottom
			Reflect.Click(view, "menuGoNext1_Click");
			Assert.AreEqual(0, picture.Top);
			Reflect.Click(view, "menuGoPrevious1_Click");
			// Going back opens the previous page scrolled to its bottom.
			Assert.AreEqual(view.Height - 2000, picture.Top);
		}

		[Test]
		public void ZoomInOutAndBack()
		{
			view = Viewer.Open(Path.Combine(Pages.Book(), "001.png"));
			Reflect.Key(view, Keys.Z);
			// Z zooms to 105%: 40 becomes 42, and 60 is shown as 62.
			Assert.AreEqual(new Size(42, 62), Picture(view).Size);
			StringAssert.EndsWith(" 105%", Viewer.Label(view));
			Reflect.Key(view, Keys.X);
			Reflect.Click(view, "menuZoomDown_Click");
			// X and the zoom-down menu each step down, giving 37x56; C returns to 40x60.
			Assert.AreEqual(new Size(37, 56), Picture(view).Size);
			Reflect.Key(view, Keys.C);
			Assert.AreEqual(new Size(40, 60), Picture(view).Size);
			Reflect.Click(view, "menuZoomUp_Click");
			Reflect.Click(view, "menuZoomOriginal_Click");
			Assert.AreEqual(new Size(40, 60), Picture(view).Size);
		}

		[Test]
		public void RotationsAndMirror()
		{
			// a red mark in the top-left corner of a white 40x60 page
			view = Viewer.Open(Pages.Drawn(40, 60, Color.White, g => g.FillRectangle(Brushes.Red, 0, 0, 10, 10)));
			string[] handlers = { "menuRotateLeft90_Click", "menuRotateRight90_Click", "menuRotateLeft180_Click", "menuRotateNone_Click" };
			// The mark lands where each turn of the 40x60 page puts its top-left corner; the two
			// quarter turns give a 60x40 page.
			Point[] marks = { new Point(5, 35), new Point(55, 5), new Point(35, 55), new Point(5, 5) };
			// The mirror is taken before the turn: the mark, mirrored to the top right, turns left
			// to (5,5) and right to (55,35).
			Point[] mirrored = { new Point(5, 5), new Point(55, 35) };
			for (int ii = 0; ii < handlers.Length; ii++)
			{
				Reflect.Click(view, handlers[ii]);
				Assert.AreEqual(Color.Red.ToArgb(), Viewer.Shown(view).GetPixel(marks[ii].X, marks[ii].Y).ToArgb(), handlers[ii]);
				Assert.AreEqual(ii < 2 ? new Size(60, 40) : new Size(40, 60), Viewer.Shown(view).Size, handlers[ii]);
				Reflect.Click(view, "menuReverse_Click");
				Assert.AreEqual(enumReverse.Reverse, Reflect.Get<enumReverse>(view, "reverse"));
				// libgdiplus 6.1 leaves a 32-bit ARGB page unflipped when no quarter turn comes with the flip
				if (ii < 2)
					Assert.AreEqual(Color.Red.ToArgb(), Viewer.Shown(view).GetPixel(mirrored[ii].X, mirrored[ii].Y).ToArgb(), handlers[ii] + " 反転");
			}
		}

		[Test]
		public void ViewModesAndTwoPageModes()
		{
			view = Viewer.Open(Book(new Size(40, 60), new Size(40, 60), new Size(40, 60), new Size(90, 60)));
			// V cycles through four modes. 512x768 is 40x60 scaled 12.8 times to a height of 768;
			// 1024x1536 is scaled 25.6 times to a width of 1024; then original size twice.
			Size[] sizes = { new Size(512, 768), new Size(1024, 1536), new Size(40, 60), new Size(40, 60) };
			foreach (Size size in sizes)
			{
				Reflect.Key(view, Keys.V);
				Assert.AreEqual(size, Picture(view).Size);
			}
			Reflect.Click(view, "menuViewFitToScreen_Click");
			Assert.AreEqual(new Size(512, 768), Picture(view).Size);
			Reflect.Key(view, Keys.V);                         // on to the original size
			Assert.AreEqual(new Size(40, 60), Picture(view).Size);
			Reflect.Click(view, "menuViewFitToHeightLargeOnly_Click");

			Reflect.Key(view, Keys.P);                         // two pages, the next on the left
			// Two 40x60 pages side by side: page 2 (lime) on the left, page 1 (red) on the right.
			Assert.AreEqual(new Size(80, 60), Viewer.Shown(view).Size);
			Assert.AreEqual(Color.Lime.ToArgb(), Viewer.Shown(view).GetPixel(5, 5).ToArgb());
			Assert.AreEqual(Color.Red.ToArgb(), Viewer.Shown(view).GetPixel(45, 5).ToArgb());
			Reflect.Click(view, "menuNextPageRight_Click");
			Assert.AreEqual(Color.Red.ToArgb(), Viewer.Shown(view).GetPixel(5, 5).ToArgb());
			Reflect.Click(view, "menuNextPageLeft_Click");

			Reflect.Key(view, Keys.P);                         // auto: a landscape page stands alone, and so the page before it
			StringAssert.EndsWith(" *", Viewer.Label(view));
			Assert.AreEqual(new Size(80, 60), Viewer.Shown(view).Size);
			// Pages 1 and 2 form one spread, so Space goes to 3, which stands alone because page 4
			// is landscape.
			Reflect.Key(view, Keys.Space);
			Assert.AreEqual("[3/4]", Page(view));
			Assert.AreEqual(new Size(40, 60), Viewer.Shown(view).Size);
			Reflect.Key(view, Keys.Space);
			Assert.AreEqual("[4/4]", Page(view));
			Assert.AreEqual(new Size(90, 60), Viewer.Shown(view).Size);
			Reflect.Key(view, Keys.Right);                     // back to the spreads paging forward showed
			Assert.AreEqual("[3/4]", Page(view));
			Assert.AreEqual(new Size(40, 60), Viewer.Shown(view).Size);
			Reflect.Key(view, Keys.Right);
			// Going back from 3 shows the 1–2 spread, whose label reads page 1.
			Assert.AreEqual("[1/4]", Page(view));

			Reflect.Key(view, Keys.P);                         // the same page twice
			Assert.AreEqual(new Size(80, 60), Viewer.Shown(view).Size);
			Assert.AreEqual(Color.Red.ToArgb(), Viewer.Shown(view).GetPixel(45, 5).ToArgb());
			Reflect.Key(view, Keys.P);                         // cut in the middle and joined
			// The 40x60 page, cut into two 20x60 halves, is stacked into 20x120.
			Assert.AreEqual(new Size(20, 120), Viewer.Shown(view).Size);
			Reflect.Key(view, Keys.P);
			Assert.AreEqual(enumTwoPage.none, Reflect.Get<enumTwoPage>(view, "twoPage"));

			// spreads wider than the screen open at their right edge: Space and auto paging show the left half first
			Viewer.Close(view);
			// Six 700-wide pages: each spread is 1400 wide, wider than the window.
			view = Viewer.Open(Book(new Size[6].Populate(new Size(700, 100))));
			Reflect.Key(view, Keys.P);
			// The spread is aligned to its right edge, so its Left is the window width minus 1400.
			Assert.AreEqual(view.Width - 1400, Picture(view).Left);
			Reflect.Key(view, Keys.Space);
			Assert.AreEqual("[1/6]", Page(view));
			// The first Space scrolls to the spread's left half without turning the page; the
			// second turns to [3/6].
			Assert.AreEqual(0, Picture(view).Left);
			Reflect.Key(view, Keys.Space);
			Assert.AreEqual("[3/6]", Page(view));
			Reflect.Set(view, "autoPage", true);
			// An auto paging tick behaves like Space: it stays on [3/6] and shows the left half.
			Reflect.Click(view, "timerAutoPage_Tick");
			Assert.AreEqual("[3/6]", Page(view));
			Assert.AreEqual(0, Picture(view).Left);
		}

		[Test]
		public void QualityBackgroundAndMargins()
		{
			// The yellow top row lets the header-hiding check see whether row 0 was cut.
			view = Viewer.Open(Pages.Drawn(40, 60, Color.Red, g => g.FillRectangle(Brushes.Yellow, 0, 0, 40, 1)));
			foreach (string quality in new[] { "menuQualityLow_Click", "menuQualityHighSmooth_Click", "menuQualityHighSharp_Click", "menuQualityNormal_Click" })
			{
				Reflect.Click(view, quality);
				Assert.AreEqual(new Size(40, 60), Picture(view).Size, quality);
			}
			Assert.AreEqual(enumQuality.normal, Reflect.Get<enumQuality>(view, "quality"));
			Reflect.Click(view, "menuBackColorWhite_Click");
			Assert.AreEqual(Color.White, view.BackColor);
			Reflect.Click(view, "menuBackColorBlack_Click");
			Assert.AreEqual(Color.Black, view.BackColor);

			Assert.AreEqual(Color.Yellow.ToArgb(), Viewer.Shown(view).GetPixel(20, 0).ToArgb());
			Reflect.Click(view, "menuHeaderHide_Click");
			// With the header hidden, the top row is gone and the shown size becomes 42x59.
			Assert.AreEqual(new Size(42, 59), Picture(view).Size);
			Assert.AreNotEqual(Color.Yellow.ToArgb(), Viewer.Shown(view).GetPixel(20, 0).ToArgb());
		}

		[Test]
		public void BookmarksOpenFromEverySlotAndAreDeleted()
		{
			string file = Book(new Size[10].Populate(new Size(20, 30)));
			view = Viewer.Open(file);
			// LoadImage takes a zero-based index, so 4 is page 5, which the bookmark records.
			Reflect.Call(view, "LoadImage", 4);
			Reflect.Click(view, "bookmarkNew_Click");
			Assert.AreEqual(5, ((myBookmark)Reflect.Get<ArrayList>(view, "bookmarks")[0]).StartPage);
			ArrayList bookmarks = Reflect.Get<ArrayList>(view, "bookmarks");
			bookmarks.Clear();
			for (int page = 1; page <= 10; page++)
				bookmarks.Add(new myBookmark(page, false, file));
			// Rebuilds the bookmark menu items from the list just filled.
			Reflect.Call(view, "contextPopup_Popup", null, EventArgs.Empty);
			// Slot 1 shows the last bookmark added, page 10; slot n opens page 11 − n.
			StringAssert.StartsWith("10ページ : ", Reflect.Get<MenuItem>(view, "menuBookmark1").Text);
			for (int slot = 1; slot <= 10; slot++)
			{
				Reflect.Call(view, "bookmarkOpen_Click", Reflect.Get<MenuItem>(view, "menuBookmark" + slot + "Open"), EventArgs.Empty);
				Assert.AreEqual("[" + (11 - slot) + "/10]", Page(view), "slot " + slot);
			}

			Reflect.Call(view, "bookmarkDelete_Click", Reflect.Get<MenuItem>(view, "menuBookmark1Delete"), EventArgs.Empty);
			// Deleting slot 1 removes page 10 and leaves nine entries saved as bookmark1 to
			// bookmark9.
			Assert.AreEqual(9, bookmarks.Count);
			string config = File.ReadAllText(Viewer.ConfigFile);
			StringAssert.Contains("\"bookmark9\" value=\"0009:0:", config);
			StringAssert.DoesNotContain("bookmark10", config);
			Reflect.Click(view, "bookmarkDeleteAll_Click");
			StringAssert.DoesNotContain("bookmark", File.ReadAllText(Viewer.ConfigFile));
		}

		// the save dialog answered as a user does: a name, a type, 保存
		static void SaveAs(string name, int type)
		{
			Dialog.Answer(DialogResult.None, form =>
			{
				// Takes the dialog's two combo boxes in Controls order: the first holds the file
				// type, the second the name.
				ComboBox[] boxes = { null, null };
				int count = 0;
				foreach (Control control in form.Controls)
					if (control.GetType() == typeof(ComboBox)) boxes[count++] = (ComboBox)control;
				// Type runs from 1 and the list index from 0.
				boxes[0].SelectedIndex = type - 1;
				boxes[1].Text = name;
				Reflect.Control<Button>(form, "Save").PerformClick();
			});
			// Answers the message that follows a save.
			Dialog.Answer(DialogResult.OK);
		}

		[Test]
		public void SavingTheOriginalTheViewAndItsVisiblePart()
		{
			string file = Book(new Size(200, 2000));
			string folder = Pages.Folder();
			view = Viewer.Open(file);
			SaveAs(Path.Combine(folder, "original.png"), 1);
			Reflect.Click(view, "menuSaveImageOriginal_Click");
			CollectionAssert.AreEqual(File.ReadAllBytes(file), File.ReadAllBytes(Path.Combine(folder, "original.png")));
			// Seen[0] is the save dialog's own text, so the message is the second entry.
			Assert.AreEqual("保存しました。", Dialog.Seen[1]);

			Reflect.Click(view, "menuViewOriginal_Click");
			ImageFormat[] formats = { ImageFormat.Jpeg, ImageFormat.Png, ImageFormat.Bmp, ImageFormat.Tiff };
			string[] extensions = { ".jpg", ".png", ".bmp", ".tiff" };
			for (int type = 1; type <= 4; type++)
			{
				// No extension is given; the extension for the chosen type is added, as the file
				// names read back below show.
				SaveAs(Path.Combine(folder, "view" + type), type);
				Reflect.Click(view, "menuSaveImageView_Click");
				SaveAs(Path.Combine(folder, "part" + type), type);
				Reflect.Click(view, "menuSaveImageViewParts_Click");
				using (Image saved = Image.FromFile(Path.Combine(folder, "view" + type + extensions[type - 1])))
				{
					Assert.AreEqual(formats[type - 1].Guid, saved.RawFormat.Guid);
					// Saving the view at original size keeps the whole 200x2000 page; the visible
					// part is 200 by the window height.
					Assert.AreEqual(new Size(200, 2000), saved.Size);
				}
				using (Image saved = Image.FromFile(Path.Combine(folder, "part" + type + extensions[type - 1])))
				{
					Assert.AreEqual(formats[type - 1].Guid, saved.RawFormat.Guid);
					Assert.AreEqual(new Size(200, view.Height), saved.Size);
				}
			}
		}

		// quitting ends the message loop of its thread: each quit runs on a thread of its own
		[Test, RequiresThread(ApartmentState.STA)]
		public void VersionDialogAndQuit()
		{
			view = Viewer.Open(Path.Combine(Pages.Book(), "001.png"));
			string version = null;
			Dialog.Answer(DialogResult.None, form =>
			{
				version = Reflect.Get<Label>(form, "labelVersion").Text;
				Reflect.Get<Button>(form, "buttonOK").PerformClick();
			});
			Reflect.Click(view, "menuVersion_Click");
			Assert.AreEqual("Version 4.3.0", version);

			// at the last page, Yes ends the program, the read thread stopped
			Thread reader = Reflect.Get<Thread>(view, "readThread");
			Assert.IsTrue(reader.IsAlive);
			// Index 2 is the last page of three, so the Space below asks the quit question.
			Reflect.Call(view, "LoadImage", 2);
			Dialog.Answer(DialogResult.Yes);
			Reflect.Key(view, Keys.Space);
			// Yes must stop the read-ahead thread within 2 seconds and dispose the view.
			Assert.IsTrue(reader.Join(2000));
			Assert.IsTrue(view.IsDisposed);
		}

		[Test, RequiresThread(ApartmentState.STA)]
		public void QuitByEscape()
		{
			view = Viewer.Open(Path.Combine(Pages.Book(), "001.png"));
			Thread reader = Reflect.Get<Thread>(view, "readThread");
			// Escape quits without a question.
			Reflect.Key(view, Keys.Escape);
			Assert.IsTrue(reader.Join(2000));
			Assert.IsTrue(view.IsDisposed);
		}

		[Test]
		public void OptionsAreWrittenAndUsedAtOnce()
		{
			string folder = Pages.Folder();
			view = Viewer.Open(Book(new Size[12].Populate(new Size(20, 30))));
			Dialog.Answer(DialogResult.None, form =>
			{
				Reflect.Get<CheckBox>(form, "checkInitializeZoomRotate").Checked = true;
				Reflect.Get<CheckBox>(form, "checkInitializeEffect").Checked = true;
				Reflect.Get<NumericUpDown>(form, "updownContextMenuWait").Value = 0.05m;
				Reflect.Get<NumericUpDown>(form, "updownScrollUnit").Value = 20;
				Reflect.Get<NumericUpDown>(form, "updownPageJumpUnit").Value = 5;
				Reflect.Get<NumericUpDown>(form, "updownCacheCount").Value = 15;
				Reflect.Get<CheckBox>(form, "checkCacheOn").Checked = false;
				Reflect.Get<TextBox>(form, "textLinkName").Text = "漫画";
				Reflect.Get<TextBox>(form, "textSusiePluginFolder").Text = folder;
				Reflect.Get<CheckBox>(form, "checkHavePriorityInner").Checked = false;
				Reflect.Get<Button>(form, "buttonUpdate").PerformClick();
			});
			Reflect.Click(view, "menuOption_Click");

			string config = File.ReadAllText(Viewer.ConfigFile);
			// Each entry must appear quoted in the file. havePriority is written as 1 when the
			// inner priority box is unchecked, which the view reads as Susie.
			foreach (string setting in new[] { "initializeZoomRotate\" value=\"1", "initializeEffect\" value=\"1", "contextMenuWait\" value=\"0.05",
				"scrollUnit\" value=\"20", "pageJumpUnit\" value=\"5", "cacheCount\" value=\"15", "cacheOn\" value=\"0",
				"linkName\" value=\"漫画", "susiePluginFolder\" value=\"" + folder, "havePriority\" value=\"1" })
				StringAssert.Contains("\"" + setting + "\"", config);
			Assert.AreEqual(0.05f, view.contextMenuWait);
			Assert.AreEqual(20, view.scrollUnit);
			Assert.AreEqual(15, view.cacheCount);
			Assert.AreEqual("漫画", view.linkName);
			Assert.AreEqual(folder, view.susiePluginFolder);  // what the dialog shows when it opens again
			Assert.AreEqual(enumHavePriority.Susie, view.havePriority);

			// the read-ahead cache stops at once, pages still turn; the jump unit and the reset per page apply
			Assert.AreEqual(enumCacheOn.off, view.cacheOn);
			// Turning the cache off ends the read thread at once.
			Assert.IsTrue(Reflect.Get<Thread>(view, "readThread").Join(2000));
			Reflect.Key(view, Keys.Z);
			Reflect.Click(view, "menuEffectGray_Click");
			Reflect.Key(view, Keys.N);
			// The jump unit is now 5: 1 becomes 6.
			Assert.AreEqual("[6/12]", Page(view));
			Reflect.Key(view, Keys.Space);
			// Zoom and effect were reset on the page turn by the two initialize options.
			Assert.AreEqual(new Size(20, 30), Picture(view).Size);
			Assert.AreEqual(enumEffect.none, Reflect.Get<enumEffect>(view, "effect"));

			// and starts again
			Dialog.Answer(DialogResult.None, form =>
			{
				Reflect.Get<CheckBox>(form, "checkCacheOn").Checked = true;
				Reflect.Get<Button>(form, "buttonUpdate").PerformClick();
			});
			Reflect.Click(view, "menuOption_Click");
			// Turning the cache on again starts a new read thread.
			Assert.IsTrue(Reflect.Get<Thread>(view, "readThread").IsAlive);
			Reflect.Key(view, Keys.Space);
			Assert.AreEqual("[8/12]", Page(view));
			Assert.AreEqual(0.05f, view.contextMenuWait);      // the shortest wait is kept, and read at the next start
			// Copies the written settings into the running configuration so that a new FormView
			// reads them as at a fresh start.
			Viewer.Restart();
			using (FormView next = new FormView())
				Assert.AreEqual(0.05f, next.contextMenuWait);
		}
	}

	static class Sizes
	{
		/// <summary>
		/// Fills every element with the same size and returns the array, so a new sized array can
		/// be passed inline.
		/// </summary>
		public static Size[] Populate(this Size[] sizes, Size size)
		{
			for (int ii = 0; ii < sizes.Length; ii++) sizes[ii] = size;
			return sizes;
		}
	}
}
