/*
 * Base for DDE channel handlers: PutDdeData stamps the UTC receive time, wraps the raw bytes in an
 * XlTable that is disposed after use, and hands that table and its topic to the subclass's
 * ProcessTable. Subclasses may call IsSend to skip a table whose value is a string listed in
 * Namespace.
 */
using System;
using System.Collections.Generic;

namespace Adapter.Quik.Providers.XlDde
{
	internal abstract class XlDdeChannel
	{
		public bool _isShowMessage;
	    public bool IsLoadMessage;

	    public virtual bool IsConnected { get; set; }
		public DateTime DataReceived { get; protected set; }
		public bool IsError { get; protected set; }
		public List<string> Namespace = new List<string>();

		public void ResetError()
		{
			IsError = false;
		}

		public abstract void Disconnected(bool isConnected);

	    public void PutDdeData(byte[] data, string topic)
		{
			DataReceived = DateTime.UtcNow;
			using (var xt = new XlTable(data))
			{
				ProcessTable(xt, topic);
			}
		}

		protected abstract void ProcessTable(XlTable xt, string topic);

		/// <summary>
		/// Returns false only for a string value equal to a Namespace entry; any other value type
		/// returns true.
		/// </summary>
		protected bool IsSend(XlTable xt)
		{
			if (xt.ValueType == XlTable.BlockType.String)
			{
				foreach (var f in Namespace)
				{
					if (f == xt.StringValue)
					{
						return false;
					}
				}
			}
			return true;
		}
	}
}
