/*
 * Routes messages from the shared ClientSocket to handlers set up in the Inspector, and keeps
 * ClientSocket's request and response lists in step with what this component can answer. Start
 * turns each EventInfo list into a map from protocol number to one combined delegate. Each frame,
 * Update peeks at the head of the socket queue and runs a matching pre handler at once, while a
 * matching post handler waits for LateUpdate. LateUpdate removes the head only if this component
 * claimed it, so every ClientBehaviour sees the same head in Update before it is removed.
 * LateUpdate also moves requests whose reply (request + 1) is handled here into the response list,
 * and a one-frame coroutine clears requests that stay unanswered.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ClientBehaviour : MonoBehaviour
{
	// 事件行为信息
	[System.Serializable]
	public class EventInfo
	{
		/// <summary>
		/// 大号
		/// </summary>
		public int major;
		/// <summary>
		/// 小号
		/// </summary>
		public int minor;
		/// <summary>
		/// 事件行为列表
		/// </summary>
		public List<EventBehaviour> eventBehaviours = new List<EventBehaviour> ();
		/// <summary>
		/// 事件处理函数名称列表
		/// </summary>
		public List<string> eventHandlerNames = new List<string> ();
	}

	/// <summary>
	/// Inspector列表显示方式
	/// </summary>
	public enum Depth
	{
		/// <summary>
		/// 只表示当前脚本绑定的物体
		/// </summary>
		Self,

		Children,

		Everything
	}

	public Depth depth;

	/// <summary>
	/// CreateEventInfos reads these lists only in Start, so entries added through preEventInfoList
	/// afterwards are never dispatched.
	/// </summary>
	[SerializeField]
	private List<EventInfo> _preEventInfoList = new List<EventInfo> (); // 在此之前的协议事件信息列表
	public List<EventInfo> preEventInfoList {
		get {
			return this._preEventInfoList;
		}
	}

	[SerializeField]
	private List<EventInfo> _postEventInfoList = new List<EventInfo> (); // 在此之后的协议事件信息列表
	public List<EventInfo> postEventInfoList {
		get {
			return this._postEventInfoList;
		}
	}

	/// <summary>
	/// Holds a message whose post handler is waiting for LateUpdate; it stays set while
	/// disconnected, so the handler is tried again each frame.
	/// </summary>
	private Message _postMessage; // 在此之后的消息
	/// <summary>
	/// Holds the last message this component claimed; LateUpdate compares it by reference with the
	/// queue head to decide whether to dequeue.
	/// </summary>
	private Message _message; // 本次消息
	private Dictionary<int, Message.EventHandler> _preEventInfos = new Dictionary<int, Message.EventHandler> (); // 在此之前的协议事件信息列表
	private Dictionary<int, Message.EventHandler> _postEventInfos = new Dictionary<int, Message.EventHandler> (); // 在此之后的协议事件信息列表

	private void Start ()
	{
		this._preEventInfos = this.CreateEventInfos (this._preEventInfoList);
		this._postEventInfos = this.CreateEventInfos (this._postEventInfoList);
	}

	private void Update ()
	{
		// While still is set nothing is dispatched, and DequeueMessage would refuse to remove
		// anything anyway.
		if (Singleton<ClientSocket>.instance.still) {
			return;
		}

		Message message = Singleton<ClientSocket>.instance.message;

		if (message == null) {
			return;
		}

		int protocol = message.protocol;

		// A protocol can have both pre and post handlers; the pre handler then runs now and the
		// post handler runs in LateUpdate of the same frame.
		if (this._postEventInfos.ContainsKey (protocol)) {
			this._postMessage = message; // 保留消息
			this._message = message; // 保留消息
		}

		if (this._preEventInfos.ContainsKey (protocol)) {
			// Unlike the post call, this call has no try/catch, so if the handler throws, _message
			// is not set and this component leaves the message in the queue.
			this._preEventInfos [protocol] (message); // 此处执行协议任务
			this._message = message; // 保留消息
		}
	}

	private void LateUpdate ()
	{
		if (Singleton<ClientSocket>.instance.still) {
			return;
		}

		if (this._message == Singleton<ClientSocket>.instance.message) {
			Singleton<ClientSocket>.instance.DequeueMessage (); // 协议相关任务执行完后再出列
		}

		// Walks backwards so RemoveAt(i - 1) does not shift entries not yet visited; a request
		// with protocol 701 is moved here only if this component handles 702.
		for (int i = Singleton<ClientSocket>.instance.requestList.Count; i != 0; i--) {
			int request = Singleton<ClientSocket>.instance.requestList [i - 1];
			int protocol = request + 1;

			if (!this._postEventInfos.ContainsKey (protocol) && !this._preEventInfos.ContainsKey (protocol)) {
				continue;
			}

			// Keeps each expected reply protocol once in responseList, even when several requests
			// share it.
			if (!Singleton<ClientSocket>.instance.responseList.Contains (protocol)) {
				Singleton<ClientSocket>.instance.responseList.Add (protocol);
			}

			Singleton<ClientSocket>.instance.requestList.RemoveAt (i - 1);
		}

		// The claimed message answers a pending request; when it was the last reply awaited, all
		// outstanding requests are dropped too.
		if (this._message != null && Singleton<ClientSocket>.instance.responseList.Contains (this._message.protocol)) {
			Singleton<ClientSocket>.instance.responseList.Remove (this._message.protocol);

			if (Singleton<ClientSocket>.instance.responseList.Count == 0) {
				Singleton<ClientSocket>.instance.requestList.Clear ();
			}
		}

		// A copy is passed so the coroutine compares against this frame's contents; a new check
		// starts on every frame while requests remain.
		if (Singleton<ClientSocket>.instance.requestList.Count > 0) {
			this.StartCoroutine ("CheckRequestResponse", new List<int> (Singleton<ClientSocket>.instance.requestList)); // 按名字启动，OnDisable才能按名字停止
		}

		if (this._postMessage == null || !Singleton<ClientSocket>.instance.IsConnected ()) {
			return;
		}

		// Exceptions are logged so _postMessage is still reset below and the handler does not run
		// again.
		try {
			this._postEventInfos [this._postMessage.protocol] (this._postMessage);
		} catch (Exception e) {
			Singleton<LogManager>.instance.DebugLogException (e);
		}

		this._postMessage = null;
	}

	private void OnDisable ()
	{
		// Drops the replies this component would have answered, walking backwards so removal does
		// not skip entries.
		for (int i = Singleton<ClientSocket>.instance.responseList.Count; i != 0; i--) {
			int protocol = Singleton<ClientSocket>.instance.responseList [i - 1];

			if (!this._postEventInfos.ContainsKey (protocol) && !this._preEventInfos.ContainsKey (protocol)) {
				continue;
			}

			Singleton<ClientSocket>.instance.responseList.Remove (protocol);

			if (Singleton<ClientSocket>.instance.responseList.Count == 0) {
				Singleton<ClientSocket>.instance.requestList.Clear ();
			}
		}

		this.StopCoroutine ("CheckRequestResponse");
	}

	private void OnDestroy ()
	{
		// Reuses the OnDisable cleanup so pending replies and the check coroutine are released on
		// destruction as well.
		this.OnDisable ();
	}

	private IEnumerator CheckRequestResponse (List<int> requestList)
	{
		// Waits one frame before comparing.
		yield return 1;
		
		// The lists count as equal when the counts match and every current entry appears in the
		// snapshot; duplicates are not told apart.
		if (Singleton<ClientSocket>.instance.requestList.Count == requestList.Count && Singleton<ClientSocket>.instance.requestList.FindAll (obj => {
			return !requestList.Contains (obj);
		}).Count == 0 && Singleton<ClientSocket>.instance.responseList.Count == 0) { // 延迟一帧后比较是否有相同数量并且相同关系的序列存在并且没有响应列表
			Singleton<ClientSocket>.instance.requestList.Clear ();
		}
	}

	private Dictionary<int, Message.EventHandler> CreateEventInfos (List<EventInfo> eventInfoList)
	{
		Dictionary<int, Message.EventHandler> eventInfos = new Dictionary<int, Message.EventHandler> ();

		foreach (EventInfo eventInfo in eventInfoList) {
			// The key is major + minor, the same sum Message.protocol and PushEnd use; for
			// example, major 700 and minor 2 give 702.
			int protocol = eventInfo.major + eventInfo.minor;
			Delegate eventHandler = null;

			// Behaviours and names are paired by index; extra entries in the longer list are
			// ignored.
			for (int i = 0; i != Mathf.Min(eventInfo.eventBehaviours.Count, eventInfo.eventHandlerNames.Count); i++) {
				EventBehaviour eventBehaviour = eventInfo.eventBehaviours [i];
				string eventHandlerName = eventInfo.eventHandlerNames [i];
				// In this overload the bool is ignoreCase, so false needs the method name in exact
				// case; a name that cannot be bound throws out of Start.
				Delegate eventMethod = Delegate.CreateDelegate (typeof(Message.EventHandler), eventBehaviour, eventHandlerName, false);

				eventHandler = Delegate.Combine (eventHandler, eventMethod); // 将同一个协议的多个事件处理函数串联
			}

			if (eventHandler != null) { // 一个处理函数也没绑定上时不登记该协议
				// A later EventInfo with the same protocol replaces an earlier one instead of
				// being combined with it.
				eventInfos [protocol] = eventHandler as Message.EventHandler;
			}
		}

		return eventInfos;
	}
}
