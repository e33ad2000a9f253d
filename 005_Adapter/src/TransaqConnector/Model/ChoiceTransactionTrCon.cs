/*
 * Turns one transaction request into a Transaq command string. It reads the request's TypeOrder
 * and calls the matching command builder on term.DataProvider.TransaqCommand. New orders, order
 * cancels, stop-order cancels and the three stop or take-profit types each lead to one builder
 * call. Any other type leaves the result empty.
 */
using Adapter.Model;
using BelbeNor;
using BelbeNor.Config;

namespace Adapter.TransaqConnector.Model
{
    class ChoiceTransactionTrCon
    {
        /// <summary>
        /// Which fields of paramOfTransaction are read depends on TypeOrder. The checks are
        /// separate if statements rather than else-if, so every one of them is evaluated.
        /// </summary>
        public string GetTrasaction(TransaqConnectorClass term, ParamOfTransactionModel paramOfTransaction)
        {
            // This empty string is what gets returned when TypeOrder matches none of the handled
            // cases.
            string transaction = "";

            if (paramOfTransaction.TypeOrder == EnumTypeTransaction.NewOrder)
            { //команда для отправки заявки
                // The two branches differ only in the second boolean argument: it is true for any
                // class code except "FUT", and the ordinal, case-sensitive comparison sends only
                // an exact "FUT" to the false branch. With RoundTo set to 2, a quantity of 10.456
                // is sent as 10.46.
                if (paramOfTransaction.ClassCode != "FUT") 
                    transaction = term.DataProvider.TransaqCommand.NewOrderBoardSeccode(paramOfTransaction.IsMarketOrder, true, 0, paramOfTransaction.ClassCode, paramOfTransaction.Symbol, paramOfTransaction.ClientCode, System.Math.Round(paramOfTransaction.Quantity, CfgBelbeNor.RoundTo), paramOfTransaction.Price, paramOfTransaction.Operation == EnumOperation.Buy ? 'B' : 'S', "", paramOfTransaction.IsUnion);
                else
                    transaction = term.DataProvider.TransaqCommand.NewOrderBoardSeccode(paramOfTransaction.IsMarketOrder, false, 0, paramOfTransaction.ClassCode, paramOfTransaction.Symbol, paramOfTransaction.ClientCode, System.Math.Round(paramOfTransaction.Quantity, CfgBelbeNor.RoundTo), paramOfTransaction.Price, paramOfTransaction.Operation == EnumOperation.Buy ? 'B' : 'S', "", paramOfTransaction.IsUnion);
            }
            if (paramOfTransaction.TypeOrder == EnumTypeTransaction.KillOrder)
            {
                // Only OrderIdForKill is passed; no other field of the request is used for a
                // cancel.
                transaction = term.DataProvider.TransaqCommand.CancelOrder(paramOfTransaction.OrderIdForKill);
            }
            if (paramOfTransaction.TypeOrder == EnumTypeTransaction.KillStopOrder)
            {
                // Stop orders are cancelled through their own builder, using StopOrderIdForKill
                // rather than OrderIdForKill.
                transaction = term.DataProvider.TransaqCommand.CancelStopOrder(paramOfTransaction.StopOrderIdForKill);
            }

            // The type itself is not passed to the builder, so these three types yield the same
            // command when the other fields are equal.
            if(paramOfTransaction.TypeOrder == EnumTypeTransaction.TrallingProfit ||
                paramOfTransaction.TypeOrder == EnumTypeTransaction.StopLimitAndtralling ||
                paramOfTransaction.TypeOrder == EnumTypeTransaction.StopLimit)
            {
                // Получаем параметры тейк-профита:
                // Цена тейк-профита:
                string valueForTakeProfitPrice = paramOfTransaction.TrallingprofitPrice.ToString();
                // Защитный спред:
                string valueForTakeProfitProfiotstup = paramOfTransaction.TrallingProfiotstup.ToString();
                // Текущий спред:
                string valueForTakeProfitSpred = System.Math.Abs(paramOfTransaction.TrallingProfitSpred).ToString();

                // Добавляем в защитный спред тейк-профита значок процента (%), если это значение выражено в процентах:
                if (paramOfTransaction.TrallingProfiotstupUnits == EnumTypeChange.Percents)
                    valueForTakeProfitProfiotstup += "%";

                // Добавляем в текущий спред тейк-профита значок процента (%), если это значение выражено в процентах:
                if (paramOfTransaction.TrallingProfitSpredUnits == EnumTypeChange.Percents)
                    valueForTakeProfitSpred += "%";

                // Quantity is rounded to CfgBelbeNor.RoundTo digits, and any operation other than
                // Buy is sent as 'S'. A spread of -0.5 in percent units goes out as "0.5%".
                transaction = term.DataProvider.TransaqCommand.NewStopOrderBoardSeccode(
                    false,
                    true,
                    paramOfTransaction.ClassCode,
                    paramOfTransaction.Symbol,
                    paramOfTransaction.ClientCode,
                    System.Math.Round(paramOfTransaction.Quantity, CfgBelbeNor.RoundTo),
                    paramOfTransaction.Operation == EnumOperation.Buy ? 'B' : 'S',
                    "",
                    paramOfTransaction.StopPrice,
                    paramOfTransaction.StopPriceFilled,
                    valueForTakeProfitPrice,
                    valueForTakeProfitProfiotstup,
                    valueForTakeProfitSpred,
                    paramOfTransaction.IsUnion
                    );
            }

            // The caller gets whichever string the matching branch built, or the empty string.
            return transaction;
        }
    }
}
