/*
 * Backs the file table: the public Urls list, filled by the main window controller, gives one row
 * per entry. Each row shows the unescaped file name and its formatted size.
 */
using System.IO;
using System.Collections.Generic;
using MonoMac.Foundation;
using MonoMac.AppKit;
using System.Web;

namespace CaldeLia
{
	[Register("FilesToUploadDataSource")]
	public class FilesToUploadDataSource : NSTableViewDataSource
	{
		public FilesToUploadDataSource ()
		{
			Urls = new List<NSUrl> ();
		}
		
		public List<NSUrl> Urls { get; private set; }
		
		[Export ("numberOfRowsInTableView:")]
		public int NumberOfRowsInTableView(NSTableView table)
		{
			return Urls.Count;
		}
		
		[Export ("tableView:objectValueForTableColumn:row:")]
		public NSObject ObjectValueForTableColumn(NSTableView table, NSTableColumn col, int row)
		{			
			var fileInfo = new FileInfo(Urls[row].Path);
			// The size comes from the local Path, but the name comes from the escaped
			// AbsoluteString, so makeReadableName turns e.g. "a%20b.txt" into "a b.txt".
			return new NSString (string.Format("{0} - {1}", makeReadableName(Path.GetFileName(Urls[row].AbsoluteString)), StringHelper.FormatFileSize(fileInfo.Length)));
		}
		
		static string makeReadableName(string str)
		{
			if (string.IsNullOrWhiteSpace (str))
				return str;
			
			return System.Uri.UnescapeDataString (str);
		}
	}
}
