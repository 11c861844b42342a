/*
 * Extends CServer so collaboration traffic can also come and go through an IStudioQueue. Messages
 * on three inbound channels are decoded and forwarded on thread-pool tasks, with exceptions inside
 * the tasks logged. Sends aimed at a SignalREndPoint are encoded and published on the outbound
 * channel; every other endpoint goes through the base TLS path.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using log4net;

namespace Mirilix.Studio.Collaboration
{
	public class EnterpriseSignalRBridgeServer : CServer
	{
		private readonly ILog
			m_oLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private readonly SignalRTransportEncoder
			m_oSignalRTransportEncoder = new SignalRTransportEncoder();

		private readonly IStudioQueue
			m_oCollabQueue;

		public EnterpriseSignalRBridgeServer(
			IStudioQueue pQueue,
			IPAddress pIPAddress,
			int pPort,
			X509Certificate2 pX509Cert,
			string pUdpEncryptionKey) : base(pIPAddress, pPort, pX509Cert, pUdpEncryptionKey)
		{
			m_oCollabQueue = pQueue;
		}

		/// <summary>
		/// The queue subscriptions come first because base.Listen blocks until shutdown.
		/// </summary>
		public override void Listen()
		{
			m_oCollabQueue.BeginReceive("STUDIO_SIGNALR", OnStringReceived);
			m_oCollabQueue.BeginReceive("STUDIO_SIGNALR_UDP", OnUdpBytesReceived);
			m_oCollabQueue.BeginReceive("STUDIO_SIGNALR_EVENT", OnBinaryReceived);
			base.Listen();
		}

		/// <summary>
		/// Parsing and decoding run on the queue's callback thread, outside the try block; only the
		/// send is guarded. Send dispatches through the override, so the target type decides the
		/// route.
		/// </summary>
		private void OnStringReceived(string pEpString, byte[] pBuffer)
		{
			var
				oEndPoint = m_oSignalRTransportEncoder.ParseEndPoint(pEpString);

			var
				oTransport = m_oSignalRTransportEncoder.Decode(pBuffer, pBuffer.Length);

			Task.Factory.StartNew(() =>
				{
					try
					{
						Send(oEndPoint, oTransport.Command, oTransport.Data);
					}
					catch (Exception e)
					{
						OnFailure(e);
					}
				}, TaskCreationOptions.PreferFairness);
		}

		/// <summary>
		/// The bytes are forwarded unchanged to the parsed endpoint over UDP.
		/// </summary>
		private void OnUdpBytesReceived(string pEpString, byte[] pBuffer)
		{
			var
				oEndPoint = m_oSignalRTransportEncoder.ParseEndPoint(pEpString);

			Task.Factory.StartNew(() =>
				{
					try
					{
						SendUdp(oEndPoint, pBuffer);
					}
					catch (Exception e)
					{
						OnFailure(e);
					}
				}, TaskCreationOptions.PreferFairness);
		}

		/// <summary>
		/// Commands without a handler registered through RegisterEvent are ignored.
		/// </summary>
		private void OnBinaryReceived(string pEvent, byte[] pBytes)
		{
			Task.Factory.StartNew(() =>
				{
					try
					{
						Transport
							oTransport = m_oTransportEncoder.Decode(pBytes, pBytes.Length);

						HandlerEvent
							oHandler;

						if (m_oEvents.TryGetValue(oTransport.Command, out oHandler))
						{
							oHandler(oTransport.Data);
						}
					}
					catch (Exception e)
					{
						OnFailure(e);
					}
				}, TaskCreationOptions.PreferFairness);
		}

		public override void Send(EndPoint pEndPoint, string pCommand, Dictionary<string, string> pData)
		{
			var
				oSignalREp = pEndPoint as SignalREndPoint;

			// A SignalREndPoint is published on the outbound queue channel under its string form
			// rather than looked up in m_oSockets.
			if (oSignalREp != null)
			{
				var
					sEndPoint = pEndPoint.ToString();

				var
					oBytes = m_oTransportEncoder.Encode(pCommand, pData);

				m_oCollabQueue.Send("STUDIO_SIGNALR_OUT", sEndPoint, oBytes, oBytes.Length);
			}
			else
			{
				base.Send(pEndPoint, pCommand, pData);
			}
		}

		public override void Send(EndPoint pEndPoint, string pCommand, params string[] pData)
		{
			var
				oSignalREp = pEndPoint as SignalREndPoint;

			if (oSignalREp != null)
			{
				var
					sEndPoint = pEndPoint.ToString();

				// The params array is turned into a dictionary first so both overloads encode the
				// same shape.
				var
					oData = m_oTransportEncoder.GetDataFromParams(pData);

				var
					oBytes = m_oTransportEncoder.Encode(pCommand, oData);

				m_oCollabQueue.Send("STUDIO_SIGNALR_OUT", sEndPoint, oBytes, oBytes.Length);
			}
			else
			{
				base.Send(pEndPoint, pCommand, pData);
			}
		}

		private void OnFailure(Exception pException)
		{
			m_oLog.Error("exception in collaboration server", pException);
		}
	}
}
