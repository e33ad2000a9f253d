/*
 * Runs one DDE server that receives terminal tables and routes each configured channel name to its
 * own handler, all built around the same QuikClass. Connect must run before ConnectDdeGlass, which
 * adds order-book channels to the server Connect created. Disconnect tears that server down and
 * forgets which glass channels were added, so a later connect can add them again.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Adapter.Quik.Providers.Channels;
using Adapter.Quik.Providers.XlDde;
using BelbeNor.Table;
using BelbeNor;
using ETS.Util;

namespace Adapter.Quik.Providers
{
	internal class DdeProvider : ViewModelBase
	{
		public XlDdeServer _server;
		public bool IsConnected;
		private ObservableCollection<DdeGlass> _ddeGlassChannelList;

		/// <summary>
		/// Names of glass channels already added to the current server, used to skip duplicates on
		/// repeated ConnectDdeGlass calls.
		/// </summary>
		private List<string> _ddeChannelGlass { get; set; }

		public DdeProvider()
		{
			if (_ddeChannelGlass == null)
			{
				_ddeChannelGlass = new List<string>();
			}
		}
		public void Connect(QuikClass staticQuik)
		{
			// Each call builds a fresh server; every channel is added before Register, and only
			// then is the server published through QuikUtil.Server.
			_server = new XlDdeServer(Cfg.DdeServer);
			_server.AddChannel(Cfg.DdeChannelCurrentList, new DdeChannelCurrentList(staticQuik));
			_server.AddChannel(Cfg.DdeChannelDealsList, new DdeChannelDealList(staticQuik));
			_server.AddChannel(Cfg.DdeChannelLimiteToEmitent, new DdeChannelPositionShares(staticQuik));
			_server.AddChannel(Cfg.DdeChannelPositionToClientAccount, new DdeChannelPositionFutures(staticQuik));
			_server.AddChannel(Cfg.DdeChannelStopOrders, new DdeChannelStopOrderList(staticQuik));
			_server.AddChannel(Cfg.DdeChannelOrders, new DdeChannelOrderList(staticQuik));
			_server.AddChannel(Cfg.DdeChannelLimiteByAccount, new DdeChannelLimiteMoneyFutures(staticQuik));
			_server.AddChannel(Cfg.DdeChannelportfel, new DdeChannelPortfel(staticQuik));
			_server.AddChannel(Cfg.DdeLimeiteByCash, new DdeChannelLimitMoneyShares(staticQuik));
			_server.AddChannel(Cfg.DdeAllTradesChannel, new DdeChannelAllTrades(staticQuik));
			_server.AddChannel(Cfg.DdeOption, new DdeChannelOptionData(staticQuik));
			_server.Register();
			QuikUtil.Server = _server;
			IsConnected = true;
		}

		public void ConnectDdeGlass(QuikClass staticQuik)
		{
			for (int i = 0; i < DdeGlassChannelList.Count; i++)
			{
				// Requires _server from Connect. A name already added since the last Disconnect is
				// skipped, so if DdeGlassChannelList holds a name twice, only its first entry gets
				// a channel.
				if (_ddeChannelGlass.Count(a => a == DdeGlassChannelList[i].NameDdeChannelGlass) == 0)
				{
					_server.AddChannel(DdeGlassChannelList[i].NameDdeChannelGlass,
						new DdeGlassChannel(staticQuik));
				    _ddeChannelGlass.Add(DdeGlassChannelList[i].NameDdeChannelGlass);
				}
			}
		}

		public void Disconnect()
		{
			if (_server != null)
			{
				// The server is disconnected and unregistered before it is disposed.
				_server.Disconnect();
				_server.Unregister();
				_server.Dispose();
				_server = null;
				_ddeChannelGlass.Clear();
				IsConnected = false;
			}
		}

		public ObservableCollection<DdeGlass> DdeGlassChannelList
		{
			// Created on first read, so callers never see null unless they assign it.
			get { return _ddeGlassChannelList ?? (_ddeGlassChannelList = new ObservableCollection<DdeGlass>()); }
			set
			{
				if (_ddeGlassChannelList != value)
				{
					_ddeGlassChannelList = value;
					RaisePropertyChanged("DdeGlassChannelList");
				}
			}
		}
	}
}
