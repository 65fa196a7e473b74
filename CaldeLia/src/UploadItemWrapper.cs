/*
 * Formats a file-system entry for display. A folder shows as a tagged name, and a file shows its
 * name and formatted size.
 */
using System.IO;

namespace CaldeLia
{
	class UploadItemWrapper
	{
		public FileSystemInfo Item { get; set; }

		public override string ToString()
		{
			if (Item is DirectoryInfo)
				return string.Format("[Folder] {0}", Item.Name);

			else
			{
				var fi = (FileInfo)Item;
				return string.Format("{0} ({1})", fi.Name, StringHelper.FormatFileSize(fi.Length));
			}
		}
	}
}
