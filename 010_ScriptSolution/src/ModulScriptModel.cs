using System;
using ScriptSolution.Config;
using ScriptSolution.Model;
using ScriptSolution.Model.Interfaces;
using BelbeNor;
using BelbeNor.Config;
using BelbeNor.Table;

namespace ScriptSolution;
/// <summary>
/// Turns strategy script requests into commands for the robot model. Each public method fills one
/// parameter object and raises it through Brm's script event. Methods that close a position first
/// check its side and send nothing when the side does not match.
/// </summary>
public class ModulScriptModel : Script
{
    /// <summary>
    /// Holds the command most recently built. Every request method replaces it before raising the
    /// event, so it is valid only for the duration of that call.
    /// </summary>
    private InnerClassForTranslateParam _innerClass;

    public BaseRobotModel RobotModel { get; set; }

    /// <summary>
    /// Отправить сигнал модели
    /// </summary>
    private void SendSignalModel()
    {
        // Raises the current command on Brm's script event and passes Brm along with it. Callers
        // must assign _innerClass first, otherwise the previous command is sent again.
        Brm.EventBaseScript.Raise_OnSomething(_innerClass, Brm);
    }

    /// <summary>
    /// Удаление стоп-заявки 
    /// </summary>
    /// <param name="stopOrder"></param>
    public void KillStopOrder(IStop stopOrder)
    {
        // The kill time is stamped with server time on the stop order itself before the command is
        // raised, so handlers of the event already see it set.
        stopOrder.DateTimeKill = Service.ServerTime;
        _innerClass = new InnerClassForTranslateParam
        {
            TypeCommand = Cfg.EnumTypeCommand.KillStopOrder,
            StopOrder = stopOrder
        };
        // Raised directly rather than through SendSignalModel, but the effect is the same: the
        // command just built is passed to Brm.
        Brm.EventBaseScript.Raise_OnSomething(_innerClass, Brm);
    }

    /// <summary>
    /// Удаление ордера
    /// </summary>
    /// <param name="order"></param>
    public void KillOrder(IOrders order)
    {
        // As with stop orders, the order is stamped with server time before the kill command goes
        // out.
        order.DateTimeKill = Service.ServerTime;
        _innerClass = new InnerClassForTranslateParam
        {
            TypeCommand = Cfg.EnumTypeCommand.KillOrder,
            Order = order
        };
        Brm.EventBaseScript.Raise_OnSomething(_innerClass, Brm);
    }

    /// <summary>
    /// Лонг по рынку
    /// 
    /// </summary>
    /// <param name="bar"></param>
    /// <param name="lot"></param>
    /// <param name="comment"></param>
    /// <param name="clientCode"></param>
    /// <param name="account"></param>
    /// <param name="symbol"></param>
    public void BuyAtMarket(int bar, double lot, string comment, string clientCode, string account, IFinInfoInstrument symbol)
    {
        // For market entries the price comes from PriceForOrders with both flags true, not from
        // the caller. Lot is rounded to CfgBelbeNor.RoundTo decimal places. Math.Round uses
        // round-half-to-even, so with RoundTo = 2 a lot of 0.125 becomes 0.12.
        _innerClass = new InnerClassForTranslateParam
        {
            OrderPrice = PriceForOrders(bar, symbol.Symbol, symbol.ClassCode, true, true),


            Symbol = symbol.Symbol,
            ClassCode = symbol.ClassCode,
            TypeCommand = Cfg.EnumTypeCommand.BuyAtMarket,
            Lot = Math.Round(lot, CfgBelbeNor.RoundTo),
            Signal = comment,
            ClientCode = clientCode,
            Account = account,
            Direction = EnumDirectionPosition.OpenLong,

            Operation = EnumOperation.Buy,

        };
        SendSignalModel();
    }

    /// <summary>
    /// Шорт по рынку
    /// 
    /// </summary>
    /// <param name="bar"></param>
    /// <param name="lot"></param>
    /// <param name="comment"></param>
    /// <param name="clientCode"></param>
    /// <param name="account"></param>
    /// <param name="symbol"></param>
    public void ShortAtMarket(int bar, double lot, string comment, string clientCode, string account, IFinInfoInstrument symbol)
    {
        // Same as the market long, but with Sell and Short, and the price again comes from
        // PriceForOrders with both flags true.
        _innerClass = new InnerClassForTranslateParam
        {
            OrderPrice = PriceForOrders(bar, symbol.Symbol, symbol.ClassCode, true, true),


            Symbol = symbol.Symbol,
            ClassCode = symbol.ClassCode,
            TypeCommand = Cfg.EnumTypeCommand.ShortAtMarket,
            Lot = Math.Round(lot, CfgBelbeNor.RoundTo),
            Signal = comment,
            ClientCode = clientCode,
            Account = account,
            Direction = EnumDirectionPosition.OpenShort,

            Operation = EnumOperation.Sell,

        };
        SendSignalModel();
    }


    /// <summary>
    /// Лонг по лимиту
    /// 
    /// </summary>
    /// <param name="bar"></param>
    /// <param name="price"></param>
    /// <param name="lot"></param>
    /// <param name="comment"></param>
    /// <param name="clientCode"></param>
    /// <param name="account"></param>
    /// <param name="symbol"></param>
    public void BuyAtLimit(int bar, double price, double lot, string comment, string clientCode, string account, IFinInfoInstrument symbol)
    {
        // A limit entry sends the caller's price unchanged; only the lot is rounded. No bar is
        // stored on this command.
        _innerClass = new InnerClassForTranslateParam
        {
            Symbol = symbol.Symbol,
            ClassCode = symbol.ClassCode,
            TypeCommand = Cfg.EnumTypeCommand.BuyAtLimit,
            OrderPrice = price,
            Lot = Math.Round(lot, CfgBelbeNor.RoundTo),
            Signal = comment,
            ClientCode = clientCode,
            Account = account,
            Direction = EnumDirectionPosition.OpenLong,

            Operation = EnumOperation.Buy,

        };
        SendSignalModel();
    }

    /// <summary>
    /// Шорт по лимиту
    /// 
    /// </summary>
    /// <param name="bar"></param>
    /// <param name="price"></param>
    /// <param name="lot"></param>
    /// <param name="comment"></param>
    /// <param name="clientCode"></param>
    /// <param name="account"></param>
    /// <param name="symbol"></param>
    public void ShortAtLimit(int bar, double price, double lot, string comment, string clientCode, string account, IFinInfoInstrument symbol)
    {
        // Short counterpart of the limit long: the price is passed as given and the lot is rounded
        // to RoundTo places.
        _innerClass = new InnerClassForTranslateParam
        {
            Symbol = symbol.Symbol,
            ClassCode = symbol.ClassCode,
            TypeCommand = Cfg.EnumTypeCommand.ShortAtLimit,
            OrderPrice = price,
            Lot = Math.Round(lot, CfgBelbeNor.RoundTo),
            Signal = comment,
            ClientCode = clientCode,
            Account = account,
            Direction = EnumDirectionPosition.OpenShort,

            Operation = EnumOperation.Sell,


        };
        SendSignalModel();
    }

    /// <summary>
    /// Покрыть шорт по рынку 
    /// </summary>
    /// <param name="bar"></param>
    /// <param name="pos"></param>
    /// <param name="lot"></param>
    /// <param name="comment"></param>

    public void CoverAtMarket(int bar, IPosition pos, double lot, string comment)
    {

        // Only a short position can be covered. For a long position this call sends nothing and
        // gives no signal to the caller.
        if (pos.IsShort)
        {
            // The symbol and class code are taken from the position, not passed in. Both
            // PriceForOrders flags are true here, unlike the covers that take isPart, which pass
            // false as the last flag.
            _innerClass = new InnerClassForTranslateParam
            {
                Lot = Math.Round(lot, CfgBelbeNor.RoundTo),
                OrderPrice = PriceForOrders(bar, pos.Symbol, pos.ClassCode, true, true),
                Pos = pos,
                Bar = bar,
                TypeCommand = Cfg.EnumTypeCommand.CoverAtMarket,
                Signal = comment,
                Direction = EnumDirectionPosition.CloseShort,

                Operation = EnumOperation.Buy,

            };
            SendSignalModel();
        }
    }
   

    /// <summary>
    /// Лонг по рынку
    /// 
    /// </summary>
    /// <param name="bar"></param>
    /// <param name="lot"></param>
    /// <param name="comment"></param>
    /// <param name="clientCode"></param>
    /// <param name="account"></param>
    /// <param name="symbol"></param>
    /// <param name="isPart"></param>
    public void BuyAtMarket(int bar, double lot, string comment, string clientCode, string account, IFinInfoInstrument symbol, bool isPart)
    {
        // Same as the shorter BuyAtMarket, except that Part records whether this entry is a
        // partial one.
        _innerClass = new InnerClassForTranslateParam
        {
            OrderPrice = PriceForOrders(bar, symbol.Symbol, symbol.ClassCode, true, true),


            Symbol = symbol.Symbol,
            ClassCode = symbol.ClassCode,
            TypeCommand = Cfg.EnumTypeCommand.BuyAtMarket,
            Lot = Math.Round(lot, CfgBelbeNor.RoundTo),
            Signal = comment,
            ClientCode = clientCode,
            Account = account,
            Direction = EnumDirectionPosition.OpenLong,

            Operation = EnumOperation.Buy,

            Part = isPart
        };
        SendSignalModel();
    }



    /// <summary>
    /// Лонг по лимиту
    /// 
    /// </summary>
    /// <param name="bar"></param>
    /// <param name="price"></param>
    /// <param name="lot"></param>
    /// <param name="comment"></param>
    /// <param name="clientCode"></param>
    /// <param name="account"></param>
    /// <param name="symbol"></param>
    /// <param name="isPart"></param>
    public void BuyAtLimit(int bar, double price, double lot, string comment, string clientCode, string account, IFinInfoInstrument symbol, bool isPart)
    {
        // Unlike the overload without isPart, this one also stores the bar on the command.
        _innerClass = new InnerClassForTranslateParam
        {
            Symbol = symbol.Symbol,
            ClassCode = symbol.ClassCode,
            Bar = bar,
            TypeCommand = Cfg.EnumTypeCommand.BuyAtLimit,
            OrderPrice = price,
            Lot = Math.Round(lot, CfgBelbeNor.RoundTo),
            Signal = comment,
            ClientCode = clientCode,
            Account = account,
            Direction = EnumDirectionPosition.OpenLong,

            Operation = EnumOperation.Buy,


            Part = isPart
        };
        SendSignalModel();
    }



    /// <summary>
    /// Продать по рынку
    /// 
    /// </summary>
    /// <param name="bar"></param>
    /// <param name="pos"></param>
    /// <param name="comment"></param>
    /// <param name="lot"></param>
    /// <param name="isPart"></param>
    public void SellAtMarket(int bar, IPosition pos, string comment, double lot, bool isPart)
    {

        // Only a long position can be sold. For a short position nothing is sent.
        if (pos.IsLong)
        {
            // The last PriceForOrders flag is false here, whereas market entries pass true. The
            // lot is rounded the same way as in the entries.
            _innerClass = new InnerClassForTranslateParam
            {
                Lot = Math.Round(lot, CfgBelbeNor.RoundTo),
                OrderPrice = PriceForOrders(bar, pos.Symbol, pos.ClassCode, true, false),
                Pos = pos, 
                Bar = bar,
                TypeCommand = Cfg.EnumTypeCommand.SellAtMarket,
                Signal = comment,
                Direction = EnumDirectionPosition.CloseLong,

                Operation = EnumOperation.Sell,

                Part = isPart
            };
            SendSignalModel();
        }
    }

    /// <summary>
    /// Продать по рынку
    /// 
    /// </summary>
    /// <param name="bar"></param>
    /// <param name="pos"></param>
    /// <param name="comment"></param>
    /// <param name="lot"></param>
    /// <param name="clientCode"></param>
    /// <param name="account"></param>
    /// <param name="isPart"></param>
    public void SellAtMarket(int bar, IPosition pos, string comment, double lot, string clientCode, string account, bool isPart)
    {

        // Same as the previous SellAtMarket, but also carries the client code and account for this
        // command.
        if (pos.IsLong)
        {
            _innerClass = new InnerClassForTranslateParam
            {
                Lot = Math.Round(lot, CfgBelbeNor.RoundTo),
                OrderPrice = PriceForOrders(bar, pos.Symbol, pos.ClassCode, true, false),
                Pos = pos,
                Bar = bar,
                TypeCommand = Cfg.EnumTypeCommand.SellAtMarket,
                Signal = comment,
                Direction = EnumDirectionPosition.CloseLong,

                Operation = EnumOperation.Sell,

                Part = isPart,
                ClientCode = clientCode, 
                Account = account

            };
            SendSignalModel();
        }
    }

    

    /// <summary>
    /// Продать по цене выше
    /// 
    /// </summary>
    /// <param name="bar"></param>
    /// <param name="pos"></param>
    /// <param name="price"></param>
    /// <param name="comment"></param>
    /// <param name="lot"></param>
    /// <param name="isPart"></param>
    public void SellAtProfit(int bar, IPosition pos, double price, string comment, double lot, bool isPart)
    {
        // A profit exit sends the caller's price unchanged and only applies to long positions.
        // Otherwise the call does nothing.
        if (pos.IsLong)
        {
            _innerClass = new InnerClassForTranslateParam
            {
                Lot = Math.Round(lot, CfgBelbeNor.RoundTo),
                Pos = pos, 
                Bar = bar,
                TypeCommand = Cfg.EnumTypeCommand.SellAtProfit,
                OrderPrice = price,
                Signal = comment,
                Direction = EnumDirectionPosition.CloseLong,

                Operation = EnumOperation.Sell,

                Part = isPart
            };
            SendSignalModel();
        }
    }

    /// <summary>
    /// Продать по цене выше
    /// 
    /// </summary>
    /// <param name="bar"></param>
    /// <param name="pos"></param>
    /// <param name="price"></param>
    /// <param name="comment"></param>
    /// <param name="lot"></param>
    /// <param name="clientCode"></param>
    /// <param name="account"></param>
    /// <param name="isPart"></param>
    public void SellAtProfit(int bar, IPosition pos, double price, string comment, double lot, string clientCode, string account, bool isPart)
    {
        // Overload that adds client code and account. The long-only check is the same, so for a
        // short position nothing is sent.
        if (pos.IsLong)
        {
            _innerClass = new InnerClassForTranslateParam
            {
                Lot = Math.Round(lot, CfgBelbeNor.RoundTo),
                Pos = pos,
                Bar = bar,
                TypeCommand = Cfg.EnumTypeCommand.SellAtProfit,
                OrderPrice = price,
                Signal = comment,
                Direction = EnumDirectionPosition.CloseLong,

     
                Operation = EnumOperation.Sell,

                Part = isPart,
                ClientCode = clientCode,
                Account = account
            };
            SendSignalModel();
        }
    }

    /// <summary>
    /// Шорт по рынку
    /// 
    /// </summary>
    /// <param name="bar"></param>
    /// <param name="lot"></param>
    /// <param name="comment"></param>
    /// <param name="clientCode"></param>
    /// <param name="account"></param>
    /// <param name="symbol"></param>
    /// <param name="isPart"></param>
    public void ShortAtMarket(int bar, double lot, string comment, string clientCode, string account, IFinInfoInstrument symbol, bool isPart)
    {
        // Partial-aware variant of ShortAtMarket. The price comes from PriceForOrders with both
        // flags true.
        _innerClass = new InnerClassForTranslateParam
        {
            OrderPrice = PriceForOrders(bar, symbol.Symbol, symbol.ClassCode, true, true),


            Symbol = symbol.Symbol,
            ClassCode = symbol.ClassCode,
            TypeCommand = Cfg.EnumTypeCommand.ShortAtMarket,
            Lot = Math.Round(lot, CfgBelbeNor.RoundTo),
            Signal = comment,
            ClientCode = clientCode,
            Account = account,
            Direction = EnumDirectionPosition.OpenShort,

            Operation = EnumOperation.Sell,


            Part = isPart
        };
        SendSignalModel();
    }



    /// <summary>
    /// Шорт по лимиту
    /// 
    /// </summary>
    /// <param name="bar"></param>
    /// <param name="price"></param>
    /// <param name="lot"></param>
    /// <param name="comment"></param>
    /// <param name="clientCode"></param>
    /// <param name="account"></param>
    /// <param name="symbol"></param>
    /// <param name="isPart"></param>
    public void ShortAtLimit(int bar, double price, double lot, string comment, string clientCode, string account, IFinInfoInstrument symbol, bool isPart)
    {
        // Partial-aware variant of ShortAtLimit. It also stores the bar, which the overload
        // without isPart does not.
        _innerClass = new InnerClassForTranslateParam
        {
            Symbol = symbol.Symbol,
            ClassCode = symbol.ClassCode,
            Bar = bar,
            TypeCommand = Cfg.EnumTypeCommand.ShortAtLimit,
            OrderPrice = price,
            Lot = Math.Round(lot, CfgBelbeNor.RoundTo),
            Signal = comment,
            ClientCode = clientCode,
            Account = account,
            Direction = EnumDirectionPosition.OpenShort,

            Operation = EnumOperation.Sell,

            Part = isPart
        };
        SendSignalModel();
    }

    /// <summary>
    /// Покрыть шорт по рынку
    /// 
    /// </summary>
    /// <param name="bar"></param>
    /// <param name="pos"></param>
    /// <param name="comment"></param>
    /// <param name="lot"></param>
    /// <param name="isPart"></param>
    public void CoverAtMarket(int bar, IPosition pos, string comment, double lot, bool isPart)
    {

        // Only a short position can be covered. For a long position nothing is sent.
        if (pos.IsShort)
        {
            // Here the last PriceForOrders flag is false, whereas the cover overload without
            // isPart passes true.
            _innerClass = new InnerClassForTranslateParam
            {
                Lot = Math.Round(lot, CfgBelbeNor.RoundTo),
                OrderPrice = PriceForOrders(bar, pos.Symbol, pos.ClassCode, true, false),
                Pos = pos,
                Bar = bar,
                TypeCommand = Cfg.EnumTypeCommand.CoverAtMarket,
                Signal = comment,
                Direction = EnumDirectionPosition.CloseShort,

                Operation = EnumOperation.Buy,

                Part = isPart
            };
            SendSignalModel();
        }
    }

    /// <summary>
    /// Покрыть шорт по рынку
    /// 
    /// </summary>
    /// <param name="bar"></param>
    /// <param name="pos"></param>
    /// <param name="comment"></param>
    /// <param name="lot"></param>
    /// <param name="clientCode"></param>
    /// <param name="account"></param>
    /// <param name="isPart"></param>
    public void CoverAtMarket(int bar, IPosition pos, string comment, double lot, string clientCode, string account, bool isPart)
    {

        // Same as the previous cover, but also carries the client code and account.
        if (pos.IsShort)
        {
            _innerClass = new InnerClassForTranslateParam
            {
                Lot = Math.Round(lot, CfgBelbeNor.RoundTo),
                OrderPrice = PriceForOrders(bar, pos.Symbol, pos.ClassCode, true, false),
                Pos = pos,
                Bar = bar,
                TypeCommand = Cfg.EnumTypeCommand.CoverAtMarket,
                Signal = comment,
                Direction = EnumDirectionPosition.CloseShort,

                Operation = EnumOperation.Buy,

                Part = isPart,
                ClientCode = clientCode, 
                Account = account
            };
            SendSignalModel();
        }
    }

    

    /// <summary>
    /// Покрыть шорт по цене выше
    /// 
    /// </summary>
    /// <param name="bar"></param>
    /// <param name="pos"></param>
    /// <param name="price"></param>
    /// <param name="comment"></param>
    /// <param name="lot"></param>
    /// <param name="isPart"></param>
    public void CoverAtProfit(int bar, IPosition pos, double price, string comment, double lot, bool isPart)
    {
        // A profit cover sends the caller's price unchanged and only applies to short positions.
        if (pos.IsShort)
        {
            _innerClass = new InnerClassForTranslateParam
            {
                Lot = Math.Round(lot, CfgBelbeNor.RoundTo),
                Pos = pos, 
                Bar = bar,
                TypeCommand = Cfg.EnumTypeCommand.CoverAtProfit,
                OrderPrice = price,
                Signal = comment,
                Direction = EnumDirectionPosition.CloseShort,

                Operation = EnumOperation.Buy,

                Part = isPart
            };
            SendSignalModel();
        }
    }

    /// <summary>
    /// Покрыть шорт по цене выше
    /// 
    /// </summary>
    /// <param name="bar"></param>
    /// <param name="pos"></param>
    /// <param name="price"></param>
    /// <param name="comment"></param>
    /// <param name="lot"></param>
    /// <param name="clientCode"></param>
    /// <param name="account"></param>
    /// <param name="isPart"></param>
    public void CoverAtProfit(int bar, IPosition pos, double price, string comment, double lot, string clientCode, string account, bool isPart)
    {
        // Overload that adds client code and account. For a long position nothing is sent.
        if (pos.IsShort)
        {
            _innerClass = new InnerClassForTranslateParam
            {
                Lot = Math.Round(lot, CfgBelbeNor.RoundTo),
                Pos = pos, 
                Bar = bar,
                TypeCommand = Cfg.EnumTypeCommand.CoverAtProfit,
                OrderPrice = price,
                Signal = comment,
                Direction = EnumDirectionPosition.CloseShort,

                Operation = EnumOperation.Buy,

                Part = isPart,
                ClientCode = clientCode, 
                Account = account
            };
            SendSignalModel();
        }
    }
}
