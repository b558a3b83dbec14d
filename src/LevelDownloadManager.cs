/*
 * Downloads the level archive on a background thread and unpacks it into the app's persistent data
 * folder. Init builds the request from ConnectionInfoManager's home URL. The first response is
 * JSON holding the actual download URL, whose bytes are kept in data and then expanded by
 * ExtractTGZ as a gzip-wrapped tar. isUnpacked turns true when the thread finishes, whether it
 * succeeded or threw, so callers can poll it before reading extracted files.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using Common.Managers;
using Common.Utils;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;
using MiniJSON;
using UnityEngine;

public class LevelDownloadManager : Manager {
	private const string filename = "Levels.tar.gz";

	private byte[] data;

	public bool enable = true;

	public bool isUnpacked { get; private set; }

	public override void Init () {
		if (!this.enable) {
			return;
		}
		this.isUnpacked = false;
		// Captured on the main thread, since Unity's Application properties are not meant to be
		// read from the worker thread.
		string persistentDataPath = Application.persistentDataPath;
		string url = Manager.Get<ConnectionInfoManager> ().homeURL + "DownloadFile/Path?filePath=HomeDesign/Levels.tar.gz";
		new Thread (delegate () {
			try {
				using (WebClient webClient = new WebClient ()) {
					webClient.Proxy = null;
					this.data = this.DownloadRawData (url, webClient);
				}
				this.ExtractTGZ (Path.Combine (persistentDataPath, filename), persistentDataPath);
			} catch (Exception ex) {
				UnityEngine.Debug.Log (ex.ToString ());
				this.isUnpacked = true;
			}
			this.isUnpacked = true;
		}).Start ();
	}

	private byte[] DownloadRawData (string url, WebClient webClient) {
		// Sets the process-wide certificate check, so it affects every later request, and accepts
		// only connections with no policy errors.
		ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback (this.MyRemoteCertificateValidationCallback);
		// Makes two requests: the string decoded from the JSON at url is the address whose raw
		// bytes are returned, and a non-string JSON result makes the second call throw.
		return webClient.DownloadData (Json.Deserialize (webClient.DownloadString (url)) as string);
	}

	private bool MyRemoteCertificateValidationCallback (object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) {
		return sslPolicyErrors == SslPolicyErrors.None;
	}

	private void ExtractTGZ (string gzArchiveName, string destFolder) {
		// Returns without writing anything when the download produced no bytes.
		if (this.data == null) {
			return;
		}
		using (MemoryStream memoryStream = new MemoryStream (this.data)) {
			using (Stream stream = new GZipInputStream (memoryStream)) {
				using (TarInputStream tarInputStream = new TarInputStream (stream)) {
					// A trailing separator on the root makes the prefix check below reject sibling
					// folders whose names merely start with the same text, such as files-old
					// beside files.
					string destRoot = Path.GetFullPath (destFolder);
					if (!destRoot.EndsWith (Path.DirectorySeparatorChar.ToString ())) {
						destRoot += Path.DirectorySeparatorChar;
					}
					TarEntry entry;
					while ((entry = tarInputStream.GetNextEntry ()) != null) {
						// Each entry name is normalised, stripped of any root and resolved. Names
						// landing outside destRoot, such as those climbing with .., are skipped
						// rather than written.
						string name = entry.Name.Replace ('/', Path.DirectorySeparatorChar);
						if (Path.IsPathRooted (name)) {
							name = name.Substring (Path.GetPathRoot (name).Length);
						}
						string target = Path.GetFullPath (Path.Combine (destRoot, name));
						if (!target.StartsWith (destRoot, StringComparison.Ordinal)) {
							continue;
						}
						if (entry.IsDirectory) {
							Directory.CreateDirectory (target);
							continue;
						}
						// Parent folders are created for file entries because archives need not
						// list directories before their files.
						string directory = Path.GetDirectoryName (target);
						if (!string.IsNullOrEmpty (directory)) {
							Directory.CreateDirectory (directory);
						}
						// Written beside the target and moved into place, so a launch reading the
						// level map meanwhile never finds it open or half written.
						using (FileStream fileStream = File.Create (target + ".part")) {
							tarInputStream.CopyEntryContents (fileStream);
						}
						File.Move (target + ".part", target, true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Reads each file entry fully into memory and logs it as ASCII text without writing to disk.
	/// Sizes are cast to int, so this fits only entries under 2 GB.
	/// </summary>
	private void LoadWithoutExtracting (Stream gzipStream) {
		using (TarInputStream tarInputStream = new TarInputStream (gzipStream)) {
			int bytesRead = 0;
			for (;;) {
				TarEntry nextEntry = tarInputStream.GetNextEntry ();
				if (nextEntry == null) {
					break;
				}
				if (!nextEntry.IsDirectory) {
					byte[] bytes = new byte[nextEntry.Size];
					tarInputStream.Read (bytes, 0, (int)nextEntry.Size);
					bytesRead += (int)nextEntry.Size;
					UnityEngine.Debug.Log (Encoding.ASCII.GetString (bytes));
				}
			}
		}
	}
}
