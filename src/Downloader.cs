/*
 * Downloads one package with WebClient into a ".tmp" file in the hall directory and exposes
 * progress through public fields. On success it gives the file its final name, unpacks it through
 * UpdateInstall, and adds GameID to HallUIController.DownLoadDoneList. Callers construct it and
 * then call Start; progress and completion arrive through the WebClient handlers wired in the
 * constructor.
 */
using UnityEngine;
using System;
using System.Net;
using System.ComponentModel;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using System.Collections.Generic;
using LitJson;
using Debug = UnityEngine.Debug;

public class Downloader
{
    #region Properties
    /// <summary>
    /// 当前下载进度
    /// </summary>
    public float DownLoadProgress;
    /// <summary>
    /// 已下载完成的大小
    /// </summary>
    public long CurrentDownLoadBytes;
    /// <summary>
    /// 总需要下载的大小
    /// </summary>
    public long TotalBytes;

    /// <summary>
    /// 当前正下载的游戏ID
    /// </summary>
    public uint GameID;

    /// <summary>
    /// 要下载的整包的URL
    /// </summary>
    private string FileUrl;
    /// <summary>
    /// 大厅根目录
    /// </summary>
    private string HallDirectory;
    /// <summary>
    /// 当前下载文件名字
    /// </summary>
    private string CurFileName;

    public static string InstallDiretory;

    /// <summary>
    /// 当前状态
    /// </summary>
    public int CurrentState = DownLoadState.DLS_Downloding;

    public HallUIManager HallUIController;
    #endregion    

    private System.Net.WebClient loader;

    public bool IsNewInstall = true;

    public Downloader(string fileUrl, string hallDirectory, uint gameID, bool isNew, HallUIManager hallUIController)
    {
        // The handlers are attached here, before Start, so that no progress or completion event is
        // missed.
        loader = new System.Net.WebClient();

        loader.DownloadProgressChanged += new DownloadProgressChangedEventHandler(OnDownloadProgressChanged);
        loader.DownloadFileCompleted += new AsyncCompletedEventHandler(OnDownloadFileCompleted);
        GameID = gameID;
        FileUrl = fileUrl;
        HallDirectory = hallDirectory;
        HallUIController = hallUIController;
        IsNewInstall = isNew;
    }

    public void Start()
    {
        //切掉url中最后面的文件名
        CurFileName = FileUrl.Substring(FileUrl.LastIndexOf('/') + 1);

        //文件目标地址
        string localFilePath = HallDirectory + CurFileName + ".tmp";

        // CurFileName is the text after the last '/', so ".../game.zip" is saved as
        // "<hall>game.zip.tmp". HallDirectory must therefore end with a separator. A stale temp
        // file from an earlier attempt is removed first.
        if (System.IO.File.Exists(localFilePath))
        {
            System.IO.File.Delete(localFilePath);
        }

        // Returns at once; the transfer continues in the background and reports only through the
        // two handlers.
        loader.DownloadFileAsync(new Uri(FileUrl), localFilePath);
    }

    /// <summary>
    /// 下载完成执行的动作，解压安装更新包
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnDownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
    {
        //下载出错或取消时不安装，也不记为已下载
        if (e.Error != null || e.Cancelled)
        {
            return;
        }
        CurrentState = DownLoadState.DLS_Install;

        // Despite its name, this is the final file path. Any older copy is deleted, the temp file
        // is copied over it, and the temp file is then removed.
        string localTempPath = HallDirectory + CurFileName;
        if (System.IO.File.Exists(localTempPath))
        {
            System.IO.File.Delete(localTempPath);
        }
        //把temp文件复制为最终的应用文件
        System.IO.FileInfo finfo = new System.IO.FileInfo(localTempPath + ".tmp");
        finfo.CopyTo(HallDirectory + CurFileName, true);
        finfo.Delete();

		// UpdateInstall unpacks the final file and then deletes it. If it throws, the exception
		// leaves this handler before GameID is recorded.
		UpdateInstall install = new UpdateInstall(localTempPath);
        install.Install();

        //记录下载完成的游戏
        HallUIController.DownLoadDoneList.Add(GameID);
    }

    /// <summary>
    /// 实时进度
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
    {
        //下载的进度条
        this.DownLoadProgress = (float)e.ProgressPercentage / 100;
        // ProgressPercentage runs from 0 to 100, so 45 becomes 0.45. TotalBytesToReceive is -1
        // when the server sends no length.
        this.CurrentDownLoadBytes = e.BytesReceived;
        this.TotalBytes = e.TotalBytesToReceive;
    }

}
