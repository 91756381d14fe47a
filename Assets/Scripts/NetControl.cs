/*
 * A persistent component: the only tagged instance survives scene loads, and duplicates destroy
 * themselves. Its message methods match Message.EventHandler so ClientBehaviour can bind them by
 * name, and quitting closes the shared socket.
 */
using System;
using UnityEngine;

public class NetControl : EventBehaviour
{
    void Start()
    {
        // The count includes this object, so it is kept only when no other NetControl-tagged
        // object exists.
        if (GameObject.FindGameObjectsWithTag("NetControl").Length == 1)
        {
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnApplicationQuit()
    {
        Singleton<ClientSocket>.instance. Close();
    }

    private void MSG_ALIVE_REQ(Message msg)
    {
        // Answers the keep-alive with 150/1, the same reply ClientSocket sends itself while in
        // background.
        Singleton<ClientSocket>.instance.SendMessage(150, 1); // 在此处做维持网络请求
        Singleton<LogManager>.instance.DebugLog("Send_Alive" + DateTime.Now);
    }

    private void XG_SYNC_TIME_ACK(Message msg)
    {
        Singleton<TimeUtils> .instance.OnTimeMsg(msg); //同步时间
    }

    private void OnApplicationPause(bool pause) {
    }
}
