/*
 * Keeps one connection to a QUIK terminal. Connect picks the Trans2Quik API when is64 is false and
 * the Trans2Quik7Bit64 API when it is true, and stores that choice in _is64bit. Disconnect,
 * IsConnectToTerminal and SendOrder then follow the same choice. Connect registers status and
 * transaction-reply callbacks, and those callbacks, Connect and Disconnect all write the shared
 * IsConnected flag. Status changes go out through OnChangedStatus tagged with Key. Transaction
 * outcomes go out through OnTransStatus, whether they come from a reply callback or from a send
 * that fails at once.
 */
#nullable disable
using System;
using System.Runtime.InteropServices;
using System.Text;
using Adapter.Model;
using Adapter.Providers.QuikIo;
using Quik.Providers.QuikIo.Quik_7;

namespace Adapter.Quik.Providers.QuikIo.Quik_7;

internal class QuikTerminal7 : AbstractEventHandlers
{
    /// <summary>
    /// Written by Connect, Disconnect and each callback, so it holds whatever the most recent
    /// writer set.
    /// </summary>
    public bool IsConnected;
    /// <summary>
    /// Shared message buffer for every Trans2Quik call; its Capacity of 256 is passed as the buffer
    /// size, and each call overwrites the previous text.
    /// </summary>
    private StringBuilder msg = new StringBuilder(256);
    /// <summary>
    /// Receives the extended error code from each Trans2Quik call and is overwritten by the next
    /// one.
    /// </summary>
    private int error;
    private int len;
    private Data data;
    public string Key = "";
    public string Path = "";
    /// <summary>
    /// Stays false until Connect sets it, so Disconnect, IsConnectToTerminal and SendOrder use the
    /// Trans2Quik path if called before Connect.
    /// </summary>
    private bool _is64bit = false;


    //-----------------------------------------------------
    private byte[] EMsg = new byte[50]; 
    /// <summary>
    /// EMsg and EMsgSz are the error buffer and its length for Trans2Quik7Bit64 calls; the length
    /// must match the array, since it tells native code how many bytes it may write.
    /// </summary>
    private UInt32 EMsgSz = 50;         
    /// <summary>
    /// Raw Trans2Quik7Bit64 connect result; it stays -1 until the first connect on that path.
    /// </summary>
    private int rez = -1;            
    //-----------------------------------------------------

    public QuikTerminal7(string key, Data data)
    {
        Key = key;
        IsConnected = false;
        this.data = data;
    }

    /// <summary>
    /// Outcome is reported through IsConnected and OnChangedStatus rather than a return value; if a
    /// call throws, the method returns early and IsConnected keeps its earlier value.
    /// </summary>
    public void Connect(string path, bool is64)
    {
        _is64bit = is64;
        this.Path = path;

        Random rnd = new Random();
        len = rnd.Next(10000, 999999);

        if(_is64bit == false)
        {
            // Both callbacks must register before CONNECT is tried; the || short-circuits, so if
            // the status callback fails the reply callback is never registered and no connection
            // is attempted.
            if(Trans2Quik.SET_CONNECTION_STATUS_CALLBACK(new Trans2Quik.CONNECTION_STATUS_CALLBACK(StatusCallback), out error, msg, msg.Capacity) != Trans2Quik.Result.SUCCESS || Trans2Quik.SET_TRANSACTIONS_REPLY_CALLBACK(new Trans2Quik.TRANSACTION_REPLY_CALLBACK(TransactionReplyCallback), out error, msg, msg.Capacity) != Trans2Quik.Result.SUCCESS)
            {
                IsConnected = false;
                return;
            }
            bool connectFailed = false;
            Trans2Quik.Result result = Trans2Quik.Result.SUCCESS;

            try
            {
                result = Trans2Quik.CONNECT(path, out error, msg, msg.Capacity);

                // The status event is raised for every CONNECT result, including failures, before
                // IsConnected is updated.
                OnChangedStatus(msg.ToString(), Key, true, result);
            }
            catch(Exception ex)
            {
                connectFailed = true;
            }
            if(connectFailed) return;


            // Both SUCCESS and ALREADY_CONNECTED_TO_QUIK count as connected; every other result
            // clears the flag.
            switch(result)
            {
                case Trans2Quik.Result.SUCCESS:
                case Trans2Quik.Result.ALREADY_CONNECTED_TO_QUIK:
                    IsConnected = true;
                    break;
                default:
                    IsConnected = false;
                    break;
            }
        }
        else
        { //---------------------------64----------------------------------------------
            bool connectFailed = false;

            string result = "";
            try
            {
                // Unlike the other path, this one connects first and registers callbacks
                // afterwards; only the low byte of rez is turned into the result name.
                rez = Trans2Quik7Bit64.Connect(path, ref error, EMsg, EMsgSz);
                result = Trans2Quik7Bit64.ResultToString(rez & 0xFF);

                Trans2Quik7Bit64.connection_status_callback StatusCallback = Connection_status_callback_Report;
                Trans2Quik7Bit64.transaction_reply_callback TransactionReplyCallback = transaction_reply_callback_impl;
                // The handles keep both delegates reachable while native code holds pointers to
                // them, so the garbage collector cannot reclaim them.
                GCHandle.Alloc(StatusCallback);
                GCHandle.Alloc(TransactionReplyCallback);



                // Fresh 50-byte buffer with its matching size for the registration calls that
                // follow.
                EMsg = new byte[50];
                EMsgSz = 50;
                UInt32 pnExtendedErrorCode = 0;
                int TransReply = 0;

                // The status callback is set only once the DLL reports a connection; a failed
                // connect still raises the status event and clears IsConnected below.
                if(Trans2Quik7Bit64.IsDLLConnected())
                {
                    Trans2Quik7Bit64.set_connection_status_callback(StatusCallback, pnExtendedErrorCode, EMsg, EMsgSz);
                }

                Trans2Quik7Bit64.set_transaction_reply_callback(TransactionReplyCallback, ref TransReply, EMsg, EMsgSz);


                // msg is the shared StringBuilder; this path never passes it to a DLL call, so the
                // status text is whatever an earlier call left there.
                OnChangedStatus(msg.ToString(), Key, true, result);
			}
			catch(Exception ex)
			{
				connectFailed = true;
			}

			if (connectFailed) return;

		//--------------------------------------------------------------------

		if(result.ToString() == Trans2Quik.Result.SUCCESS.ToString() || result.ToString() == Trans2Quik.Result.ALREADY_CONNECTED_TO_QUIK.ToString())
			{
				// result is a name string here, so it is compared with the enum members' names:
				// the text SUCCESS or ALREADY_CONNECTED_TO_QUIK sets IsConnected.
				IsConnected = true;
				return;
			}
        else IsConnected = false;
				}

    }

    /// <summary>
    /// The status event is raised first; then only the QUIK-disconnected, DLL-disconnected and
    /// QUIK-connected events change IsConnected. Any exception, including one from an event
    /// handler, is swallowed.
    /// </summary>
    public void Connection_status_callback_Report(int nConnectionEvent, UInt32 nExtendedErrorCode, byte[] lpstrInfoMessage)
    {
        try
        {
            OnChangedStatus(Trans2Quik7Bit64.ByteToString(lpstrInfoMessage), Key, true, Trans2Quik7Bit64.ResultToString(nConnectionEvent));
            switch(nConnectionEvent)
            {
                case Trans2Quik7Bit64.TRANS2QUIK_QUIK_DISCONNECTED:
                    IsConnected = false;
                    break;
                case Trans2Quik7Bit64.TRANS2QUIK_DLL_DISCONNECTED:
                    IsConnected = false;
                    break;
                case Trans2Quik7Bit64.TRANS2QUIK_QUIK_CONNECTED:
                    IsConnected = true;
                    break;
                default:
                    break;
            }
        }
        catch(Exception ex)
        {
        }
    }

    #region    64.4
    /// <summary>
    /// A successful reply sets IsConnected, and a DLL- or QUIK-not-connected reply clears it. The
    /// reported status name uses only the low byte of nTransactionResult, while the switch compares
    /// the full value.
    /// </summary>
    public void transaction_reply_callback_impl(Int32 nTransactionResult, Int32 nTransactionExtendedErrorCode, Int32 nTransactionReplyCode, UInt32 dwTransId, UInt64 nOrderNum, [MarshalAs(UnmanagedType.LPStr)] String TransactionReplyMessage, IntPtr pTransactionReplyDescriptor)
    {
        OnTransStatus(Trans2Quik7Bit64.ResultToString(nTransactionResult & 0xFF), (int)dwTransId, nOrderNum, TransactionReplyMessage);

        switch(nTransactionResult)
        {
            case Trans2Quik7Bit64.TRANS2QUIK_SUCCESS:
                {
                    IsConnected = true;
                }
                break;
            case Trans2Quik7Bit64.TRANS2QUIK_DLL_NOT_CONNECTED:
                {
                    IsConnected = false;
                }
                break;
            case Trans2Quik7Bit64.TRANS2QUIK_QUIK_NOT_CONNECTED:
                {
                    IsConnected = false;
                }
                break;
            default:
                break;
        }
    }
    #endregion  

    /// <summary>
    /// Events other than the three listed leave IsConnected unchanged, and exceptions from handlers
    /// are swallowed.
    /// </summary>
    private void StatusCallback(Trans2Quik.Result evnt, int err, string m)
    {
        try
        {
            OnChangedStatus(m, Key, true, evnt);

            switch(evnt)
            {
                case Trans2Quik.Result.QUIK_DISCONNECTED:
                    IsConnected = false;
                    break;

                case Trans2Quik.Result.DLL_DISCONNECTED:
                    IsConnected = false;
                    break;

                case Trans2Quik.Result.QUIK_CONNECTED:
                    IsConnected = true;
                    break;
            }
        }
        catch(Exception ex)
        {           
        }
    }

    /// <summary>
    /// Every reply is forwarded before IsConnected changes; only SUCCESS and the two not-connected
    /// results touch the flag.
    /// </summary>
    private void TransactionReplyCallback(Trans2Quik.Result r, int err, int rc, int tid, double order_id, string msg)
    {
        OnTransStatus(r, tid, order_id, msg);

        switch(r)
        {
            case Trans2Quik.Result.SUCCESS:
                {
                    IsConnected = true;
                }
                break;
            case Trans2Quik.Result.DLL_NOT_CONNECTED:
                {
                    IsConnected = false;
                }
                break;
            case Trans2Quik.Result.QUIK_NOT_CONNECTED:
                {
                    IsConnected = false;
                }
                break;
        }
    }
    /// <summary>
    /// Uses the same API that Connect chose; IsConnected is cleared only when the disconnect call
    /// does not throw.
    /// </summary>
    public void Disconnect()
    {
        try
        {
            if(_is64bit == false)
            {
                Trans2Quik.DISCONNECT(out error, msg, msg.Capacity);
            }
            else
            {
                Trans2Quik7Bit64.DisconnectResult();
            }

            IsConnected = false;
        }
        catch(Exception ex)
        {
        }
    }

    /// <summary>
    /// Asks the DLL directly instead of reading IsConnected, and returns false if the call throws.
    /// </summary>
    public bool IsConnectToTerminal()
    {
        try
        {
            if(_is64bit == false)
            {
                Trans2Quik.Result connectionStatus = Trans2Quik.IS_QUIK_CONNECTED(out error, msg, msg.Capacity);
                // The enum name is upper-cased and matched with or without the underscore, so
                // either spelling of the connected state counts.
                if(connectionStatus.ToString().ToUpper() == "QUIK_CONNECTED" || connectionStatus.ToString().ToUpper() == "QUIKCONNECTED")
                {
                    return true;
                }
            }
            else
            {
                if(Trans2Quik7Bit64.IsQuikConnected() == true)
                {
                    return true;
                }
            }

        }
        catch { }

        return false;
    }

    /// <summary>
    /// Fire and forget in both modes: a rejected send is reported as the reply to its
    /// transaction id, otherwise the outcome arrives through the reply callback.
    /// </summary>
    public void SendOrder(ParamOfTransactionModel paramOfTransaction)
    {
        if (_is64bit == false)
        {
            Trans2Quik.Result result = Trans2Quik.SEND_ASYNC_TRANSACTION(GetstringFormatTransaction(paramOfTransaction), out error, msg, msg.Capacity);

            if (result != Trans2Quik.Result.SUCCESS)
            {
                // If TrandId is not an integer, TryParse leaves tid at 0, and the failure is
                // reported for transaction id 0 with order number 0.
                int.TryParse(paramOfTransaction.TrandId, out int tid);
                OnTransStatus(result, tid, 0, msg.ToString());
            }

            return;
        }
        int sendResult = Trans2Quik7Bit64.send_async_transaction_test(GetstringFormatTransaction(paramOfTransaction));
        // Only the low byte of the send result is compared; the failure is reported with the
        // result name as both the status and the message.
        if ((sendResult & 0xFF) != Trans2Quik7Bit64.TRANS2QUIK_SUCCESS)
        {
            int.TryParse(paramOfTransaction.TrandId, out int tid);
            OnTransStatus(Trans2Quik7Bit64.ResultToString(sendResult & 0xFF), tid, 0, Trans2Quik7Bit64.ResultToString(sendResult & 0xFF));
        }
    }
}
