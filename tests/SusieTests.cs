/*
 * Checks Susie plug-in decoding against a PPM page written on the fly and read through the
 * ifppm.spi plug-in from the test directory. The tests cover the filter string the plug-in adds,
 * where its page sorts among the inner pages, which decoder reads first under each priority, the
 * blank page returned when no decoder is available, and which files in a plug-in folder are
 * accepted at start and released on dispose.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using NUnit.Framework;

namespace ComicBrowser.Tests
{
	[TestFixture]
	public class SusieTests : Fixture
	{
		static string TestDir { get { return TestContext.CurrentContext.TestDirectory; } }

		// a P6 page: top row red, bottom row blue
		static void WritePpm(string path, int width, int height)
		{
			// The header is ASCII with a comment line and maxval 255, followed by raw RGB triples
			// of 3 bytes each; with height 5, rows 0 to 3 are red and row 4 is blue.
			using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
			{
				writer.Write(Encoding.ASCII.GetBytes("P6\n# test page\n" + width + " " + height + "\n255\n"));
				for (int y = 0; y < height; y++)
					for (int x = 0; x < width; x++)
						writer.Write(y == height - 1 ? new byte[] { 0, 0, 255 } : new byte[] { 255, 0, 0 });
			}
		}

		[Test]
		public void PluginPagesShowBesideInnerPages()
		{
			string folder = Pages.Book();
			WritePpm(Path.Combine(folder, "002a.ppm"), 7, 5);
			// The plug-in is loaded in the callback, and the list checks below expect the .ppm
			// page to be present.
			FormView view = Viewer.Open(Path.Combine(folder, "001.png"), v =>
			{
				mySusieIF susie = Reflect.Get<mySusieIF>(v, "susieIF");
				susie.SusieLoadLibrary(TestDir);
			});
			try
			{
				Assert.AreEqual("*.ppm;", Reflect.Get<mySusieIF>(view, "susieIF").GetFilterString());
				StringAssert.Contains("*.ppm;", view.imageformats);
				myImageList list = Reflect.Get<myImageList>(view, "imagelist");
				// Book holds 001.png to 003.png, so with 002a.ppm there are 4 pages, and name
				// order puts it at index 2, between 002.png and 003.png.
				Assert.AreEqual(4, list.GetCount());
				Assert.AreEqual("002a.ppm", list.GetFileName(2));

				view.cacheOn = enumCacheOn.off;
				Reflect.Call(view, "LoadImage", 2);
				// The label shows a 1-based position, so index 2 appears as [3/4].
				Assert.AreEqual("002a.ppm\r\n[3/4]", Viewer.Label(view));
				Image page = null;
				list.CreateImage(2, ref page);
				Bitmap bitmap = (Bitmap)page;
				Assert.AreEqual(new Size(7, 5), bitmap.Size);
				// (6,0) is the last column of the top row and (0,4) the first column of the bottom
				// row, so both width and row order must survive decoding.
				Assert.AreEqual(Color.FromArgb(255, 0, 0).ToArgb(), bitmap.GetPixel(6, 0).ToArgb());
				Assert.AreEqual(Color.FromArgb(0, 0, 255).ToArgb(), bitmap.GetPixel(0, 4).ToArgb());

				// the Susie tab of 詳細設定 lists the plug-in
				FormOption option = new FormOption(Reflect.Get<mySusieIF>(view, "susieIF"), view);
				ListViewItem item = Reflect.Get<ListView>(option, "listViewSusiePlugins").Items[0];
				// The columns are file name, the plug-in's 00IN string, its filter, and a
				// description.
				Assert.AreEqual(new[] { "ifppm.spi", "00IN", "*.ppm" }, new[] { item.Text, item.SubItems[1].Text, item.SubItems[2].Text });
				StringAssert.Contains("PPM", item.SubItems[3].Text);
				option.Dispose();
			}
			finally { Viewer.Close(view); }
		}

		[Test]
		public void DecoderPriorityDecidesWhoReadsFirst()
		{
			string folder = Pages.Folder();
			WritePpm(Path.Combine(folder, "a.png"), 4, 4);           // PPM bytes under a name GDI+ takes
			Pages.Write(folder, "b.png", 4, 4, Color.Lime);           // a page no plug-in supports
			mySusieIF susie = new mySusieIF();
			susie.SusieLoadLibrary(TestDir);
			try
			{
				// Under either priority a.png decodes to a blue bottom row and b.png to lime,
				// because whichever decoder goes first, the other still reads what the first
				// can't.
				foreach (enumHavePriority priority in new[] { enumHavePriority.Susie, enumHavePriority.Inner })
				{
					myImageList list = new myImageList(Path.Combine(folder, "a.png"), IntPtr.Zero, "*.png;", susie, 10, priority);
					Image page = null;
					list.CreateImage(0, ref page);
					Assert.AreEqual(Color.Blue.ToArgb(), ((Bitmap)page).GetPixel(0, 3).ToArgb(), priority.ToString());
					list.CreateImage(1, ref page);
					Assert.AreEqual(Color.Lime.ToArgb(), ((Bitmap)page).GetPixel(0, 0).ToArgb(), priority.ToString());
				}
				// no decoder at all: a blank page marked as an error
				myImageList none = new myImageList(Path.Combine(folder, "a.png"), IntPtr.Zero, "*.png;", null, 10, enumHavePriority.Inner);
				Image blank = null;
				none.CreateImage(0, ref blank);
				Assert.IsNotNull(blank);
				// With null in place of the Susie interface only the inner decoder remains, and it
				// can't read the PPM bytes, so the list returns a 100 by 100 page rather than
				// null.
				Assert.AreEqual(new Size(100, 100), blank.Size);
			}
			finally { susie.SusieFreeLibrary(); }
		}

		[Test]
		public void FilesThatAreNoPluginAreSkipped()
		{
			string folder = Pages.Folder();
			// Of the three .spi files, only the copy of ifppm.spi is a plug-in: one is plain text
			// and one is a library that isn't a plug-in.
			File.Copy(Path.Combine(TestDir, "ifppm.spi"), Path.Combine(folder, "ifppm.spi"));
			File.WriteAllText(Path.Combine(folder, "broken.spi"), "no library");
			File.Copy(Path.Combine(TestDir, "libuser32.so"), Path.Combine(folder, "other.spi"));
			// the folder chosen on the Susie tab is loaded at the next start, and freed at the end
			myConfigFile.SetConfigValue("susiePluginFolder", folder);
			Viewer.Restart();
			FormView view = new FormView();
			mySusieIF susie = Reflect.Get<mySusieIF>(view, "susieIF");
			Assert.AreEqual(1, susie.plugins.Count);
			Assert.AreEqual("*.ppm", ((mySusieInfo)susie.plugins[0]).imageFormat);
			view.Dispose();
			// Dispose of the view leaves the plug-in list null.
			Assert.IsNull(susie.plugins);
		}
	}
}
