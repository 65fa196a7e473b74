using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ClientCompressLib;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace CaldeLia.Tests
{
	public class CompressionTests
	{
		/// <summary>
		/// Blocks for up to 30 s until completion. onProgress receives the same state token that
		/// CancelAsynchronous needs.
		/// </summary>
		static CompressionCompletedEventArgs Compress (CompressHeterogenousInfos items, bool force, Action<CompressionClient, object> onProgress = null)
		{
			var client = new CompressionClient ();
			var state = new object ();
			var done = new ManualResetEventSlim ();
			CompressionCompletedEventArgs result = null;
			client.CompressionProgressChanged += (sender, e) => { if (onProgress != null) onProgress (client, state); };
			client.CompressionCompleted += (sender, e) => { result = e; done.Set (); };
			client.CompressionAsynchronously (new CompressionInformation { ForceCompression = force, ItemsToCompress = items }, state);
			Assert.True (done.Wait (30000));
			return result;
		}

		/// <summary>
		/// Reads every entry into memory keyed by name. Without the right password, encrypted
		/// entries fail with ZipException. Duplicate names would make ToDictionary throw.
		/// </summary>
		static Dictionary<string, byte []> Entries (string zipPath, string password = null)
		{
			using (var zip = new ZipFile (zipPath) { Password = password })
				return zip.Cast<ZipEntry> ().ToDictionary (e => e.Name, e => {
					using (var s = zip.GetInputStream (e)) using (var m = new MemoryStream ()) { s.CopyTo (m); return m.ToArray (); }
				});
		}

		[Fact]
		public void SeveralFilesGoIntoATemporaryZip ()
		{
			var items = new CompressHeterogenousInfos ();
			var files = new [] { TransferServiceFixture.NewFile (1000), TransferServiceFixture.NewFile (70000) };
			foreach (var file in files)
				items.AddFile (file);

			// Two files are always zipped, even without ForceCompression.
			var result = Compress (items, false).Result;

			Assert.True (result.IsTempFile);
			var entries = Entries (result.ZipFilePath);
			Assert.Equal (files.Select (Path.GetFileName), entries.Keys);
			Assert.All (files, f => Assert.Equal (File.ReadAllBytes (f), entries [Path.GetFileName (f)]));
		}

		[Fact]
		public void OneFileUnforcedComesBackAsItselfAndForcedIsZipped ()
		{
			var items = new CompressHeterogenousInfos ();
			var file = TransferServiceFixture.NewFile (500);
			items.AddFile (file);

			var result = Compress (items, false).Result;
			// An unforced single file comes back as the original path, not a temp file, so the
			// caller must not delete it.
			Assert.Equal (file, result.ZipFilePath);
			Assert.False (result.IsTempFile);

			result = Compress (items, true).Result;
			Assert.True (result.IsTempFile);
			Assert.Equal (new [] { "file500.bin" }, Entries (result.ZipFilePath).Keys);
		}

		[Fact]
		public void PasswordProtectsEvenASingleFile ()
		{
			var items = new CompressHeterogenousInfos { IsPasswordProtected = true, Password = "secret" };
			var file = TransferServiceFixture.NewFile (300);
			items.AddFile (file);

			var result = Compress (items, false).Result;

			Assert.True (result.IsTempFile);
			Assert.Throws<ZipException> (() => Entries (result.ZipFilePath));
			Assert.Equal (File.ReadAllBytes (file), Entries (result.ZipFilePath, "secret") ["file300.bin"]);
		}

		[Fact]
		public void CancelEndsCancelledAndDeletesThePartialArchive ()
		{
			var items = new CompressHeterogenousInfos ();
			// Each size differs by i, so the eight files get distinct names and contents, since
			// NewFile seeds by size.
			for (int i = 0; i < 8; i++)
				items.AddFile (TransferServiceFixture.NewFile (1500000 + i));
			var before = Directory.GetFiles (Path.GetTempPath (), "*.zip");

			// Cancels at the first progress report.
			var result = Compress (items, true, (client, state) => client.CancelAsynchronous (state));

			Assert.True (result.Cancelled);
			// A cancelled result throws on Result instead of returning null.
			Assert.Throws<InvalidOperationException> (() => result.Result);
			// The *.zip listing of the temp folder must match, which shows the partial archive was
			// removed.
			Assert.Equal (before, Directory.GetFiles (Path.GetTempPath (), "*.zip"));
		}

		class SkipSink : IZipEventSink
		{
			/// <summary>
			/// Returning false skips the folder and everything below it.
			/// </summary>
			public bool OnBeforeEnterFolder (CompressHeterogenousInfos infos, string folderPath) { return Path.GetFileName (folderPath) != "skipped"; }
			public bool OnBeforeAddFile (CompressHeterogenousInfos infos, string filePath) { return !filePath.EndsWith (".tmp"); }
		}

		[Fact]
		public void AddFolderNamesRecursesAndFilters ()
		{
			// The folder NewFile created holds only file1.bin before the extra files are added.
			var root = Path.GetDirectoryName (TransferServiceFixture.NewFile (1));
			foreach (var dir in new [] { "sub", "skipped" })
				File.WriteAllText (Path.Combine (Directory.CreateDirectory (Path.Combine (root, dir)).FullName, "in-" + dir + ".txt"), dir);
			File.WriteAllText (Path.Combine (root, "x.tmp"), "x");
			Func<CompressHeterogenousInfos, string []> names = infos => infos.GetItems ().Select (i => i.PathSaveValue).OrderBy (n => n).ToArray ();

			var items = new CompressHeterogenousInfos ();
			items.AddFolder (root, new SkipSink (), DeepMode.Recursive, PathSaveMode.Relative, "top");
			// Relative paths sit under the "top" prefix with '/' separators. The skipped folder
			// and x.tmp are filtered out.
			Assert.Equal (new [] { "top/file1.bin", "top/sub/in-sub.txt" }, names (items));

			items = new CompressHeterogenousInfos ();
			items.AddFolder (root, null, DeepMode.NonRecursive, PathSaveMode.Relative);
			// A null sink filters nothing, and NonRecursive leaves out the subfolders.
			Assert.Equal (new [] { "file1.bin", "x.tmp" }, names (items));

			items = new CompressHeterogenousInfos ();
			items.AddFolder (root, new SkipSink (), DeepMode.Recursive, PathSaveMode.None);
			// None keeps bare file names, dropping the folder part.
			Assert.Equal (new [] { "file1.bin", "in-sub.txt" }, names (items));

			items = new CompressHeterogenousInfos ();
			items.AddFolder (root, new SkipSink (), DeepMode.NonRecursive, PathSaveMode.Absolute);
			// Absolute keeps the full path minus its leading '/'.
			Assert.Equal (new [] { Path.Combine (root, "file1.bin").TrimStart ('/') }, names (items));
		}
	}
}
