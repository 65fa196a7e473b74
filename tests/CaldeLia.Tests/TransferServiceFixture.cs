/*
 * Runs a stub transfer service as a separate mono process, shared by every test class in the
 * TransferService collection, and gives tests its URLs and fresh random files. The constructor
 * finds a free port by binding a listener to port 0 and releasing it. It then writes an update
 * package into a new temp folder, launches the stub with the prefix, folder, version and package
 * path, and waits for its first output line. Dispose kills the process. Parallel test runs are
 * turned off for the whole assembly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace CaldeLia.Tests
{
	/// <summary>Runs stubs/TransferService on a free loopback port, offering version 9.0 as an update.</summary>
	public sealed class TransferServiceFixture : IDisposable
	{
		readonly Process process;

		public TransferServiceFixture ()
		{
			// Port 0 lets the system choose a free port, which is read and then freed for the
			// child process.
			var listener = new TcpListener (IPAddress.Loopback, 0);
			listener.Start ();
			Prefix = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
			listener.Stop ();
			var folder = Directory.CreateDirectory (Path.Combine (Path.GetTempPath (), Guid.NewGuid ().ToString ("N"))).FullName;
			File.WriteAllText (Path.Combine (folder, "update.pkg"), "update");
			var exe = Path.Combine (AppDomain.CurrentDomain.BaseDirectory, "TransferService.exe");
			process = Process.Start (new ProcessStartInfo ("mono", string.Format ("\"{0}\" {1} \"{2}\" 9.0 \"{2}/update.pkg\"", exe, Prefix, folder)) { UseShellExecute = false, RedirectStandardOutput = true });
			// Blocks until the service prints its ready line, so no test connects before it is
			// listening.
			Assert.StartsWith ("Listening", process.StandardOutput.ReadLine ());
		}

		public string Prefix { get; private set; }

		public string UploadServiceUrl { get { return Prefix + "WebServices/WindowsClientCommunicationService.asmx"; } }

		public string UpdateCheckerUrl { get { return Prefix + "WebServices/MacClientUpdateChecker.asmx"; } }

		public static string NewFile (int size)
		{
			var bytes = new byte [size];
			// Seeding with the size gives the same bytes for the same size on every run.
			new Random (size).NextBytes (bytes);
			// Each file gets its own new folder, so files never clash by name.
			var path = Path.Combine (Directory.CreateDirectory (Path.Combine (Path.GetTempPath (), Guid.NewGuid ().ToString ("N"))).FullName, "file" + size + ".bin");
			File.WriteAllBytes (path, bytes);
			return path;
		}

		public void Dispose ()
		{
			process.Kill ();
		}
	}

	/// <summary>
	/// xUnit creates one fixture for every class tagged with this collection name.
	/// </summary>
	[CollectionDefinition ("TransferService")]
	public class TransferServiceCollection : ICollectionFixture<TransferServiceFixture> { }
}
