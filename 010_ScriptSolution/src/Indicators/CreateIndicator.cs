/*
 * Turns an indicator identifier, given either as a Script.EnumIndicators value or as that value's
 * name, into a new instance of the matching indicator class, exposed through param. After choosing
 * the class, both constructors store addName and call PreInit with the pane, so the new indicator
 * has already run its Init when construction ends. The two constructors hold the same mapping and
 * must be kept in step with each other and with the XmlInclude list on AbstractIndicators.
 */
using ScriptSolution.Indicators.Model;
using ScriptSolution.Model.Interfaces;

namespace ScriptSolution.Indicators
{
    public class CreateIndicator
    {
        /// <summary>
        /// Holds the created indicator. When no branch matched, it stays null and the constructor
        /// throws before returning.
        /// </summary>
        public AbstractIndicators param { get; set; }
        /// <summary>
        /// Each test is a separate if rather than an else-if chain, so every comparison runs. If
        /// more than one ever matched, the last assignment would win.
        /// </summary>
        public CreateIndicator(Script.EnumIndicators name, int pane, string addName)
        {
            // Most enum members map to a class named Indi plus the member name. MovingAvarage,
            // Alligator and PriceChannel map to classes of the same name, and Rsi, BollinderBands
            // and MFI map to IndiRsiQuik, IndiBollingerBands and IndiMoneyFlowIndex.
            if (name == Script.EnumIndicators.MovingAvarage)
            {
                param = new MovingAvarage();
            }
            if (name == Script.EnumIndicators.Alligator)
            {
                param = new Alligator();
            }
            if (name == Script.EnumIndicators.PriceChannel)
            {
                param = new PriceChannel();
            }
            if (name == Script.EnumIndicators.Ama)
            {
                param = new IndiAma();
            }
            if (name == Script.EnumIndicators.ParabolicSar)
            {
                param = new IndiParabolicSar();
            }
            if (name == Script.EnumIndicators.Stochastic)
            {
                param = new IndiStochastic();
            }
            if (name == Script.EnumIndicators.Fractals)
            {
                param = new IndiFractals();
            }
            if (name == Script.EnumIndicators.FractalsDotted)
            {
                param = new IndiFractalsDotted();
            }
            if (name == Script.EnumIndicators.Ichimoku)
            {
                param = new IndiIchimoku();
            }
            if (name == Script.EnumIndicators.Macd)
            {
                param = new IndiMacd();
            }
            if (name == Script.EnumIndicators.Osma)
            {
                param = new IndiOsma();
            }
            if (name == Script.EnumIndicators.Atr)
            {
                param = new IndiAtr();
            }
            if (name == Script.EnumIndicators.Rsi)
            {
                param = new IndiRsiQuik();
            }
            if (name == Script.EnumIndicators.WilliamsPercentsR)
            {
                param = new IndiWilliamsPercentsR();
            }
            if (name == Script.EnumIndicators.Cci)
            {
                param = new IndiCci();
            }
            if (name == Script.EnumIndicators.BollinderBands)
            {
                param = new IndiBollingerBands();
            }
            if (name == Script.EnumIndicators.Ao)
            {
                param = new IndiAo();
            }
            if (name == Script.EnumIndicators.Ac)
            {
                param = new IndiAc();
            }
            if (name == Script.EnumIndicators.Trix)
            {
                param = new IndiTrix();
            }
            if (name == Script.EnumIndicators.Adx)
            {
                param = new IndiAdx();
            }
            if (name == Script.EnumIndicators.Adx2)
            {
                param = new IndiAdx2();
            }
            if (name == Script.EnumIndicators.DiPlus)
            {
                param = new IndiDiPlus();
            }
            if (name == Script.EnumIndicators.Ad)
            {
                param = new IndiAd();
            }
            if (name == Script.EnumIndicators.VolBuySell)
            {
                param = new IndiVolBuySell();
            }
            if (name == Script.EnumIndicators.ChaikinOscillator)
            {
                param = new IndiChaikinOscillator();
            }
            if (name == Script.EnumIndicators.ChaikinVolatility)
            {
                param = new IndiChaikinVolatility();
            }
            if (name == Script.EnumIndicators.Volume)
            {
                param = new IndiVolume();
            }
            if (name == Script.EnumIndicators.CumulVolume)
            {
                param = new IndiCumulVolume();
            }
            if (name == Script.EnumIndicators.Pivot)
            {
                param = new IndiPivot();
            }
            if (name == Script.EnumIndicators.Momentum)
            {
                param = new IndiMomentum();
            }
            if (name == Script.EnumIndicators.MFI)
            {
                param = new IndiMoneyFlowIndex();
            }
            if (name == Script.EnumIndicators.Vwap)
            {
                param = new IndiVwap();
            }
            if (name == Script.EnumIndicators.Envelopes)
            {
                param = new IndiEnvelopes();
            }
            if (name == Script.EnumIndicators.BullsPower)
            {
                param = new IndiBullsPower();
            }
            if (name == Script.EnumIndicators.BearsPower)
            {
                param = new IndiBearsPower();
            }
            if (name == Script.EnumIndicators.RVI)
            {
                param = new IndiRvi();
            }
            if (name == Script.EnumIndicators.ROC)
            {
                param = new IndiRoc();
            }
            // An identifier that matched no branch leaves param null, so this line throws
            // NullReferenceException and no indicator is produced.
            param.AddName = addName;
            // AddName is set first so Init, reached through PreInit, can use it. The pane becomes
            // the indicator's PlotPane and SizePane starts at 100.
            param.PreInit(pane);
        }
        /// <summary>
        /// String form of the same mapping: name is compared with each enum member's ToString,
        /// which yields the member name, using ordinal case-sensitive equality. "Rsi" matches, but
        /// "rsi", " Rsi" or the member's numeric value written as text do not.
        /// </summary>
        public CreateIndicator(string name, int pane, string addName)
        {
            // A null name equals no member and ends in the same NullReferenceException at the
            // AddName assignment below.
            if (name == Script.EnumIndicators.MovingAvarage.ToString())
            {
                param = new MovingAvarage();
            }
            if (name == Script.EnumIndicators.Alligator.ToString())
            {
                param = new Alligator();
            }
            if (name == Script.EnumIndicators.PriceChannel.ToString())
            {
                param = new PriceChannel();
            }
            if (name == Script.EnumIndicators.Ama.ToString())
            {
                param = new IndiAma();
            }
            if (name == Script.EnumIndicators.ParabolicSar.ToString())
            {
                param = new IndiParabolicSar();
            }
            if (name == Script.EnumIndicators.Stochastic.ToString())
            {
                param = new IndiStochastic();
            }
            if (name == Script.EnumIndicators.Fractals.ToString())
            {
                param = new IndiFractals();
            }
            if (name == Script.EnumIndicators.FractalsDotted.ToString())
            {
                param = new IndiFractalsDotted();
            }
            if (name == Script.EnumIndicators.Ichimoku.ToString())
            {
                param = new IndiIchimoku();
            }
            if (name == Script.EnumIndicators.Macd.ToString())
            {
                param = new IndiMacd();
            }
            if (name == Script.EnumIndicators.Osma.ToString())
            {
                param = new IndiOsma();
            }
            if (name == Script.EnumIndicators.Atr.ToString())
            {
                param = new IndiAtr();
            }
            // Names must use the enum spelling, not the class name: "Rsi" builds IndiRsiQuik,
            // while the string "IndiRsiQuik" matches nothing; the same holds for "BollinderBands"
            // and "MFI".
            if (name == Script.EnumIndicators.Rsi.ToString())
            {
                param = new IndiRsiQuik();
            }
            if (name == Script.EnumIndicators.WilliamsPercentsR.ToString())
            {
                param = new IndiWilliamsPercentsR();
            }
            if (name == Script.EnumIndicators.Cci.ToString())
            {
                param = new IndiCci();
            }
            if (name == Script.EnumIndicators.BollinderBands.ToString())
            {
                param = new IndiBollingerBands();
            }
            if (name == Script.EnumIndicators.Ao.ToString())
            {
                param = new IndiAo();
            }
            if (name == Script.EnumIndicators.Ac.ToString())
            {
                param = new IndiAc();
            }
            if (name == Script.EnumIndicators.Trix.ToString())
            {
                param = new IndiTrix();
            }
            if (name == Script.EnumIndicators.Adx.ToString())
            {
                param = new IndiAdx();
            }
            if (name == Script.EnumIndicators.Adx2.ToString())
            {
                param = new IndiAdx2();
            }
            if (name == Script.EnumIndicators.DiPlus.ToString())
            {
                param = new IndiDiPlus();
            }
            if (name == Script.EnumIndicators.Ad.ToString())
            {
                param = new IndiAd();
            }
            if (name == Script.EnumIndicators.VolBuySell.ToString())
            {
                param = new IndiVolBuySell();
            }
            if (name == Script.EnumIndicators.ChaikinOscillator.ToString())
            {
                param = new IndiChaikinOscillator();
            }
            if (name == Script.EnumIndicators.ChaikinVolatility.ToString())
            {
                param = new IndiChaikinVolatility();
            }
            if (name == Script.EnumIndicators.Volume.ToString())
            {
                param = new IndiVolume();
            }
            if (name == Script.EnumIndicators.CumulVolume.ToString())
            {
                param = new IndiCumulVolume();
            }
            if (name == Script.EnumIndicators.Pivot.ToString())
            {
                param = new IndiPivot();
            }
            if (name == Script.EnumIndicators.Momentum.ToString())
            {
                param = new IndiMomentum();
            }
            if (name == Script.EnumIndicators.MFI.ToString())
            {
                param = new IndiMoneyFlowIndex();
            }
            if (name == Script.EnumIndicators.Vwap.ToString())
            {
                param = new IndiVwap();
            }
            if (name == Script.EnumIndicators.Envelopes.ToString())
            {
                param = new IndiEnvelopes();
            }
            if (name == Script.EnumIndicators.BullsPower.ToString())
            {
                param = new IndiBullsPower();
            }
            if (name == Script.EnumIndicators.BearsPower.ToString())
            {
                param = new IndiBearsPower();
            }
            if (name == Script.EnumIndicators.RVI.ToString())
            {
                param = new IndiRvi();
            }
            if (name == Script.EnumIndicators.ROC.ToString())
            {
                param = new IndiRoc();
            }
            // Same finishing steps as the enum constructor, with the same failure when nothing
            // matched.
            param.AddName = addName;
            param.PreInit(pane);
        }
    }
}
