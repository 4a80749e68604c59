using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

/// <summary>
/// Represents a UDP connection: a receiver on a local port that exchanges datagrams with the remote end.
/// </summary>
public class UdpConnection
{
	private IPEndPoint _localEndPoint;
	private IPEndPoint _remoteEndPoint;
	private UdpClient _udpClient;

	public event Action OnReceiverEstablishedEvent;
	public event Action OnClosedEvent;
	public event Action<byte[], int, int> OnReceiveMsgEvent;

	public void Initialize(string ipAddr, int port, string remoteIpAddr, int remotePort)
	{
		_localEndPoint = new IPEndPoint(string.IsNullOrEmpty(ipAddr) ? IPAddress.Any : IPAddress.Parse(ipAddr), port);
		_remoteEndPoint = new IPEndPoint(IPAddress.Parse(remoteIpAddr), remotePort);
	}

	public void OpenReceiver()
	{
		try
		{
			_udpClient = new UdpClient(_localEndPoint);
			_udpClient.Connect(_remoteEndPoint);
			_udpClient.BeginReceive(OnDataReceived, _udpClient);
			Debug.Log("UdpConnection:", "Receiver open on ", _udpClient.Client.LocalEndPoint, " for ", _remoteEndPoint);
		}
		catch (Exception e)
		{
			Debug.LogError("UdpConnection:", "Udp socket create failed:", e.Message);
			return;
		}

		if (OnReceiverEstablishedEvent != null)
		{
			OnReceiverEstablishedEvent();
		}
	}

	private void OnDataReceived(IAsyncResult ar)
	{
		UdpClient client = ar.AsyncState as UdpClient;
		try
		{
			IPEndPoint from = null;
			byte[] data = client.EndReceive(ar, ref from);
			if (OnReceiveMsgEvent != null)
			{
				OnReceiveMsgEvent(data, 0, data.Length);
			}

			client.BeginReceive(OnDataReceived, client);
		}
		catch (Exception e)
		{
			if (client == _udpClient)
			{
				Debug.LogWarning("UdpConnection:", "Receive failed:", e.Message);
				CloseReceiver();
				if (OnClosedEvent != null)
				{
					OnClosedEvent();
				}
			}
		}
	}

	public void CloseReceiver()
	{
		UdpClient client = _udpClient;
		_udpClient = null;
		if (client != null)
		{
			client.Close();
		}
	}

	public void CheckAndSetNextAvailablePort()
	{
		if (_localEndPoint.Port != 0)
		{
			_localEndPoint.Port = _localEndPoint.Port % IPEndPoint.MaxPort + 1;
		}
	}

	public void Send(byte[] buffer)
	{
		try
		{
			_udpClient.Send(buffer, buffer.Length);
		}
		catch (Exception e)
		{
			Debug.LogWarning("UdpConnection:", "Send failed:", e.Message);
		}
	}
}
