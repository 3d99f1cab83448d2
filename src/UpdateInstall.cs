/*
 * Unpacks a downloaded zip into the static InstallDiretory and then deletes the archive;
 * InstallDiretory must be set before Install is called. Each entry is checked with
 * IsInsideDirectory, and any entry that would land outside the install folder aborts the
 * extraction.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;
using LitJson;

public class UpdateInstall
{

	private string filePath = string.Empty;

	public UpdateInstall(string _filePath)
	{
		filePath = _filePath;
	}

    public static string InstallDiretory = string.Empty;
    /// <summary>
    /// 解压更新文件包
    /// </summary>
    public void Install()
    {
        // An empty path does nothing. The archive is deleted only after UnzipFile returns, so a
        // failed extraction leaves it on disk.
        if (string.IsNullOrEmpty(filePath)) return;

        //解压缩更新包文件到大厅目录
        UnzipFile();

        File.Delete(filePath);
    }
	
    /// <summary>
    /// 解压缩文件
    /// </summary>
    private void UnzipFile()
    {
        using (ZipInputStream s = new ZipInputStream(File.OpenRead(filePath)))
        {
            try
            {
                ZipEntry theEntry;
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    // If InstallDiretory ends in a separator, GetDirectoryName yields that
                    // directory itself; without one, it yields the parent.
                    string directoryName = Path.GetDirectoryName(InstallDiretory);
                    string baseDirectory = directoryName + "/";
                    string folderName = Path.GetDirectoryName(theEntry.Name);
                    string fileName = Path.GetFileName(theEntry.Name);
                    // A ':' in an entry's folder becomes '$', so a drive-like prefix turns into an
                    // ordinary folder name.
                    folderName = folderName.Replace(":", "$");
                    directoryName = directoryName + "/" + folderName;

                    // Both the folder and the target file must resolve under the base. For
                    // example, an entry "../x.dll" resolves above it and stops the whole
                    // extraction with an IOException.
                    if (!IsInsideDirectory(directoryName, baseDirectory) ||
                        (fileName != String.Empty && !IsInsideDirectory(directoryName + "/" + fileName, baseDirectory)))
                    {
                        throw new IOException("Zip entry is outside the install directory: " + theEntry.Name);
                    }

                    //创建文件目录
                    Directory.CreateDirectory(directoryName);
                    // Entries with no file name are folders and are only created.
                    if (fileName != String.Empty)
                    {
                        using (FileStream streamWriter = File.Create(directoryName + "/" + fileName))
                        {

                            int size = 2048;
                            byte[] data = new byte[2048];
                            while (true)
                            {
                                // Read returns 0 at the end of the current entry, which ends the
                                // copy loop.
                                size = s.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    streamWriter.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }

    private static bool IsInsideDirectory(string path, string baseDirectory)
    {
        // Both paths get exactly one trailing separator, so "C:/HallX" does not pass as being
        // inside "C:/Hall/". The comparison ignores case.
        string fullBase = Path.GetFullPath(baseDirectory).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(path).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
        return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
    }


}
