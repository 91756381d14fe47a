/*
 * Downloads a URL on a new background thread and passes the body, decoded as UTF-8, to a callback.
 * Both callbacks run on that download thread, not on Unity's main thread.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Collections.Generic;
using System.Threading;

public class HttpSocket : Singleton<HttpSocket>
{
	/// <summary>
	/// 下载成功的委托
	/// </summary>
	/// <param name="content">下载的内容</param>
	public delegate void OnDownloadSuccess (string content);

	/// <summary>
	/// 下载失败的委托
	/// </summary>
	/// <param name="e">异常信息</param>
	public delegate void OnDownloadFailure (Exception e);

	/// <summary>
	/// 开启新线程下载
	/// </summary>
	/// <returns>线程</returns>
	/// <param name="url">url地址</param>
	/// <param name="onDownloadSuccess">下载成功的事件处理委托</param>
	/// <param name="onDownloadFailure">下载失败的事件处理委托</param>
	public Thread Request (string url, OnDownloadSuccess onDownloadSuccess, OnDownloadFailure onDownloadFailure = null)
	{
		Thread thread = new Thread (new ThreadStart (delegate() {
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
				WebResponse response = request.GetResponse();
				Stream stream = response.GetResponseStream();
				int readLength;
				List<byte> received = new List<byte>();

				do
				{	
					// Each pass appends the whole 1024-byte chunk and then trims the unused tail;
					// a 300-byte read trims 724 bytes, and the final 0-byte read adds and then
					// removes all 1024.
					byte[] bytes = new byte[1024];
					readLength = stream.Read(bytes, 0, bytes.Length);
					received.AddRange(bytes);
					if (readLength < 1024)
					{
						int unusedLength = 1024 - readLength;
						received.RemoveRange(received.Count - unusedLength, unusedLength);
					}
				} while(readLength >0);
					
				stream.Close();
				onDownloadSuccess(Encoding.UTF8.GetString(received.ToArray()));
			}
			catch (Exception e)
			{
				// With no failure callback, any exception is silently ended here.
				if (onDownloadFailure != null) {
					onDownloadFailure (e);
				}
			}
		}));

		thread.IsBackground = true; // 设置在下载过程中程序退出可以停止下载
		thread.Start ();

		return thread;
	}
}
