/*
 * Plain data types for a backup's header and a folder listing. The header holds product, version,
 * source root and GUID fields; a folder holds file entries; each entry carries timestamps, size
 * and attribute bits.
 */
using System;
using System.Collections.Generic;

namespace TalriZa.FileExplorerDatas
{
	public class HeaderInfo
	{
		public string Product;
		public int Major;
		public string Minor = string.Empty;
		public string SrcRoot;
		public string Guid;
		public string JobGuid;
		public string BackupGuid;
	}

	public class JsonHeader
	{
		public HeaderInfo Header;
		public string RootPath
		{
			get
			{
				// A null header or SrcRoot gives an empty string, so callers never receive null.
				if (Header == null) return string.Empty;
				if (Header.SrcRoot == null) return string.Empty;
				return Header.SrcRoot;
			}
		}
	}

	public class FolderInfo
	{
		public string Name;
		public override string ToString()
		{
			return Name;
		}

		public List<FileSystemInfo> FileSystemInfos = new List<FileSystemInfo>();
	}

	public class FileSystemInfo
	{
		public string Name;
		public static bool CheckIsFolder(int Attr)
		{
			// Tests bit 16 of the attributes: 48 gives true, 32 gives false.
			return (Attr & 16) == 16;
		}
		public bool IsFolder
		{
			get { return CheckIsFolder(Attr); }
		}
		public DateTime Create;
		public DateTime LastA;
		public DateTime LastW;
		public long Size;
		public int Attr;
		public override string ToString()
		{
			return Name;
		}
	}
}
