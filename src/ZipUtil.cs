using UnityEngine;
using System;


using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;

public class ZipUtil
{
	private void Start ()
	{
		Debug.Log("Start");
		string basePath = IxdaLixUtil.GetStorageBasePath();
		IxdaLixUtil.CreateDirectory("ZipTest");

		string zipName =  IxdaLixUtil.GetStorageBasePath() + "/ZipTest/Province1.zip";
		Debug.Log("Finish");
		ExtractZipFile(zipName,basePath);
		Debug.Log("Finish2");
	}

	
	/// <summary>
	/// Extracts files only; directory entries and entries resolving outside outFolder are skipped.
	/// File.Create overwrites existing files. Closing zf with IsStreamOwner also closes fs.
	/// </summary>
	public static void ExtractZipFile(string archiveFilenameIn, string outFolder)
	{
		ZipFile zf = null;
		try
		{
			FileStream fs = File.OpenRead(archiveFilenameIn);
			zf = new ZipFile(fs);
			foreach (ZipEntry zipEntry in zf)
			{
				if (!zipEntry.IsFile)
				{
					continue;           // Ignore directories
				}
				String entryFileName = zipEntry.Name;
				
				byte[] buffer = new byte[4096];     // 4K is optimum
				Stream zipStream = zf.GetInputStream(zipEntry);
				
				String fullZipToPath = Path.Combine(outFolder, entryFileName);
				// Skips names such as "../x" that would escape outFolder.
				if (!IsInsideFolder(outFolder, fullZipToPath))
				{
					continue;           // Ignore entries that point outside the output folder
				}
				string directoryName = Path.GetDirectoryName(fullZipToPath);
				if (directoryName.Length > 0)
					Directory.CreateDirectory(directoryName);
				
				// Unzip file in buffered chunks. This is just as fast as unpacking to a buffer the full size
				// of the file, but does not waste memory.
				// The "using" will close the stream even if an exception occurs.
				using (FileStream streamWriter = File.Create(fullZipToPath))
				{
					StreamUtils.Copy(zipStream, streamWriter, buffer);
				}
			}
		}
		finally
		{
			if (zf != null)
			{
				zf.IsStreamOwner = true; // Makes close also shut the underlying stream
				zf.Close(); // Ensure we release resources
			}
		}
	}

	/// <summary>
	/// A null or empty folder means the current directory. The trailing separator keeps a sibling
	/// folder with the same prefix from matching.
	/// </summary>
	private static bool IsInsideFolder(string folder, string path)
	{
		string fullFolder = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		return Path.GetFullPath(path).StartsWith(fullFolder, StringComparison.Ordinal);
	}
}
