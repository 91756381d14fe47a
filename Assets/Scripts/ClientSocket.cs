/*
 * A singleton TCP client whose packets start with a 4-byte total length followed by the body.
 * Incoming data is read on socket callback threads into a locked queue, and outgoing packets are
 * sent one at a time. ConnectAsync or ConnectAsyncUntilSuccess opens the socket; a successful
 * connect starts a receive chain in which each completed read schedules the next, switching
 * between reading a 4-byte length and reading the rest of that message. Game-thread components
 * peek at the head through message and remove it with DequeueMessage. Sent protocols are recorded
 * in requestList; together with responseList and preparing they drive the waiting properties and
 * SwitchWaiting, which shows or hides a waiting panel.
 */
using UnityEngine;
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Collections;

public class ClientSocket : Singleton<ClientSocket>
{
	// 处理数据类型
	private enum RecieveType
	{
		Length,
		Message
	}

	/// <summary>
	/// Set to the connect status string on each connect attempt and completion.
	/// </summary>
	public string debug;

	public string log;

	public string protocol;

	/// <summary>
	/// Overwritten by Message.Push with the last string pushed, encoded with Encoding.Default.
	/// </summary>
	public byte[] NickName;
	//是否还
	public bool still;

	//是否将socket的状态一直设置为激活
	public bool background;
	//在进行关机之前已经提前进行消息传递的时候
	public bool preparing;
	/// <summary>
	/// The value of waiting seen by the last SwitchWaiting call that acted on a change.
	/// </summary>
	private bool _waiting;
	/// <summary>
	/// Whether the waiting panel was active after the last SwitchWaiting call.
	/// </summary>
	private bool _waitingState;
	/// <summary>
	/// Whether the panel was already open before waiting began, which decides whether to close it
	/// when waiting ends.
	/// </summary>
	private bool _waitingLastState;
	//判断状态之间的变化
	private bool _waitingClose;

	private Socket _socket;// 通信Socket
	
	private SocketAsyncEventArgs _sendAsyncEventArgs;
	/// <summary>
	/// Created once and reused for every send; canSend keeps a second send from using it while one
	/// is still in flight.
	/// </summary>
	private SocketAsyncEventArgs sendAsyncEventArgs {
		get {
			if (this._sendAsyncEventArgs == null) {
				this._sendAsyncEventArgs = new SocketAsyncEventArgs ();
				this._sendAsyncEventArgs.Completed += new EventHandler<SocketAsyncEventArgs> (this.SendCompleted);
			}
			return this._sendAsyncEventArgs;
		}
	}// SocketAsyncEventArgs对象
	
	private SocketAsyncEventArgs _recieveAsyncEventArgs;// SocketAsyncEventArgs对象
	/// <summary>
	/// Both connect methods reset this to null, so each new socket gets fresh receive args.
	/// </summary>
	private SocketAsyncEventArgs recieveAsyncEventArgs {
		get {
			if (this._recieveAsyncEventArgs == null) {
				this._recieveAsyncEventArgs = new SocketAsyncEventArgs ();
				this._recieveAsyncEventArgs.Completed += new EventHandler<SocketAsyncEventArgs> (this.RecieveCompleted);
			}
			return this._recieveAsyncEventArgs;
		}
	}

	/// <summary>
	/// Collects one length prefix or one message body across partial reads; bytesTransferred counts
	/// the bytes filled so far.
	/// </summary>
	private byte[] msgBuffer;// 当前消息数据缓冲区
	private int bytesTransferred; // 当前消息总传输字节数
	private string _address; // 连接服务器的地址
	private int _port; // 连接服务器的端口
	private RecieveType _recieveType; // 当前数据类型
	/// <summary>
	/// The total packet length as read from the wire, including the 4-byte prefix itself.
	/// </summary>
	private int _messageLength; // 消息长度

	private volatile bool canSend = true; // 发送完成在另一线程置位
	private readonly object _sendLock = new object (); // 接收线程回应心跳时也会发送

	//请求协议，响应协议头
	public List<int> requestList = new List<int> ();
	/// <summary>
	/// Holds the reply protocols still awaited for requests in requestList.
	/// </summary>
	public List<int> responseList = new List<int> ();

	private Queue<Message> _messageQueue = new Queue<Message> (); // 消息队列

	/// <summary>
	/// Reading this has a side effect: when disconnected it clears both lists and resets the three
	/// waiting flags. It is true while anything is pending and the scene-load overlay is not
	/// showing.
	/// </summary>
	private bool waiting {
		get {
			if (!IsConnected()) {
					requestList.Clear();
					responseList.Clear();
					_waiting = _waitingState = _waitingLastState = false;
			}
			return (preparing || requestList.Count > 0 || responseList.Count > 0) && (HideSceneLoad.instance == null || !HideSceneLoad.instance.gameObject.activeInHierarchy);
		}
	}

	/// <summary>
	/// 是否将要等待
	/// </summary>
	/// <value><c>true</c> if waiting state; otherwise, <c>false</c>.</value>
	public bool waitingState {
		get {
			// Entering the preload scene clears waitingClose on every read, which lets the waiting
			// panel be used again.
			if (Application.loadedLevelName == Singleton<Config>.instance.statePreload) {
				this.waitingClose = false;
			}

			if (!Singleton<GlobalManager>.instance.waitingOpen || this.waitingClose) { // 全局控制可以不显示正在请求对话框
				return false;
			}
			
			if (!IsConnected()) {
				requestList.Clear ();
				responseList.Clear ();
				_waiting = _waitingState = _waitingLastState = false;
			}

			if (Application.loadedLevelName == Singleton<Config>.instance.statePreload) { // 预加载场景正在加载时使用正在请求动画
				_waitingState = waiting;
			}
			
			// The recorded panel state keeps this true even after pending requests are cleared,
			// until SwitchWaiting records the panel as closed.
			return _waitingState || waiting; // 正在请求动画
		}
	}

	/// <summary>
	/// 当前是否需要关闭
	/// </summary>
	/// <value><c>true</c> if waiting: close; otherwise, <c>false</c>.</value>
	public bool waitingClose {
		get {
			return this._waitingClose;
		}
		// Acts only on a change; switching to true also drops all pending requests and replies.
		set {
			if (this._waitingClose != value) {
				if (value) {
					requestList.Clear ();
					responseList.Clear ();

					this._waiting = _waitingState = _waitingLastState = false; // 关闭时将记录的等待状态重置
				}
				
				this._waitingClose = value;
			}
		}
	}

	/// <summary>
	/// 切换等待面板
	/// </summary>
	public void SwitchWaiting (GameObject panelWaiting)
	{
		if (!Singleton<GlobalManager>.instance.waitingOpen || this.waitingClose) { // 全局控制可以不显示正在请求对话框
			return;
		}
		
		if (HideSceneLoad.instance != null && HideSceneLoad.instance.gameObject.activeInHierarchy) { // Scene加载背后正在请求面板在Scene加载界面取消
			if (panelWaiting.activeInHierarchy) {
				this._waitingLastState = false;
				panelWaiting.SetActive (false);
			}
		} else if (this._waiting != waiting) { // 处理正在请求动画
			if (waiting) { // 请求状态，则开启动画
				this._waitingLastState = panelWaiting.activeInHierarchy; // 记录动画关闭之前状态
				panelWaiting.SetActive (waiting);
			} else if (!this._waitingLastState) { // 等待请求状态完成时若记录关闭状态则动画不改变，若记录开启状态则动画关闭
				panelWaiting.SetActive (this._waitingLastState);
			}
			
			this._waiting = waiting;
		} else if (waiting) { // 上次等待请求状态和当前等待请求状态不一致时不修改记录的正在请求动画之前的状态
			if (this._waitingLastState) {
				this._waitingLastState = panelWaiting.activeInHierarchy; // 正在请求状态时记录动画开启状态(动画是开启状态)
			}
			
			panelWaiting.SetActive (waiting);
		}
		
		// Records the panel's real state for waitingState to report.
		this._waitingState = panelWaiting.activeInHierarchy;
	}

	public Message message {
		get {
			lock (this._messageQueue) { // 接收线程同时在入列
				// Peek leaves the message in place; the same message is returned until
				// DequeueMessage removes it.
				return this._messageQueue.Count == 0 ? null : this._messageQueue.Peek ();
			}
		}
	}

	/// <summary>
	/// Returns true while the connect is pending, and false when it finished synchronously and was
	/// handled inline.
	/// </summary>
	public bool ConnectAsync (string address, int port)
	{
		this.debug = "Start Connect";
		this.canSend = true;
		this._recieveType = RecieveType.Length;
		this.bytesTransferred = 0; // 断开前未收完的消息不再接着收
		this.Close ();
		this._recieveAsyncEventArgs = null; // 旧socket未完成的接收仍占用旧的SocketAsyncEventArgs
		this._socket = new Socket (AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		SocketAsyncEventArgs e = new SocketAsyncEventArgs ();
		// IPAddress.Parse accepts only a literal IP address, so a host name throws FormatException
		// here.
		e.RemoteEndPoint = new IPEndPoint (IPAddress.Parse (address), port);
		e.Completed += new EventHandler<SocketAsyncEventArgs> (ConnectCompleted);
		if (!this._socket.ConnectAsync (e)) { // 已同步完成时不会触发Completed
			ConnectCompleted (this._socket, e);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Reconnects to the address and port stored by the last call to the two-argument overload.
	/// </summary>
	public bool ConnectAsyncUntilSuccess ()
	{
		return this.ConnectAsyncUntilSuccess (this._address, this._port);
	}

	public bool ConnectAsyncUntilSuccess (string address, int port)
	{
		// Stored for the parameterless overload, which the completion handler calls after an
		// exception.
		this._address = address;
		this._port = port;

		this.debug = "Start Connect";
		this.canSend = true;
		this._recieveType = RecieveType.Length;
		this.bytesTransferred = 0; // 断开前未收完的消息不再接着收
		this.Close ();
		this._recieveAsyncEventArgs = null; // 旧socket未完成的接收仍占用旧的SocketAsyncEventArgs
		this._socket = new Socket (AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		SocketAsyncEventArgs e = new SocketAsyncEventArgs ();
		e.RemoteEndPoint = new IPEndPoint (IPAddress.Parse (address), port);
		e.Completed += new EventHandler<SocketAsyncEventArgs> (ConnectCompletedUntilSuccess);
		if (!this._socket.ConnectAsync (e)) { // 已同步完成时不会触发Completed
			ConnectCompletedUntilSuccess (this._socket, e);
			return false;
		}
		return true;
	}
	
	private void ConnectCompleted (object sender, SocketAsyncEventArgs e)
	{
		if (sender != this._socket) { // 重连后旧socket的连接回调不再处理，否则会在新socket上接收
			((Socket) sender).Close ();
			return;
		}
		try {
			debug = e.SocketError.ToString ();
			
			// A failed connect closes the socket, and no receive chain is started.
			if (e.SocketError != SocketError.Success) {
				Singleton<LogManager>.instance.DebugLogError (e.SocketError);
				this.Close ();

				return;
			}
			
			this.RecieveMessage (); // 连接服务器成功后接收消息
		} catch (Exception e2) {
			this.Close();
			Singleton<LogManager>.instance.DebugLogException (e2);
		}
	}

	private void ConnectCompletedUntilSuccess (object sender, SocketAsyncEventArgs e)
	{
		if (sender != this._socket) { // 重连后旧socket的连接回调不再处理，否则会在新socket上接收
			((Socket) sender).Close ();
			return;
		}
		try {
			debug = e.SocketError.ToString ();
			
			if (e.SocketError != SocketError.Success) {
				Singleton<LogManager>.instance.DebugLogError (e.SocketError);
				this.Close ();

				// A connect error does not retry; only an exception thrown in this handler leads
				// to the reconnect below.
				if (ModelLocator.getInstance.CurState == State.StateLogin) {
					StateLogin.serverClose();
				}// 关闭服务器后不可能自行进入游戏

				return;
			}
			
			this.RecieveMessage (); // 连接服务器成功后接收消息
		} catch (Exception e2) {
			this.Close();
			Singleton<LogManager>.instance.DebugLogException ( e2);
			ConnectAsyncUntilSuccess ();
		}
	}
	
	private void SendCompleted (object sender, SocketAsyncEventArgs e)
	{
		Singleton<LogManager>.instance.DebugLog (DateTime.Now + "send");
		
		if (e.SocketError != SocketError.Success) {
			Singleton<LogManager>.instance.DebugLogError (e.SocketError);

			return;
		}
		
		// Frees the send slot that SendMessage took, so the next send can go ahead.
		this.canSend = true;
	}
	
	private void RecieveCompleted (object sender, SocketAsyncEventArgs e)
	{	
		if (sender != this._socket) { // 重连后旧socket的接收回调不再处理，否则会关闭新socket
			((Socket) sender).Close ();
			return;
		}
		try {
			// Zero bytes on a successful read means the peer closed the connection; the receive
			// chain ends here without another read.
			if (e.SocketError != SocketError.Success || e.BytesTransferred == 0) {
				if (e.BytesTransferred == 0) {
					ModelLocator.getInstance.DebugString = "end";
				}
				
				Singleton<LogManager>.instance.DebugLogError (e.SocketError);
				((Socket) sender).Close (); // 只关闭出错的socket，此时可能已重连
				Singleton<LogManager>.instance.DebugLog("disconnected");
				
				return;
			}
			
			// Partial reads are appended at the current offset; for example, a length prefix that
			// arrives as 3 bytes and then 1 byte is complete on the second call.
			Array.Copy (e.Buffer, 0, this.msgBuffer, this.bytesTransferred, e.BytesTransferred);
			this.bytesTransferred += e.BytesTransferred;
			
			if (this._recieveType == RecieveType.Length) {
				// Once the prefix is complete, the next read is sized for the body.
				if (this.bytesTransferred == 4) { // 已经接收到总长度
					this._messageLength = BinaryDigit.GetValue<int> (this.msgBuffer, 0);
					this._recieveType = RecieveType.Message;
					this.bytesTransferred = 0;
				}
			} else {
				// The body is complete when its byte count equals the total length minus the
				// 4-byte prefix; with _messageLength 20, that is 16 body bytes, and the protocol
				// sits at body offset 0.
				if (this._messageLength == this.bytesTransferred + 4) { // 已经接收到消息
					int protocol = 0;
					BinaryDigit.GetValue (ref protocol, msgBuffer, 0);
					Singleton<LogManager>.instance.DebugLog (protocol + "recieve");
					
					Singleton<LogManager>.instance.DebugLog (DateTime.Now + "Recieve");
					
					Message message = new Message (this._messageLength, this.msgBuffer);
					// In this case the packet is answered directly from the receive thread and
					// never enqueued.
					if (background && message.protocol == 150 && ModelLocator.getInstance.CurState != State.StateGame) { // 如果上次未断开网络将游戏网络断开重新连接
						this.SendMessage (150, 1);
					} else {
						lock (this._messageQueue) {
							this._messageQueue.Enqueue (new Message (this._messageLength, this.msgBuffer));
						}
					}
					
					this._recieveType = RecieveType.Length;
					this.bytesTransferred = 0;
				}
			}
			
			// Each completed read schedules the next one, which keeps the receive chain going.
			this.RecieveMessage ();
		} catch(Exception e2) {
			this.Close();
			Singleton<LogManager>.instance.DebugLogException ( e2);
			ModelLocator.getInstance.DebugString = "end2";
		}

	}

	private void RecieveMessage ()
	{	
		if (!this._socket.Connected) {
			return;
		}
		
		// A negative length read from the wire is replaced by 1024 so the buffer size below stays
		// valid.
		if (this._messageLength < 0) {
			Singleton<LogManager>.instance.DebugLogError ("Error Length:" + this._messageLength);
			this._messageLength = 1024;
		}
		
		int bufferLength = this._recieveType == RecieveType.Length ? 4 : this._messageLength - 4;
		
		// A new buffer is made only at the start of a prefix or body; later partial reads fill the
		// same one.
		if (this.bytesTransferred == 0) {
			this.msgBuffer = new byte[bufferLength];
		}
		
		// Asks only for the missing bytes, so one read never runs into the next message.
		byte[] buffer = new byte[bufferLength - this.bytesTransferred];
		this.recieveAsyncEventArgs.SetBuffer (buffer, 0, buffer.Length);
		if (!this._socket.ReceiveAsync (this.recieveAsyncEventArgs)) { // 已同步完成时不会触发Completed
			RecieveCompleted (this._socket, this.recieveAsyncEventArgs);
		}
	}

	public void SendMessage (Message message)
	{
		if (_socket.Connected) {
			lock (this._sendLock) { // 检查并占用发送须是一步，否则两个线程会同时发送
				// Spins until the send in flight completes and SendCompleted sets canSend back to
				// true.
				while (!this.canSend) {
					
				}
				
				this.canSend = false;
			}
			
			message.PushEnd (); // push end之前需要赋值
			
			// Major 12000, the listed protocols and GlobalManager.ignoreMessage are not tracked as
			// requests, so they never turn on the waiting panel; nothing is tracked while
			// waitingClose is set or waitingOpen is off.
			if (!this.waitingClose && Singleton<GlobalManager>.instance.waitingOpen && message.major != 12000 && message.protocol != 714 && message.protocol != 1007 && message.protocol != 5548 && message.protocol != 782 && message.protocol != 1018 && message.protocol != 792
				&& message.protocol != 3010 && message.protocol != 826 && message.protocol != 737 && message.protocol != 1012 && message.protocol != 14000 && message.protocol != 14002) {
				bool ignored = false;
				if (Singleton<GlobalManager>.instance.ignoreMessage != null && Singleton<GlobalManager>.instance.ignoreMessage.Count > 0) {
					foreach (int num in Singleton<GlobalManager>.instance.ignoreMessage) {
						if (message.protocol == num) {
							ignored = true;
							break;
						}
					}
				}

				if (!ignored) {
					requestList.Add (message.protocol);
				}
			}
			
			this.preparing = false; // 已经提前发送过消息则颠覆之前的状态
			this.sendAsyncEventArgs.SetBuffer (message.message, 0, message.message.Length);
			if (!this._socket.SendAsync (this.sendAsyncEventArgs)) { // 已同步完成时不会触发Completed
				SendCompleted (this._socket, this.sendAsyncEventArgs);
			}
		}
	}
	
	/// <summary>
	/// Fields are pushed in argument order; with no connected socket nothing is built or sent.
	/// </summary>
	public void SendMessage (int major, int minor, params object[] objects)
	{
		if (this._socket == null || !this._socket.Connected) {
			return;
		}
		
		Message message = new Message (major, minor);
		foreach (object o in objects) {
			message.Push (o);
		}
		
		this.SendMessage (message);
	}

	public void DequeueMessage ()
	{
		lock (this._messageQueue) {
			// While still is set, the head message is kept.
			if (this._messageQueue.Count == 0 || still) {
				return;
			}

			this._messageQueue.Dequeue ();
		}
	}
	
	public void Close ()
	{
		// Acts only on a connected socket; otherwise _socket is left unchanged.
		if (this._socket != null && this._socket.Connected) {
			try {
				this._socket.Shutdown (SocketShutdown.Both);
			} catch (Exception e) {
				Singleton<LogManager>.instance.DebugLogException (e);
			} finally { // finally保证进行断开
				this._socket.Close ();
				this._socket = null;
			}
		}
	}
	
	public bool IsConnected ()
	{
		return this._socket != null && this._socket.Connected;
	}
}
