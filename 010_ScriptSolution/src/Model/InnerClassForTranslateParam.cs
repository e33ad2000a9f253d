using System.Collections.Generic;
using ScriptSolution.Config;
using ScriptSolution.Data;
using BelbeNor;
using BelbeNor.BaseClass;
using BelbeNor.Config;
using IPosition = ScriptSolution.Model.Interfaces.IPosition;

namespace ScriptSolution.Model
{
	/// <summary>
	/// Carries the parameters of one trading command; it has no change notification and is not
	/// serialized.
	/// </summary>
	public class InnerClassForTranslateParam
	{
		#region Fields

		private int _bar;

		/// <summary>
		/// Public field behind OrderPrice, so it can be set directly without going through the
		/// property.
		/// </summary>
		public double _orderPrice;

		private IPosition _pos;

		private IPosition _posSecond;

		private FinInfoInstrument _timeFrameSourceCompressFrom;
		private FinInfoInstrument _timeFrameCompressTo;

		#endregion Fields

		#region Properties

		/// <summary>
		/// Which command this is; the other properties only matter as that command uses them.
		/// </summary>
		public Cfg.EnumTypeCommand TypeCommand { get; set; }


		public string Signal { get; set; }

		/// <summary>
		///     Lot
		/// </summary>
		public double Lot { get; set; }

		/// <summary>
		///     баре на котором идет сигнал для  сделки
		/// </summary>
		public int Bar
		{
			get => _bar;
			set => _bar = value;
		}


		/// <summary>
		///     Символ для позиции
		/// </summary>
		public string Symbol { get; set; }

		/// <summary>
		///     Класс — бумага для позиции
		/// </summary>
		public string ClassCode { get; set; }

		public EnumDirectionPosition Direction { get; set; }
		public EnumOperation Operation { get; set; }

		/// <summary>
		///     любые доп. информация по данной команде
		/// </summary>
		public string Info { get; set; }

		public bool IsHistorical { get; set; }

		public bool IsAlwaysClose { get; set; }

		/// <summary>
		///     Предназначена для исключения гепов при открытии лимитных заявок реального времени
		/// </summary>
		public bool IgnoreGapForOpenLimit { get; set; }

		public bool IsAlwaysOpen { get; set; }

		public bool IsAlwaysMoveLimit { get; set; }


		public double OrderPrice
		{
			get => _orderPrice;
			set => _orderPrice = value;
		}

		/// <summary>
		///     передаю в ордера только  с типом условия >=< для критерия  лстоп  линия  выставляется  за  самым  дальним  по
		///     направлению  движения  таргета ордером .  Если  преодолеем  цену пришедшего  по  таргету  ордера  то  сигнал
		///     ОТМЕНИТЬ.Если установим  и следующий  менее  дальний то  сигнал ТОЖЕ  ОТМЕНИТЬ. Если  следующий  ордер  даст  более
		///     дальнюю цену  то  замена  (  MOVELIMIT  ) этого  ордера  на  ордер  от  следующего счета  по правилам
		///     исполнения MOVELIMIT(  н-р вынести  лимиту  ) If limit price 'Laim_SignalStopLose_price'> 'Max_orderprice'
		///     then 'MOVELIMIT' order '#Laim_SignalStopLose_Order' = 'Laim_SignalStopLose_price'
		/// </summary>
		public double SingalOrderPrice { get; set; }

		public IPosition Pos
		{
			// Created lazily on first read, so the getter never returns null, even after null is
			// assigned.
			get => _pos ?? (_pos = new Position());
			set => _pos = value;
		}

		//2-я позиция  для  открытия  дополнительной позиции  в  другую позицию  для  доп.  торговли  например
		public IPosition PosSecond
		{
			// Lazily created like Pos; reading it always yields an instance, so an unused second
			// position still exists once read.
			get => _posSecond ?? (_posSecond = new Position());
			set => _posSecond = value;
		}

		public double StopOrderPrice { get; set; }

		public double StopFilled { get; set; }

		public double StopOrderIsMarket { get; set; }

		public CfgBelbeNor.EnumTypeOrders TypeOrders { get; set; }

		public string TypeOrderUser { get; set; }

		public double TrallingProfitPriceActivation { get; set; }

		public double TrallingProfitOtstupFromMinMax { get; set; }

		public bool TrallingProfitIsPercentsFromMinMax { get; set; }

		public double TrallingProfitSpred { get; set; }

		public bool TrallingProfitIsPercentsSpred { get; set; }

		/// <summary>
		/// Not initialized; stays null until assigned.
		/// </summary>
		public List<TmpValue> TmpValueCol { get; set; }

		public bool IsUseInnerTimeWork { get; set; }

		public bool IsUseInnerRisk { get; set; }

		public bool IsUseInnerStop { get; set; }

		public bool IsUseComressionFromForm { get; set; }

		public bool IsUseIsPhyshicalOrders { get; set; }

		public FinInfoInstrument TimeFrameSourceCompressFrom
		{
			// Lazily created on first read, so callers get an empty FinInfoInstrument rather than
			// null.
			get => _timeFrameSourceCompressFrom ?? (_timeFrameSourceCompressFrom = new FinInfoInstrument());
			set => _timeFrameSourceCompressFrom = value;
		}

		public FinInfoInstrument TimeFrameCompressTo
		{
			// Same lazy creation as TimeFrameSourceCompressFrom.
			get => _timeFrameCompressTo ?? (_timeFrameCompressTo = new FinInfoInstrument());
			set => _timeFrameCompressTo = value;
		}

		public EnumTimeFrame TimeFrameType { get; set; }

		public int TimeFramePeriod { get; set; }

		public string ClientCode { get; set; }

		public string Account { get; set; }

		/// <summary>
		/// Order and stop order are references shared with the caller, not copies.
		/// </summary>
		public BelbeNor.Table.IOrders Order { get; set; }

		public BelbeNor.Table.IStop StopOrder { get; set; }

		public bool Part { get; set; }

		public bool IsCompressIndi { get; set; }

		public bool IsForced { get; set; }

		public bool IsImportantMessage { get; set; }

		public ICandlesSeries ScanerTimframeCandles { get; set; }

		public bool MergeDealClose { get; set; }

		public string IdSimpleOrder { get; set; }

		public bool IsProboy { get; set; }

		public double IndividualSlippage { get; set; }

		public double IndividualComissionPercents { get; set; }

		public bool IsMarket { get; set; }

		/// <summary>
		/// Хеджирующая заявка на криптобирже
		/// </summary>
		public bool IsCryptoHedge { get; set; }

		/// <summary>
		/// Extra IB TWS order fields; never null, so the host reads them without a check.
		/// </summary>
		public IbTwsOrderModel IbTwsOrder { get; set; } = new IbTwsOrderModel();

		#endregion Properties
	}
}
