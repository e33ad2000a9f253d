/*
 * Holds up to ten terminal connections, one fixed slot per typed field, and routes their
 * connection status and transaction replies to the events of TerminalsEventHandlers. Connects
 * walks _data.T2QItems and gives the used entries, in list order, slots 0 to 9.
 * IsConnectQuikToServer and SendOrder find a slot through the same order, counting only used
 * entries. SendOrder picks the terminal by matching client code and account, and Disconnect
 * releases every slot. Connects must run before the other calls, because the slots start null.
 */
using System;
using Adapter.Model;
using Adapter.Providers.QuikIo;
using Adapter.Quik.Providers.QuikIo.Quik_0;
using Adapter.Quik.Providers.QuikIo.Quik_1;
using Adapter.Quik.Providers.QuikIo.Quik_2;
using Adapter.Quik.Providers.QuikIo.Quik_3;
using Adapter.Quik.Providers.QuikIo.Quik_4;
using Adapter.Quik.Providers.QuikIo.Quik_5;
using Adapter.Quik.Providers.QuikIo.Quik_6;
using Adapter.Quik.Providers.QuikIo.Quik_7;
using Adapter.Quik.Providers.QuikIo.Quik_8;
using Adapter.Quik.Providers.QuikIo.Quik_9;
using BelbeNor.Table;

namespace Adapter.Quik.Providers.QuikIo
{
	internal class QuikTerminals : TerminalsEventHandlers
	{
		/// <summary>
		/// Shared configuration; its T2QItems list order and IsUse flags decide which slot each
		/// terminal occupies.
		/// </summary>
		private readonly Data _data;
		internal QuikTerminal0 TransQuikItems0;
		internal QuikTerminal1 TransQuikItems1;
		internal QuikTerminal2 TransQuikItems2;
		internal QuikTerminal3 TransQuikItems3;
		internal QuikTerminal4 TransQuikItems4;
		internal QuikTerminal5 TransQuikItems5;
		internal QuikTerminal6 TransQuikItems6;
		internal QuikTerminal7 TransQuikItems7;
		internal QuikTerminal8 TransQuikItems8;
		internal QuikTerminal9 TransQuikItems9;

		public QuikTerminals(Data data)
		{
			_data = data;
		}

		/// <summary>
		/// Вызывается при изменении состояния соединения с терминалом и сервером
		/// </summary>
		/// <param name="msgError"></param>
		/// <param name="name"></param>
		/// <param name="isConnect"></param>
		/// <param name="sender"></param>
		public void OnStatusChanged(string msgError, string name, bool isConnect, object sender)
		{
			// Forwards unchanged to subscribers of OnTerminalsConnectionChanged; Connects attaches
			// this handler to every terminal it creates.
			OnTerminalsConnChanged(msgError, name, isConnect, sender);
		}

		/// <summary>
		/// Реакция транзакции на отправку заявки в терминал
		/// </summary>
		/// <param name="error"></param>
		/// <param name="tid"></param>
		/// <param name="orderId"></param>
		/// <param name="msgError"></param>
		public void OnStatusTrans(object error, int tid, double orderId, string msgError)
		{
			// Forwards unchanged to subscribers of OnTerminalsTransaction; Connects attaches it to
			// every terminal.
			OnTerminalsTrastation(error, tid, orderId, msgError);
		}

		/// <summary>
		/// Реакция транзакции на отправку заявки в терминал
		/// </summary>
		/// <param name="error"></param>
		/// <param name="tid"></param>
		/// <param name="orderId"></param>
		/// <param name="msgError"></param>
		/// <param name="acc"></param>
		public void OnStatusTransAcc(object error, int tid, double orderId, string msgError, string acc)
		{
			// Forwards unchanged to subscribers of OnTerminalsTransactionAcc.
			OnTerminalsTranstationAcc(error, tid, orderId, msgError, acc);
		}

		/// <summary>
		/// Проверит подключен ли терминал
		/// </summary>
		/// <param name="i"></param>
		/// <returns></returns>
		public bool IsConnectQuikToServer(int i)
		{
			// ret starts true, so an index outside 0 to 9, or a slot whose call throws (a null
			// slot included), reports true.
			bool ret = true;
			try
			{
				if (i == 0)
					ret = TransQuikItems0.IsConnectToTerminal();
				if (i == 1)
					ret = TransQuikItems1.IsConnectToTerminal();
				if (i == 2)
					ret = TransQuikItems2.IsConnectToTerminal();
				if (i == 3)
					ret = TransQuikItems3.IsConnectToTerminal();
				if (i == 4)
					ret = TransQuikItems4.IsConnectToTerminal();
				if (i == 5)
					ret = TransQuikItems5.IsConnectToTerminal();
				if (i == 6)
					ret = TransQuikItems6.IsConnectToTerminal();
				if (i == 7)
					ret = TransQuikItems7.IsConnectToTerminal();
				if (i == 8)
					ret = TransQuikItems8.IsConnectToTerminal();
				if (i == 9)
					ret = TransQuikItems9.IsConnectToTerminal();
			}
			catch
			{
				// ignored
			}
			return ret;
		}

		/// <summary>
		/// соединиться с квиками
		/// </summary>
		/// <returns></returns>
		public bool Connects()
		{
			bool ret = true;
			// An exception from one terminal makes the method return false; later used entries
			// still get their terminals.
			int i = 0;
			// i counts only used entries: with IsUse false, true, true, the second and third
			// entries get slots 0 and 1.
			for (int c = 0; c < _data.T2QItems.Count; c++)
			{
				if (_data.T2QItems[c].IsUse)
				{
					try
					{
						if (i == 0)
						{
							TransQuikItems0 = new QuikTerminal0(_data.T2QItems[c].Name, _data);
							// Handlers are attached before Connect, so any status the terminal
							// raises while connecting is forwarded.
							TransQuikItems0.OnStatusChanged += OnStatusChanged;
							TransQuikItems0.OnStatusTrans += OnStatusTrans;
							TransQuikItems0.Connect(_data.T2QItems[c].Path, _data.T2QItems[c].Is64Bit);
						}
						if (i == 1)
						{
							TransQuikItems1 = new QuikTerminal1(_data.T2QItems[c].Name, _data);
							TransQuikItems1.OnStatusChanged += OnStatusChanged;
							TransQuikItems1.OnStatusTrans += OnStatusTrans;
							TransQuikItems1.Connect(_data.T2QItems[c].Path, _data.T2QItems[c].Is64Bit);
						}
						if (i == 2)
						{
							TransQuikItems2 = new QuikTerminal2(_data.T2QItems[c].Name, _data);
							TransQuikItems2.OnStatusChanged += OnStatusChanged;
							TransQuikItems2.OnStatusTrans += OnStatusTrans;
							TransQuikItems2.Connect(_data.T2QItems[c].Path, _data.T2QItems[c].Is64Bit);
						}
						if (i == 3)
						{
							TransQuikItems3 = new QuikTerminal3(_data.T2QItems[c].Name, _data);
							TransQuikItems3.OnStatusChanged += OnStatusChanged;
							TransQuikItems3.OnStatusTrans += OnStatusTrans;
							TransQuikItems3.Connect(_data.T2QItems[c].Path, _data.T2QItems[c].Is64Bit);
						}
						if (i == 4)
						{
							TransQuikItems4 = new QuikTerminal4(_data.T2QItems[c].Name, _data);
							TransQuikItems4.OnStatusChanged += OnStatusChanged;
							TransQuikItems4.OnStatusTrans += OnStatusTrans;
							TransQuikItems4.Connect(_data.T2QItems[c].Path, _data.T2QItems[c].Is64Bit);
						}
						if (i == 5)
						{
							TransQuikItems5 = new QuikTerminal5(_data.T2QItems[c].Name, _data);
							TransQuikItems5.OnStatusChanged += OnStatusChanged;
							TransQuikItems5.OnStatusTrans += OnStatusTrans;
							TransQuikItems5.Connect(_data.T2QItems[c].Path, _data.T2QItems[c].Is64Bit);
						}
						if (i == 6)
						{
							TransQuikItems6 = new QuikTerminal6(_data.T2QItems[c].Name, _data);
							TransQuikItems6.OnStatusChanged += OnStatusChanged;
							TransQuikItems6.OnStatusTrans += OnStatusTrans;
							TransQuikItems6.Connect(_data.T2QItems[c].Path, _data.T2QItems[c].Is64Bit);
						}
						if (i == 7)
						{
							TransQuikItems7 = new QuikTerminal7(_data.T2QItems[c].Name, _data);
							TransQuikItems7.OnStatusChanged += OnStatusChanged;
							TransQuikItems7.OnStatusTrans += OnStatusTrans;
							TransQuikItems7.Connect(_data.T2QItems[c].Path, _data.T2QItems[c].Is64Bit);
						}
						if (i == 8)
						{
							TransQuikItems8 = new QuikTerminal8(_data.T2QItems[c].Name, _data);
							TransQuikItems8.OnStatusChanged += OnStatusChanged;
							TransQuikItems8.OnStatusTrans += OnStatusTrans;
							TransQuikItems8.Connect(_data.T2QItems[c].Path, _data.T2QItems[c].Is64Bit);
						}
						if (i == 9)
						{
							TransQuikItems9 = new QuikTerminal9(_data.T2QItems[c].Name, _data);
							TransQuikItems9.OnStatusChanged += OnStatusChanged;
							TransQuikItems9.OnStatusTrans += OnStatusTrans;
							TransQuikItems9.Connect(_data.T2QItems[c].Path, _data.T2QItems[c].Is64Bit);								
						}
					}
					catch (Exception)
					{
						ret = false;
					}
					// i advances even when the terminal threw, which keeps slot numbers aligned
					// with used-entry order; an eleventh used entry or later gets no slot.
					i++;
				}
			}
			return ret;
		}

		/// <summary>
		/// Отключиться от терминалов
		/// </summary>
		/// <returns></returns>
		public bool Disconnect()
		{
			// Slots are handled in order 0 to 9; an exception in one slot returns false and leaves
			// the slots after it untouched.
			try
			{
				if (TransQuikItems0 != null)
				{
					if (TransQuikItems0.IsConnected)
					{
						TransQuikItems0.Disconnect();
					}
					// The slot is set to null whether or not it was connected.
					TransQuikItems0 = null;
				}

				if (TransQuikItems1 != null)
				{
					if (TransQuikItems1.IsConnected)
					{
						TransQuikItems1.Disconnect();
					}
					TransQuikItems1 = null;
				}

				if (TransQuikItems2 != null)
				{
					if (TransQuikItems2.IsConnected)
					{
						TransQuikItems2.Disconnect();
					}
					TransQuikItems2 = null;
				}
				if (TransQuikItems3 != null)
				{
					if (TransQuikItems3.IsConnected)
					{
						TransQuikItems3.Disconnect();
					}
					TransQuikItems3 = null;
				}
				if (TransQuikItems4 != null)
				{
					if (TransQuikItems4.IsConnected)
					{
						TransQuikItems4.Disconnect();
					}
					TransQuikItems4 = null;
				}
				if (TransQuikItems5 != null)
				{
					if (TransQuikItems5.IsConnected)
					{
						TransQuikItems5.Disconnect();
					}
					TransQuikItems5 = null;
				}
				if (TransQuikItems6 != null)
				{
					if (TransQuikItems6.IsConnected)
					{
						TransQuikItems6.Disconnect();
					}
					TransQuikItems6 = null;
				}
				if (TransQuikItems7 != null)
				{
					if (TransQuikItems7.IsConnected)
					{
						TransQuikItems7.Disconnect();
					}
					TransQuikItems7 = null;
				}
				if (TransQuikItems8 != null)
				{
					if (TransQuikItems8.IsConnected)
					{
						TransQuikItems8.Disconnect();
					}
					TransQuikItems8 = null;
				}
				if (TransQuikItems9 != null)
				{
					if (TransQuikItems9.IsConnected)
					{
						TransQuikItems9.Disconnect();
					}
					TransQuikItems9 = null;
				}
			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Отправит заявку в терминал, обслуживающий счёт
		/// </summary>
		/// <param name="paramOfTransaction"></param>
		/// <returns></returns>
		public string SendOrder(ParamOfTransactionModel paramOfTransaction)
		{
			// Becomes true only when a matching pair is found under a terminal connected to its
			// server and the send did not throw.
			bool isFindAccount = false;
			try
			{
				int i = 0;
				// The slot index is recomputed exactly as in Connects, so the order and IsUse
				// flags of T2QItems must not change between the two calls.
				for (int c = 0; c < _data.T2QItems.Count; c++)
				{
					if (_data.T2QItems[c].IsUse)
					{
						foreach (AccountsPair t2QItemAccountsPair in _data.T2QItems[c].AccountsPairs)
						{
							// Both client code and account must match. Once a terminal has sent the
							// order, the later terminals are not searched, so a pair listed under
							// two used terminals is sent once.
							if (t2QItemAccountsPair.ClientCode == paramOfTransaction.ClientCode &&
							    t2QItemAccountsPair.Account == paramOfTransaction.Account)
							{
								// A terminal not connected to its server sends nothing and does not
								// count as found, so the caller gets "-1". A send that throws does not
								// count as found either.
								if (i == 0 && _data.T2QItems[c].IsConnTerminalToSever)
									TransQuikItems0.SendOrder(paramOfTransaction);
								if (i == 1 && _data.T2QItems[c].IsConnTerminalToSever)
									TransQuikItems1.SendOrder(paramOfTransaction);
								if (i == 2 && _data.T2QItems[c].IsConnTerminalToSever)
									TransQuikItems2.SendOrder(paramOfTransaction);
								if (i == 3 && _data.T2QItems[c].IsConnTerminalToSever)
									TransQuikItems3.SendOrder(paramOfTransaction);
								if (i == 4 && _data.T2QItems[c].IsConnTerminalToSever)
									TransQuikItems4.SendOrder(paramOfTransaction);
								if (i == 5 && _data.T2QItems[c].IsConnTerminalToSever)
									TransQuikItems5.SendOrder(paramOfTransaction);
								if (i == 6 && _data.T2QItems[c].IsConnTerminalToSever)
									TransQuikItems6.SendOrder(paramOfTransaction);
								if (i == 7 && _data.T2QItems[c].IsConnTerminalToSever)
									TransQuikItems7.SendOrder(paramOfTransaction);
								if (i == 8 && _data.T2QItems[c].IsConnTerminalToSever)
									TransQuikItems8.SendOrder(paramOfTransaction);
								if (i == 9 && _data.T2QItems[c].IsConnTerminalToSever)
									TransQuikItems9.SendOrder(paramOfTransaction);
								// The break leaves the pair loop after the first matching pair
								// under this terminal.
								isFindAccount |= _data.T2QItems[c].IsConnTerminalToSever;
								break;
							}
						}
						// When the pair matched but the terminal was not connected, the flag stays
						// false and the search goes on to later used terminals, which may also
						// list the pair.
						if (isFindAccount)
							break;
						i++;
					}	
				}
			}
			catch
			{
				// ignored
			}
			// TrandId becomes "-1" when no used terminal connected to its server lists the pair,
			// or when the send to it threw (a slot that is null included).
			if (!isFindAccount)
			{
				// Otherwise the returned TrandId is whatever paramOfTransaction holds after the
				// terminal's SendOrder.
				paramOfTransaction.TrandId = "-1"; 
			}
			return paramOfTransaction.TrandId;
		}

	}

	/// <summary>
	/// Base class that turns terminal callbacks into three public events; derived classes may
	/// override the virtual raisers.
	/// </summary>
	public abstract class TerminalsEventHandlers
	{
		public event QuiksStatusEventHandler OnTerminalsConnectionChanged;
		/// <summary>
		/// Ответ транзакции на отправку заявки
		/// </summary>
		public event QuiksTransEventHandler OnTerminalsTransaction;
		public event QuiksTransEventHandlerAcc OnTerminalsTransactionAcc;

		public virtual void OnTerminalsConnChanged(string msgError, string name, bool isConnect, object sender)
		{
			// The delegate is copied to a local before the null check, so an unsubscribe between
			// the check and the call cannot cause a NullReferenceException.
			QuiksStatusEventHandler onTerminalsConnectionChanged = OnTerminalsConnectionChanged;
			if (onTerminalsConnectionChanged != null)
			{
				onTerminalsConnectionChanged(msgError, name, isConnect, sender);
			}
		}

		public virtual void OnTerminalsTrastation(object error, int tid, double orderId, string msgError)
		{
			QuiksTransEventHandler onTerminalsTransaction = OnTerminalsTransaction;
			if (onTerminalsTransaction != null)
			{
				onTerminalsTransaction(error, tid, orderId, msgError);
			}
		}

		public virtual void OnTerminalsTranstationAcc(object error, int tid, double orderId, string msgError, string acc)
		{
			QuiksTransEventHandlerAcc onTerminalsTransaction = OnTerminalsTransactionAcc;
			if (onTerminalsTransaction != null)
			{
				onTerminalsTransaction(error, tid, orderId, msgError, acc);
			}
		}
	}
}
