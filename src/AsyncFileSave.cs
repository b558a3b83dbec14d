/*
 * Saves text or bytes to a file on a thread-pool thread. Each public method queues a private
 * worker and returns at once, so the caller gets no signal when the write completes or fails.
 */
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;


public class AsyncFileSave
{
	
    public static void SaveTextFile(SaveFileInfo info)
    {
        Debug.Log("Request saving: " + info.fileName);
        ThreadPool.QueueUserWorkItem( SaveText, info);
    }

    public static void SaveImageFile(SaveImageInfo info)
    {
        ThreadPool.QueueUserWorkItem(SaveBytesFile, info);
    }
	
	private static void SaveBytesFile(object info)
	{
        SaveImageInfo realInfo = info as SaveImageInfo;
        // CreateDirectory also creates any missing parent folders and does nothing if the folder
        // already exists.
        Directory.CreateDirectory(realInfo.folderPath);

        // WriteAllBytes replaces any file that already exists at filePath.
        File.WriteAllBytes(realInfo.filePath, realInfo.data);
        Debug.Log("Save to image real : " + realInfo.filePath);
    }
	
	private static void SaveText(object info)
	{
		SaveFileInfo realInfo = info as SaveFileInfo;
        Directory.CreateDirectory(realInfo.folderPath);

        // The StreamWriter constructor creates a new file if one does not exist
        StreamWriter writer = new StreamWriter(realInfo.filePath, false, Encoding.UTF8);

        writer.Write(realInfo.data);
        writer.Flush();
        writer.Close();
        writer.Dispose();

        Debug.Log("Save to file real : " + realInfo.filePath);
    }
}
