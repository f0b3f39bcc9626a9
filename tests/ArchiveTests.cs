/*
 * Builds one small book (three PNG pages added out of name order, plus a text member) and packs it
 * three ways: as ZIP with ZipFile, as LZH with level-0 headers, and as RAR 4 written byte by byte.
 * Through myImageList it then checks that the pages come back in name order, that a page decodes,
 * and that a saved page keeps its stored bytes. The members dictionary is rebuilt in a fresh
 * folder before each test. It is the one source for every archive's contents and for the bytes a
 * saved page must equal. Damaged and unknown archives must give no pages, leave no descriptor open
 * on the file (counted through /proc/self/fd), keep the UnLHA cursor mode, and send the viewer
 * back to the book it had open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using NUnit.Framework;

namespace ComicBrowser.Tests
{
	[TestFixture]
	public class ArchiveTests : Fixture
	{
		/// <summary>
		/// Indexed by page number minus one, so 001 is red, 002 lime and 003 blue; AssertBook's
		/// lime check on index 1 rests on this.
		/// </summary>
		static readonly Color[] colors = { Color.Red, Color.Lime, Color.Blue };
		Dictionary<string, byte[]> members;
		string folder;

		[SetUp]
		public void Members()
		{
			folder = Pages.Folder();
			members = new Dictionary<string, byte[]>();
			// Pages are added in the order 3, 1, 2, so any name order the list shows must come
			// from the reader, not from the order the members were written in.
			foreach (int page in new[] { 3, 1, 2 })
				members["book/00" + page + ".png"] = File.ReadAllBytes(Pages.Write(folder, "00" + page + ".png", 30, 50, colors[page - 1]));
			// A member that is no image: the [1/3] count in the ZIP test shows the filter drops
			// it.
			members["book/readme.txt"] = Encoding.ASCII.GetBytes("not a page");
		}

		static myImageList List(string archive)
		{
			// The filter is the Susie plugin filter string followed by the jpg and png patterns,
			// with the inner readers given priority over plugins.
			return new myImageList(archive, IntPtr.Zero, new mySusieIF().GetFilterString() + "*.jpg;*.png;", null, 10, enumHavePriority.Inner);
		}

		// the pages in name order, a page decoded, and the original bytes saved
		void AssertBook(myImageList list)
		{
			Assert.IsTrue(list.IsArchive);
			// Names come back without the book/ folder that every member carries inside the
			// archive.
			Assert.AreEqual(new[] { "001.png", "002.png", "003.png" }, new[] { list.GetFileName(0), list.GetFileName(1), list.GetFileName(2) });
			Image image = null;
			list.CreateImage(1, ref image);
			Assert.AreEqual(new Size(30, 50), image.Size);
			// The page was cleared to a single colour, so any pixel inside its 30x50 area must be
			// lime.
			Assert.AreEqual(Color.Lime.ToArgb(), ((Bitmap)image).GetPixel(3, 3).ToArgb());
			string saved = Path.Combine(folder, "saved.png");
			// SaveFile returns 0 here, and the written file must equal the stored member byte for
			// byte, so the page is copied out and not encoded again.
			Assert.AreEqual(0, list.SaveFile(saved, 2));
			CollectionAssert.AreEqual(members["book/003.png"], File.ReadAllBytes(saved));
		}

		[Test]
		public void ZipPagesShowInNameOrder()
		{
			string zip = Path.Combine(folder, "book.zip");
			using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
				foreach (KeyValuePair<string, byte[]> member in members)
					using (Stream stream = archive.CreateEntry(member.Key).Open())
						stream.Write(member.Value, 0, member.Value.Length);
			FormView view = Viewer.Open(zip);
			try
			{
				// The label's first line is the page name and its second line is [current/total];
				// the total of 3 leaves out readme.txt.
				Assert.AreEqual("001.png\r\n[1/3]", Viewer.Label(view));
				Assert.AreEqual(Color.Red.ToArgb(), Viewer.Shown(view).GetPixel(2, 2).ToArgb());
				AssertBook(Reflect.Get<myImageList>(view, "imagelist"));
			}
			finally { Viewer.Close(view); }
		}

		[Test]
		public void LzhPagesShowInNameOrder()
		{
			// level-0 headers, stored (-lh0-), names with '\' as LHa writes them
			string lzh = Path.Combine(folder, "book.lzh");
			using (BinaryWriter writer = new BinaryWriter(File.Create(lzh)))
			{
				foreach (KeyValuePair<string, byte[]> member in members)
				{
					// The ZIP paths use '/', and this turns book/001.png into book\001.png for the
					// LZH name.
					byte[] name = Encoding.ASCII.GetBytes(member.Key.Replace('/', '\\'));
					MemoryStream header = new MemoryStream();
					BinaryWriter h = new BinaryWriter(header);
					h.Write(Encoding.ASCII.GetBytes("-lh0-"));
					// Stored data has the same packed and original size, so one length fills both
					// fields.
					h.Write(member.Value.Length);
					h.Write(member.Value.Length);
					h.Write(0x5A210000);
					h.Write((byte)0x20);
					// A header level of 0, matching the level-0 layout; the preceding byte is the
					// attribute.
					h.Write((byte)0);
					h.Write((byte)name.Length);
					h.Write(name);
					// LHa's CRC-16 of the uncompressed member, which is the last field of a
					// level-0 header.
					h.Write(Crc16(member.Value));
					byte[] bytes = header.ToArray();
					byte sum = 0;
					// The checksum is the byte sum of the header after its two leading bytes,
					// wrapping at 256 as a byte does.
					foreach (byte b in bytes) sum += b;
					// The size byte counts only the header bytes that follow the size and checksum
					// bytes, not those two bytes themselves.
					writer.Write((byte)bytes.Length);
					writer.Write(sum);
					writer.Write(bytes);
					writer.Write(member.Value);
				}
				// A header size of 0 ends the archive.
				writer.Write((byte)0);
			}
			AssertBook(List(lzh));
		}

		[Test]
		public void RarPagesShowInNameOrder()
		{
			// RAR 4: marker, archive header, stored file headers, end of archive
			string rar = Path.Combine(folder, "book.rar");
			using (BinaryWriter writer = new BinaryWriter(File.Create(rar)))
			{
				writer.Write(new byte[] { 0x52, 0x61, 0x72, 0x21, 0x1A, 0x07, 0x00 });
				// Six zero body bytes give a block size of 13 (7 + 6).
				WriteRarBlock(writer, 0x73, 0, new byte[6]);
				foreach (KeyValuePair<string, byte[]> member in members)
				{
					byte[] name = Encoding.ASCII.GetBytes(member.Key.Replace('/', '\\'));
					MemoryStream body = new MemoryStream();
					BinaryWriter b = new BinaryWriter(body);
					b.Write(member.Value.Length);
					b.Write(member.Value.Length);
					b.Write((byte)2);
					// The CRC-32 of the whole member; because the data is stored uncompressed,
					// this is also the CRC of what follows.
					b.Write(Crc32(member.Value));
					b.Write(0x5A210000);
					b.Write((byte)20);
					b.Write((byte)0x30);
					b.Write((ushort)name.Length);
					b.Write(0x20);
					b.Write(name);
					// The file header block carries its own CRC and size; the member data follows
					// right after it, outside the block.
					WriteRarBlock(writer, 0x74, 0x8000, body.ToArray());
					writer.Write(member.Value);
				}
				WriteRarBlock(writer, 0x7B, 0x4000, new byte[0]);
			}
			AssertBook(List(rar));
		}

		[Test]
		public void DamagedAndGcaArchivesOpenNoPages()
		{
			string damaged = Path.Combine(folder, "damaged.zip");
			// The bytes start with the ZIP local header signature, but nothing valid follows it.
			File.WriteAllBytes(damaged, Encoding.ASCII.GetBytes("PK\x03\x04 this is no zip archive"));
			Assert.AreEqual(0, List(damaged).GetCount());
			// No descriptor of this process points at the file after the failed open, so the
			// reader closed it.
			Assert.AreEqual(0, OpenCount(damaged));            // the archive is closed again
			string empty = Path.Combine(folder, "empty.lzh");
			File.WriteAllBytes(empty, new byte[1]);
			// The mode is set to true first so that a reader which forced it back to false would
			// fail the next assert; it is reset to false so later tests start from false.
			myArchive.UnlhaSetCursorMode(true);
			Assert.AreEqual(0, List(empty).GetCount());
			Assert.IsTrue(myArchive.UnlhaGetCursorMode());     // the cursor mode is as it was
			myArchive.UnlhaSetCursorMode(false);
			string gca = Path.Combine(folder, "book.gca");
			File.WriteAllBytes(gca, Encoding.ASCII.GetBytes("GCAX and some bytes"));
			Assert.AreEqual(0, List(gca).GetCount());

			// the viewer says so, opens the book it had open before and goes on
			string book = Path.Combine(Pages.Book(), "001.png");
			FormView view = Viewer.Open(book);
			try
			{
				// The fallback target: after the failed Open the viewer must return to this page.
				Reflect.Set(view, "beforeOpenFileName", book);
				Dialog.Answer(DialogResult.OK);
				// Open still reports true; the failure shows only as the message and the target
				// going back to book.
				Assert.IsTrue((bool)Reflect.Call(view, "Open", damaged, -1));
				Assert.AreEqual("閲覧可能な画像ファイルが見つかりませんでした。", Dialog.Seen[0]);
				Assert.AreEqual(book, Reflect.Get<myImageList>(view, "imagelist").TargetName);
			}
			finally { Viewer.Close(view); }
		}

		[DllImport("libc")]
		static extern int readlink(string path, byte[] buffer, int size);

		// the file descriptors of this process open on a file
		static int OpenCount(string file)
		{
			int count = 0;
			byte[] buffer = new byte[4096];
			foreach (string descriptor in Directory.GetFiles("/proc/self/fd"))
			{
				// readlink fills the buffer without a terminating zero and returns the byte count,
				// or a negative value on failure; only positive counts are compared.
				int length = readlink(descriptor, buffer, buffer.Length);
				// The comparison is exact, so the path must match the form the kernel reports, as
				// the absolute temp path built here does.
				if (length > 0 && Encoding.UTF8.GetString(buffer, 0, length) == file) count++;
			}
			return count;
		}

		static void WriteRarBlock(BinaryWriter writer, byte type, ushort flags, byte[] body)
		{
			MemoryStream block = new MemoryStream();
			BinaryWriter b = new BinaryWriter(block);
			b.Write(type);
			b.Write(flags);
			// 7 is the fixed part of a block: CRC 2, type 1, flags 2, size 2. The end block with
			// no body therefore has size 7.
			b.Write((ushort)(7 + body.Length));
			b.Write(body);
			byte[] bytes = block.ToArray();
			// The block CRC is the low 16 bits of the CRC-32 over everything after the CRC field
			// itself.
			writer.Write((ushort)(Crc32(bytes) & 0xFFFF));
			writer.Write(bytes);
		}

		static uint Crc32(byte[] data)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in data)
			{
				crc ^= b;
				// The reflected CRC-32 (polynomial 0xEDB88320, start all ones, result inverted)
				// that both RAR headers and data use.
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return ~crc;
		}

		static ushort Crc16(byte[] data)
		{
			int crc = 0;
			foreach (byte b in data)
			{
				crc ^= b;
				// The reflected CRC-16 with polynomial 0xA001 and start 0, as LHa checks it.
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
			}
			return (ushort)crc;
		}
	}
}
