using System;
using System.IO;
using System.Web.Services.Protocols;

namespace LanraRio
{
	/// <summary>
	/// Copies the request to the network and the response from it in blocks, reporting each run
	/// through the proxy's Callback: first 0, then the size of each block moved, then the total,
	/// which ends the run. Sending comes first, then Retrieving.
	/// </summary>
	public class ProgressExtension: SoapExtension
	{
		const int BlockSize = 4096;
		
		Stream networkStream;
		Stream messageStream;
		
		public override object GetInitializer (LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute)
		{
			return null;
		}
		
		public override object GetInitializer (Type serviceType)
		{
			return null;
		}
		
		public override void Initialize (object initializer)
		{
		}
		
		public override Stream ChainStream (Stream stream)
		{
			networkStream = stream;
			messageStream = new MemoryStream();
			return messageStream;
		}
		
		public override void ProcessMessage (SoapMessage message)
		{
			var proxy = (IProxyProgressExtension)((SoapClientMessage)message).Client;
			switch (message.Stage)
			{
				case SoapMessageStage.BeforeSerialize:
					proxy.RequestGuid = Guid.NewGuid().ToString();
					break;
				case SoapMessageStage.AfterSerialize:
					messageStream.Position = 0;
					Copy(messageStream, networkStream, messageStream.Length, ProgressState.Sending, proxy);
					break;
				case SoapMessageStage.BeforeDeserialize:
					Copy(networkStream, messageStream, proxy.ResponseContentLength, ProgressState.Retrieving, proxy);
					messageStream.Position = 0;
					break;
			}
		}
		
		void Copy (Stream from, Stream to, long totalSize, ProgressState state, IProxyProgressExtension proxy)
		{
			Report(0, totalSize, state, proxy);
			var block = new byte[BlockSize];
			long processedSize = 0;
			int blockSize;
			while ((blockSize = from.Read(block, 0, block.Length)) > 0)
			{
				to.Write(block, 0, blockSize);
				processedSize += blockSize;
				// The last block is not reported by its size: the total that follows closes the run.
				if (processedSize < totalSize)
				{
					Report(blockSize, totalSize, state, proxy);
				}
			}
			Report((int)totalSize, totalSize, state, proxy);
		}
		
		void Report (int processedSize, long totalSize, ProgressState state, IProxyProgressExtension proxy)
		{
			proxy.Callback(proxy, new ProgressEventArgs(processedSize, totalSize, proxy.RequestGuid, state));
		}
	}
}
