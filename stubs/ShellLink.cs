// Stand-in for vbAccelerator's ShellLink (vbAccelerator.Components.Shell), outside code that
// FormOption uses to put a shortcut into "Send To". Only the members FormOption calls.
// Save() writes a Windows shell link file (MS-SHLLINK): the header, a LinkInfo holding the
// target's path, then the description, arguments and icon location as Unicode strings.
using System;
using System.IO;
using System.Text;

namespace vbAccelerator.Components.Shell
{
	public class ShellLink
	{
		public string ShortCutFile = "";
		public string Target = "";
		public string Arguments = "";
		public string Description = "";
		public string IconPath = "";
		public int IconIndex = 0;

		private const int HasLinkInfo = 0x02, HasName = 0x04, HasArguments = 0x20, HasIconLocation = 0x40, IsUnicode = 0x80;

		public void Save()
		{
			int flags = HasLinkInfo | IsUnicode;
			if (Description != "") flags |= HasName;
			if (Arguments != "") flags |= HasArguments;
			if (IconPath != "") flags |= HasIconLocation;

			using (BinaryWriter writer = new BinaryWriter(File.Create(ShortCutFile)))
			{
				// ShellLinkHeader (76 bytes)
				writer.Write(0x4C);
				writer.Write(new Guid("00021401-0000-0000-C000-000000000046").ToByteArray());
				writer.Write(flags);
				writer.Write(0x20);                             // FILE_ATTRIBUTE_ARCHIVE
				writer.Write(new byte[24]);                     // creation, access, write times
				writer.Write(File.Exists(Target) ? (int)new FileInfo(Target).Length : 0);
				writer.Write(IconIndex);
				writer.Write(1);                                // SW_SHOWNORMAL
				writer.Write(new byte[12]);                     // hot key and reserved

				// LinkInfo with VolumeID and LocalBasePath
				byte[] basePath = Encoding.Default.GetBytes(Target + "\0");
				int volumeIdSize = 17;
				writer.Write(28 + volumeIdSize + basePath.Length + 1);
				writer.Write(28);                               // LinkInfoHeaderSize
				writer.Write(1);                                // VolumeIDAndLocalBasePath
				writer.Write(28);                               // VolumeIDOffset
				writer.Write(28 + volumeIdSize);                // LocalBasePathOffset
				writer.Write(0);                                // CommonNetworkRelativeLinkOffset
				writer.Write(28 + volumeIdSize + basePath.Length); // CommonPathSuffixOffset
				writer.Write(volumeIdSize);
				writer.Write(3);                                // DRIVE_FIXED
				writer.Write(0);                                // serial number
				writer.Write(16);                               // VolumeLabelOffset
				writer.Write((byte)0);                          // empty label
				writer.Write(basePath);
				writer.Write((byte)0);                          // empty CommonPathSuffix

				// StringData
				if (Description != "") WriteString(writer, Description);
				if (Arguments != "") WriteString(writer, Arguments);
				if (IconPath != "") WriteString(writer, IconPath);
				writer.Write(0);                                // TerminalBlock
			}
		}

		private static void WriteString(BinaryWriter writer, string value)
		{
			writer.Write((ushort)value.Length);
			writer.Write(Encoding.Unicode.GetBytes(value));
		}
	}
}
