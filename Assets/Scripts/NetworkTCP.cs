using UnityEngine;
using System.Net.Sockets;

public class NetworkTCP : MonoBehaviour
{
	public string ip;
	public int port;

	private Socket _client;

	// Use this for initialization
	void Start()
	{

	}
	
	// Update is called once per frame
	void Update()
	{
		
	}	

}
