/*
 * Tests the three desktop features that write outside the viewer. First, the wallpaper must be the
 * visible part of a scrolled page, with the wallpaper style written to the registry. Second, the
 * Send To shortcut is parsed field by field as a shell link file, after an empty name is refused.
 * Third, native image cache registration, which runs only where ngen.exe exists. Bytes.Skip copies
 * a range out of a byte array for the GUID check.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using NUnit.Framework;

namespace ComicBrowser.Tests
{
	[TestFixture]
	public class DesktopTests : Fixture
	{
		[Test]
		public void WallpaperIsTheVisiblePartOfThePage()
		{
			// a page taller than the screen: 900 red rows over blue ones, shown at its own size, scrolled down 300
			FormView view = Viewer.Open(Pages.Drawn(200, 2000, Color.Blue, g => g.FillRectangle(Brushes.Red, 0, 0, 200, 900)));
			try
			{
				Reflect.Click(view, "menuViewOriginal_Click");
				// Moves the page up 300 pixels, so screen row y shows page row y + 300.
				Reflect.Call(view, "Scroll", enumDirection.down, 300);
				Dialog.Answer(DialogResult.OK);
				Reflect.Click(view, "menuWallPaper_Click");
				Assert.AreEqual("壁紙を変更しました。", Dialog.Seen[0]);

				string wallpaper = Path.Combine(TestContext.CurrentContext.TestDirectory, "ComicBrowserWallpaper.bmp");
				// The wallpaper is written to a fixed file name in the test folder, overwritten on
				// every run.
				using (Bitmap saved = new Bitmap(wallpaper))
				{
					// Only the visible part is kept: the page width by the window height, not the
					// full 2000 rows.
					Assert.AreEqual(new Size(200, view.Height), saved.Size);
					// Screen row 590 is page row 890, still inside the red band that ends at 900;
					// row 610 is page row 910, in blue.
					Assert.AreEqual(Color.Red.ToArgb(), saved.GetPixel(100, 590).ToArgb());
					Assert.AreEqual(Color.Blue.ToArgb(), saved.GetPixel(100, 610).ToArgb());
				}
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop"))
					Assert.AreEqual("0", key.GetValue("WallpaperStyle"));
			}
			finally { Viewer.Close(view); }
		}

		[Test]
		public void SendToShortcutIsAShellLink()
		{
			string folder = Pages.Folder();
			FormView view = new FormView();
			// The options form is built around the viewer's Susie interface, as the program itself
			// builds it.
			FormOption option = new FormOption(Reflect.Get<mySusieIF>(view, "susieIF"), view);
			string working = Environment.CurrentDirectory;
			try
			{
				// under Mono the Send To folder is empty: the link lands in the working folder
				Environment.CurrentDirectory = folder;
				TextBox name = Reflect.Get<TextBox>(option, "textLinkName");
				// An empty name must bring the message and create no file, which the folder check
				// right after shows.
				name.Text = "";
				Dialog.Answer(DialogResult.OK);
				Reflect.Call(option, "buttonLinkRegister_Click", null, EventArgs.Empty);
				Assert.AreEqual("ショートカット名を入力して下さい。", Dialog.Seen[0]);
				Assert.IsEmpty(Directory.GetFiles(folder));

				name.Text = "漫画";
				Dialog.Answer(DialogResult.OK);
				Reflect.Call(option, "buttonLinkRegister_Click", null, EventArgs.Empty);
				Assert.AreEqual("登録しました。", Dialog.Seen[1]);

				byte[] link = File.ReadAllBytes(Path.Combine(folder, "漫画.lnk"));
				string target = Path.Combine(TestContext.CurrentContext.TestDirectory, "ComicBrowser.exe");
				// The shell link header size, 0x4C, which is 76 bytes.
				Assert.AreEqual(0x4C, BitConverter.ToInt32(link, 0));
				// The shell link class identifier that every .lnk file carries at offset 4.
				Assert.AreEqual(new Guid("00021401-0000-0000-C000-000000000046"), new Guid(link.Skip(4, 16)));
				int flags = BitConverter.ToInt32(link, 20);
				Assert.AreEqual(0x02 | 0x04 | 0x40 | 0x80, flags);   // link info, name, icon location, unicode

				// With no item ID list flag set, the link info starts right after the 76-byte
				// header.
				int info = 76;
				int infoSize = BitConverter.ToInt32(link, info);
				// Offset 16 in the link info holds the local base path offset, relative to the
				// start of the link info; the path is a zero-ended string in the ANSI code page.
				int basePath = info + BitConverter.ToInt32(link, info + 16);
				Assert.AreEqual(target, Encoding.Default.GetString(link, basePath, Array.IndexOf(link, (byte)0, basePath) - basePath));

				int pos = info + infoSize;
				// The string data follows the link info: a name, then an icon location, each a
				// 16-bit character count followed by UTF-16 text.
				foreach (string expected in new[] { "Comic Browser", target })
				{
					int count = BitConverter.ToUInt16(link, pos);
					Assert.AreEqual(expected, Encoding.Unicode.GetString(link, pos + 2, count * 2));
					pos += 2 + count * 2;
				}
				// A zero terminal block of 4 bytes ends the file; nothing may follow it.
				Assert.AreEqual(0, BitConverter.ToInt32(link, pos));
				Assert.AreEqual(pos + 4, link.Length);
			}
			finally
			{
				Environment.CurrentDirectory = working;
				option.Dispose();
				view.Dispose();
			}
		}

		[Test]
		public void NativeImageCacheRegistersTheProgram()
		{
			string ngen = Path.Combine(System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory(), "ngen.exe");
			// Assume makes the test inconclusive rather than failed when ngen.exe is absent.
			Assume.That(File.Exists(ngen), "the build puts ngen.exe into the runtime folder when it is writable");
			FormView view = new FormView();
			FormOption option = new FormOption(Reflect.Get<mySusieIF>(view, "susieIF"), view);
			try
			{
				Dialog.Answer(DialogResult.OK);
				Reflect.Call(option, "buttonImageCacheRegister_Click", null, EventArgs.Empty);
				Assert.AreEqual("ネイティブイメージキャッシュへの登録に成功しました。", Dialog.Seen[0]);
			}
			finally
			{
				option.Dispose();
				view.Dispose();
			}
		}
	}

	static class Bytes
	{
		public static byte[] Skip(this byte[] data, int start, int count)
		{
			byte[] part = new byte[count];
			// Array.Copy throws when start plus count runs past the end of data.
			Array.Copy(data, start, part, 0, count);
			return part;
		}
	}
}
