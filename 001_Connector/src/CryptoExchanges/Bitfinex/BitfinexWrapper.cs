/*
 * Connects a terminal to the Bitfinex exchange through one REST client and one socket client. It
 * turns exchange tickers into Securities records and removes held instruments that the exchange no
 * longer lists. It forwards live trades, orders, wallet balances and positions into the terminal's
 * queues and lists, loads account snapshots and paged historical candles, and sends order
 * placement and cancellation to the right market. Public data is wired by
 * SubscribeToPublicChannels, and private data by dataflow ActionBlocks linked to the socket's
 * buffers in SubscribeToAccountUpdateAsync. Symbol names and class codes are looked up first in
 * the terminal's instrument list, which needs the terminal to be a BitfinexConnector, and
 * otherwise are parsed from the raw exchange symbol.
 */
using Adapter;
using Bitfinex.Net.Enums;
using Bitfinex.Net.Objects.Models;
using Connector.Logger;
using Connector.Logger.Models;
using CryptoCon.Bitfinex.Enums;
using CryptoCon.Bitfinex.Models;
using CryptoCon.Bybit.Enums;
using PRIVALIN.Resources;
using Newtonsoft.Json;
using BelbeNor;
using BelbeNor.Models.TimeFrameTransformModel;
using BelbeNor.Table;
using BelbeNor.Table.TableClass;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace Connector.CryptoExchanges.Bitfinex
{
    /// <summary>
    /// Each instance serves the one market type given at construction. Balances, stored user trades
    /// and history orders of the other class code are filtered out, while symbol classification
    /// still recognises both class codes.
    /// </summary>
    public class BitfinexWrapper
    {
        /// <summary>
        /// Class code text for spot instruments. It is compared with ClassCode values from the REST
        /// tickers and the instrument list, and with TypeMarket.GetClassCode(), so balances pass
        /// their filter only when that method returns exactly this text.
        /// </summary>
        public const string SPOT = "Bitfinex (Spot)";

        /// <summary>
        /// Class code text for futures instruments. Wallets of any type other than Exchange are
        /// labelled with it, and so are symbols containing "F0" when they are not in the instrument
        /// list.
        /// </summary>
        public const string FUTURES = "Bitfinex (Futures)";

        /// <summary>
        /// Socket client that owns the live-data buffers this wrapper links its ActionBlocks to. It
        /// also gets a reference back to this wrapper at construction.
        /// </summary>
        public BitfinexSocket bitfinexSocket;

        /// <summary>
        /// REST client used for tickers, account snapshots, order placement and cancellation, and
        /// candle history.
        /// </summary>
        public BitfinexRestApi bitfinexRestApi;

        /// <summary>
        /// Market this wrapper filters balances, trades and history orders by. The credential-free
        /// constructor never sets it, so it keeps the enum's default value there.
        /// </summary>
        private TypeMarket _typeMarket;

        /// <summary>
        /// Copied into the Account field of every order, deal, position and balance record built
        /// here.
        /// </summary>
        private string _key;

        /// <summary>
        /// Copied into the ClientCode field of every record built here.
        /// </summary>
        private string _secret;

        /// <summary>
        /// Destination for all produced data: ticks, orders and deals go into its queues, and
        /// balances and positions go through AddMoneyLimit and AddPosition. SymbolType and
        /// GetSymbolName cast it to BitfinexConnector.
        /// </summary>
        private AbstractTerminal _abstractTerminal;

        /// <summary>
        /// Receives user-visible notices, such as the delisting message posted by RemoveSymbol.
        /// </summary>
        private QueueMessage _queueMessage;

        /// <summary>
        /// Number of decimal places in the price step for each exchange symbol, keyed by the exact
        /// raw symbol including its leading letter. GenerateMinPriceStep turns 3 into a step of
        /// 0.001 and 0 into a step of 1. Lookup is exact and case-sensitive, so a symbol missing
        /// here gets step -1 and accuracy -1.
        /// </summary>
        private Dictionary<string, int> _accuracies = new Dictionary<string, int>
        {
            { "tBTCUSD", 0 }, { "tLTCUSD", 3 }, { "tLTCBTC", 7 }, { "tETHUSD", 1 }, { "tETHBTC", 6 }, { "tETCBTC", 7 }, { "tETCUSD", 3 }, { "tRRTUSD", 5 }, { "tZECUSD", 3 }, { "tZECBTC", 7 }, { "tXMRUSD", 2 }, { "tXMRBTC", 7 }, { "tDSHUSD", 3 }, { "tDSHBTC", 7 }, { "tBTCEUR", 0 }, { "tBTCJPY", 0 }, { "tXRPUSD", 5 }, { "tXRPBTC", 8 }, { "tIOTUSD", 5 }, { "tIOTBTC", 8 }, { "tIOTETH", 8 }, { "tEOSUSD", 5 }, { "tEOSBTC", 8 }, { "tEOSETH", 8 }, { "tOMGUSD", 4 }, { "tOMGBTC", 8 }, { "tOMGETH", 8 }, { "tNEOUSD", 4 }, { "tNEOBTC", 8 }, { "tETPUSD", 6 }, { "tQTMUSD", 4 }, { "tQTMBTC", 8 }, { "tEDOUSD", 5 }, { "tBTGUSD", 3 }, { "tBTGBTC", 8 }, { "tGNTUSD", 5 }, { "tSNTUSD", 6 }, { "tBATUSD", 5 }, { "tMNAUSD", 5 }, { "tMNABTC", 8 }, { "tFUNUSD", 7 }, { "tZRXUSD", 5 }, { "tZRXBTC", 8 }, { "tZRXETH", 8 }, { "tTRXUSD", 6 }, { "tTRXBTC", 8 }, { "tTRXETH", 8 }, { "tREPUSD", 4 }, { "tBTCGBP", 0 }, { "tETHEUR", 1 }, { "tETHJPY", 0 }, { "tETHGBP", 1 }, { "tEOSEUR", 5 }, { "tREQUSD", 6 }, { "tLRCUSD", 5 }, { "tWAXUSD", 6 }, { "tDAIUSD", 5 }, { "tDAIBTC", 8 }, { "tDAIETH", 8 }, { "tBFTUSD", 7 }, { "tANTUSD", 5 }, { "tANTBTC", 8 }, { "tANTETH", 7 }, { "tSTJUSD", 5 }, { "tXLMUSD", 6 }, { "tXLMBTC", 8 }, { "tXVGUSD", 7 }, { "tMKRUSD", 2 }, { "tKNCUSD", 5 }, { "tKNCBTC", 8 }, { "tLYMUSD", 8 }, { "tUTKUSD", 6 }, { "tVEEUSD", 7 }, { "tZCNUSD", 5 }, { "tIQXUSD", 7 }, { "tZILUSD", 6 }, { "tZILBTC", 8 }, { "tBNTUSD", 6 }, { "tXRAUSD", 7 }, { "tVETUSD", 6 }, { "tVETBTC", 8 }, { "tXTZUSD", 5 }, { "tXTZBTC", 8 }, { "tTRXEUR", 6 }, { "tMLNUSD", 3 }, { "tOMNUSD", 6 }, { "tPNKUSD", 6 }, { "tDGBUSD", 7 }, { "tBSVUSD", 3 }, { "tBSVBTC", 7 }, { "tENJUSD", 5 }, { "tRBTUSD", 0 }, { "tRBTBTC", 5 }, { "tUSTUSD", 5 }, { "tEUTEUR", 5 }, { "tEUTUSD", 4 }, { "tUDCUSD", 5 }, { "tTSDUSD", 5 }, { "tPAXUSD", 5 }, { "tPASUSD", 7 }, { "tVSYUSD", 8 }, { "tBTTUSD", 8 }, { "tBTCUST", 0 }, { "tETHUST", 1 }, { "tCLOUSD", 7 }, { "tLTCUST", 3 }, { "tEOSUST", 5 }, { "tGNOUSD", 3 }, { "tATOUSD", 4 }, { "tATOBTC", 8 }, { "tATOETH", 7 }, { "tWBTUSD", 1 }, { "tEUSUSD", 7 }, { "tLEOUSD", 4 }, { "tLEOBTC", 8 }, { "tLEOUST", 4 }, { "tLEOETH", 8 }, { "tGTXUSD", 4 }, { "tKANUSD", 7 }, { "tGTXUST", 4 }, { "tKANUST", 8 }, { "tAMPUSD", 5 }, { "tALGUSD", 5 }, { "tALGBTC", 8 }, { "tALGUST", 5 }, { "tAMPUST", 5 }, { "tDUSK:USD", 6 }, { "tDUSK:BTC", 8 }, { "tUOSUSD", 5 }, { "tUOSBTC", 8 }, { "tAMPBTC", 8 }, { "tFTTUSD", 6 }, { "tFTTUST", 8 }, { "tPAXUST", 5 }, { "tUDCUST", 5 }, { "tTSDUST", 5 }, { "tBTC:CNHT", 0 }, { "tUST:CNHT", 4 }, { "tCNH:CNHT", 5 }, { "tCHZUSD", 5 }, { "tCHZUST", 6 }, { "tXAUT:USD", 1 }, { "tXAUT:BTC", 5 }, { "tXAUT:UST", 1 }, { "tBTSE:USD", 4 }, { "tTESTBTC:TESTUSD", 0 }, { "tTESTBTC:TESTUSDT", 1 }, { "tAAABBB", 0 }, { "tDOTUSD", 4 }, { "tADAUSD", 5 }, { "tADABTC", 8 }, { "tADAUST", 5 }, { "tFETUSD", 6 }, { "tFETUST", 6 }, { "tDOTUST", 4 }, { "tLINK:USD", 4 }, { "tLINK:UST", 4 }, { "tCOMP:USD", 3 }, { "tCOMP:UST", 3 }, { "tKSMUSD", 3 }, { "tKSMUST", 3 }, { "tEGLD:USD", 3 }, { "tEGLD:UST", 3 }, { "tUNIUSD", 4 }, { "tUNIUST", 4 }, { "tBAND:USD", 5 }, { "tBAND:UST", 6 }, { "tAVAX:USD", 3 }, { "tAVAX:UST", 3 }, { "tSNXUSD", 4 }, { "tSNXUST", 4 }, { "tYFIUSD", 1 }, { "tYFIUST", 1 }, { "tBALUSD", 4 }, { "tBALUST", 4 }, { "tFILUSD", 4 }, { "tFILUST", 4 }, { "tJSTUSD", 7 }, { "tJSTBTC", 8 }, { "tJSTUST", 6 }, { "tBCHABC:USD", 8 }, { "tBCHN:USD", 2 }, { "tXDCUSD", 6 }, { "tXDCUST", 6 }, { "tPLUUSD", 4 }, { "tSUNUSD", 7 }, { "tSUNUST", 7 }, { "tEUTUST", 4 }, { "tXMRUST", 2 }, { "tXRPUST", 5 }, { "tSUSHI:USD", 4 }, { "tSUSHI:UST", 4 }, { "tDOTBTC", 8 }, { "tETH2X:USD", 2 }, { "tETH2X:UST", 2 }, { "tETH2X:ETH", 6 }, { "tAAVE:USD", 3 }, { "tAAVE:UST", 3 }, { "tXLMUST", 6 }, { "tSOLUSD", 3 }, { "tSOLUST", 3 }, { "tBEST:USD", 6 }, { "tALBT:USD", 6 }, { "tCELUSD", 8 }, { "tCELUST", 8 }, { "tSUKU:USD", 8 }, { "tSUKU:UST", 7 }, { "tBMIUSD", 7 }, { "tMOBUSD", 5 }, { "tMOBUST", 5 }, { "tNEAR:USD", 4 }, { "tNEAR:UST", 4 }, { "tBOSON:USD", 5 }, { "tBOSON:UST", 5 }, { "tLUNA:USD", 8 }, { "tLUNA:UST", 8 }, { "tICEUSD", 5 }, { "tDOGE:USD", 6 }, { "tDOGE:UST", 6 }, { "tOXYUSD", 8 }, { "tOXYUST", 6 }, { "t1INCH:USD", 5 }, { "t1INCH:UST", 5 }, { "tIDXUSD", 6 }, { "tFORTH:USD", 7 }, { "tFORTH:UST", 8 }, { "tIDXUST", 6 }, { "tCHEX:USD", 6 }, { "tQTFUSD", 4 }, { "tQTFBTC", 8 }, { "tOCEAN:USD", 5 }, { "tOCEAN:UST", 5 }, { "tPLANETS:USD", 7 }, { "tPLANETS:UST", 7 }, { "tFTMUSD", 5 }, { "tFTMUST", 5 }, { "tNEXO:USD", 5 }, { "tNEXO:BTC", 8 }, { "tNEXO:UST", 5 }, { "tVELO:USD", 8 }, { "tVELO:UST", 8 }, { "tICPUSD", 4 }, { "tICPBTC", 8 }, { "tICPUST", 4 }, { "tFCLUSD", 6 }, { "tFCLUST", 7 }, { "tTERRAUST:USD", 7 }, { "tTERRAUST:UST", 8 }, { "tMIRUSD", 5 }, { "tMIRUST", 5 }, { "tGRTUSD", 6 }, { "tGRTUST", 8 }, { "tWAVES:USD", 4 }, { "tWAVES:UST", 4 }, { "tREEF:USD", 7 }, { "tREEF:UST", 8 }, { "tBTCEUT", 0 }, { "tCHSB:USD", 5 }, { "tCHSB:BTC", 8 }, { "tCHSB:UST", 5 }, { "tXRDUSD", 6 }, { "tXRDBTC", 8 }, { "tEXOUSD", 0 }, { "tROSE:USD", 6 }, { "tROSE:UST", 6 }, { "tDOGE:BTC", 8 }, { "tETCUST", 3 }, { "tNEOUST", 4 }, { "tATOUST", 4 }, { "tXTZUST", 5 }, { "tBATUST", 5 }, { "tVETUST", 6 }, { "tTRXUST", 6 }, { "tETHEUT", 1 }, { "tEURUST", 4 }, { "tMATIC:USD", 5 }, { "tMATIC:BTC", 8 }, { "tMATIC:UST", 5 }, { "tAXSUSD", 4 }, { "tAXSUST", 4 }, { "tHMTUSD", 6 }, { "tHMTUST", 6 }, { "tDORA:USD", 4 }, { "tDORA:UST", 4 }, { "tBTC:XAUT", 4 }, { "tETH:XAUT", 5 }, { "tSOLBTC", 8 }, { "tAVAX:BTC", 8 }, { "tJASMY:USD", 7 }, { "tJASMY:UST", 7 }, { "tANCUSD", 6 }, { "tANCUST", 6 }, { "tAIXUSD", 8 }, { "tAIXUST", 8 }, { "tSHIB:USD", 8 }, { "tSHIB:UST", 8 }, { "tMIMUSD", 5 }, { "tMIMUST", 5 }, { "tQRDO:USD", 5 }, { "tQRDO:UST", 5 }, { "tBTCMIM", 0 }, { "tMKRUST", 2 }, { "tTLOS:USD", 5 }, { "tTLOS:UST", 5 }, { "tBOBA:USD", 5 }, { "tBOBA:UST", 6 }, { "tSPELL:USD", 8 }, { "tSPELL:UST", 8 }, { "tWNCG:USD", 7 }, { "tWNCG:UST", 7 }, { "tSRMUSD", 8 }, { "tSRMUST", 8 }, { "tCRVUSD", 5 }, { "tCRVUST", 5 }, { "tTHETA:USD", 5 }, { "tTHETA:UST", 5 }, { "tZMTUSD", 5 }, { "tZMTUST", 6 }, { "tWILD:USD", 5 }, { "tWILD:UST", 6 }, { "tDVFUSD", 7 }, { "tPNGUSD", 8 }, { "tKAIUSD", 7 }, { "tKAIUST", 8 }, { "tWOOUSD", 5 }, { "tWOOUST", 5 }, { "tTRADE:USD", 6 }, { "tTRADE:UST", 6 }, { "tSGBUSD", 6 }, { "tSGBUST", 6 }, { "tSXXUSD", 5 }, { "tSXXUST", 5 }, { "tCCDUSD", 7 }, { "tCCDUST", 7 }, { "tCCDBTC", 8 }, { "tGBPUST", 4 }, { "tGBPEUT", 4 }, { "tJPYUST", 7 }, { "tBMNUSD", 0 }, { "tBMNBTC", 1 }, { "tSHFT:USD", 8 }, { "tPOLC:USD", 6 }, { "tHIXUSD", 6 }, { "tSHFT:UST", 8 }, { "tPOLC:UST", 6 }, { "tHIXUST", 6 }, { "tGALA:USD", 6 }, { "tGALA:UST", 6 }, { "tAPEUSD", 4 }, { "tAPEUST", 4 }, { "tSIDUS:USD", 7 }, { "tSIDUS:UST", 7 }, { "tSENATE:USD", 6 }, { "tSENATE:UST", 6 }, { "tB2MUSD", 7 }, { "tB2MUST", 7 }, { "tSTGUSD", 5 }, { "tSTGUST", 5 }, { "tLUXO:USD", 6 }, { "tSAND:USD", 5 }, { "tSAND:UST", 5 }, { "tPOLIS:USD", 5 }, { "tPOLIS:UST", 5 }, { "tATLAS:USD", 7 }, { "tATLAS:UST", 7 }, { "tLUNA2:USD", 4 }, { "tLUNA2:UST", 5 }, { "tVRAUSD", 7 }, { "tVRAUST", 7 }, { "tRLYUSD", 7 }, { "tRLYUST", 7 }, { "tMXNT:USD", 6 }, { "tBTC:MXNT", 0 }, { "tETH:MXNT", 0 }, { "tUST:MXNT", 3 }, { "tEUT:MXNT", 3 }, { "tGXTUSD", 7 }, { "tGXTUST", 7 }, { "tCONV:USD", 8 }, { "tCONV:UST", 8 }, { "tAPENFT:USD", 8 }, { "tAPENFT:UST", 8 }, { "tFBTUSD", 4 }, { "tFBTUST", 4 }, { "tETHW:USD", 4 }, { "tSWEAT:USD", 6 }, { "tSWEAT:UST", 6 }, { "tETHW:UST", 4 }, { "tXCNUSD", 8 }, { "tXCNUST", 7 }, { "tSMRUSD", 6 }, { "tSMRUST", 6 }, { "tHECUSD", 4 }, { "tHECUST", 4 }, { "tTREEB:USD", 6 }, { "tTREEB:UST", 7 }, { "tBOOUSD", 4 }, { "tBOOUST", 4 }, { "tAPTUSD", 4 }, { "tAPTUST", 4 }, { "tBTCTRY", 0 }, { "tTRYUST", 6 }, { "tXCAD:USD", 0 }, { "tBTCF0:USTF0", 0 }, { "tETHF0:USTF0", 1 }, { "tXAUTF0:USTF0", 1 }, { "tBTCDOMF0:USTF0", 2 }, { "tTESTBTCF0:TESTUSDTF0", 0 }, { "tAMPF0:USTF0", 5 }, { "tEURF0:USTF0", 4 }, { "tGBPF0:USTF0", 4 }, { "tJPYF0:USTF0", 7 }, { "tEOSF0:USTF0", 5 }, { "tLTCF0:USTF0", 3 }, { "tDOTF0:USTF0", 4 }, { "tXAGF0:USTF0", 3 }, { "tIOTF0:USTF0", 5 }, { "tLINKF0:USTF0", 4 }, { "tUNIF0:USTF0", 4 }, { "tETHF0:BTCF0", 6 }, { "tADAF0:USTF0", 5 }, { "tXLMF0:USTF0", 6 }, { "tDOTF0:BTCF0", 8 }, { "tLTCF0:BTCF0", 7 }, { "tXAUTF0:BTCF0", 5 }, { "tDOGEF0:USTF0", 6 }, { "tSOLF0:USTF0", 3 }, { "tSUSHIF0:USTF0", 4 }, { "tFILF0:USTF0", 4 }, { "tAVAXF0:USTF0", 3 }, { "tXRPF0:USTF0", 5 }, { "tXMRF0:USTF0", 2 }, { "tXRPF0:BTCF0", 8 }, { "tALGF0:USTF0", 5 }, { "tAAVEF0:USTF0", 3 }, { "tMATICF0:USTF0", 5 }, { "tFTMF0:USTF0", 5 }, { "tEGLDF0:USTF0", 3 }, { "tAXSF0:USTF0", 4 }, { "tCOMPF0:USTF0", 3 }, { "tXTZF0:USTF0", 5 }, { "tTRXF0:USTF0", 6 }, { "tSOLF0:BTCF0", 8 }, { "tAVAXF0:BTCF0", 8 }, { "tATOF0:USTF0", 4 }, { "tSHIBF0:USTF0", 8 }, { "tOMGF0:USTF0", 4 }, { "tBTCF0:EUTF0", 0 }, { "tETHF0:EUTF0", 1 }, { "tNEOF0:USTF0", 4 }, { "tZECF0:USTF0", 3 }, { "tCRVF0:USTF0", 5 }, { "tNEARF0:USTF0", 4 }, { "tICPF0:USTF0", 4 }, { "tGALAF0:USTF0", 6 }, { "tAPEF0:USTF0", 4 }, { "tETCF0:USTF0", 3 }, { "tANCF0:USTF0", 6 }, { "tWAVESF0:USTF0", 4 }, { "tJASMYF0:USTF0", 7 }, { "tKNCF0:USTF0", 5 }, { "tSTGF0:USTF0", 5 }, { "tSANDF0:USTF0", 5 }, { "tMKRF0:USTF0", 2 }, { "tAPTF0:USTF0", 4 }, { "fUSD", 8 }, { "fGBP", 8 }, { "fEUR", 8 }, { "fBTC", 8 }, { "fLTC", 8 }, { "fETH", 8 }, { "fETC", 8 }, { "fZEC", 8 }, { "fXMR", 8 }, { "fDSH", 8 }, { "fJPY", 8 }, { "fXRP", 8 }, { "fIOT", 8 }, { "fEOS", 8 }, { "fOMG", 8 }, { "fNEO", 8 }, { "fETP", 0 }, { "fEDO", 8 }, { "fBTG", 0 }, { "fZRX", 8 }, { "fTRX", 8 }, { "fDAI", 8 }, { "fXLM", 8 }, { "fMKR", 8 }, { "fXTZ", 8 }, { "fBSV", 8 }, { "fUST", 8 }, { "fEUT", 8 }, { "fATO", 8 }, { "fLEO", 8 }, { "fALG", 8 }, { "fFTT", 3 }, { "fXAUT", 8 }, { "fTESTUSD", 7 }, { "fTESTUSDT", 7 }, { "fTESTBTC", 8 }, { "fDOT", 8 }, { "fADA", 8 }, { "fLINK", 8 }, { "fCOMP", 8 }, { "fEGLD", 8 }, { "fUNI", 8 }, { "fAVAX", 8 }, { "fYFI", 8 }, { "fFIL", 8 }, { "fBCHN", 8 }, { "fSUSHI", 8 }, { "fSOL", 7 }, { "fDOGE", 8 }, { "fFTM", 8 }, { "fMATIC", 8 }, { "fAXS", 8 }, { "fSHIB", 8 }, { "fAPE", 8 }, { "fETHW", 8 }
        };

        /// <summary>
        /// Builds both clients with the same credentials and market type. isTestServer reaches only
        /// the REST client, and the socket also receives this wrapper.
        /// </summary>
        public BitfinexWrapper(string key, string secretKey, TypeMarket typeMarket, QueueMessage queueMessage, AbstractTerminal abstractTerminal, bool isTestServer)
        {
            _abstractTerminal = abstractTerminal;

            _typeMarket = typeMarket;
            _key = key;
            _secret = secretKey;
            _queueMessage = queueMessage;

            bitfinexRestApi = new BitfinexRestApi(key, secretKey, typeMarket, queueMessage, isTestServer);
            bitfinexSocket = new BitfinexSocket(key, secretKey, typeMarket, queueMessage, abstractTerminal, this);
        }

        /// <summary>
        /// Builds both clients without credentials or market type. _key and _secret stay null, so
        /// records built afterwards carry null Account and ClientCode, and _typeMarket keeps its
        /// default.
        /// </summary>
        public BitfinexWrapper(QueueMessage queueMessage, AbstractTerminal abstractTerminal)
        {
            _abstractTerminal = abstractTerminal;

            _queueMessage = queueMessage;

            bitfinexRestApi = new BitfinexRestApi(queueMessage);
            bitfinexSocket = new BitfinexSocket(queueMessage, abstractTerminal, this);
        }

        /// <summary>
        /// For each listed name, removes the first instrument that matches both ShortName and class
        /// code, posts a delisting notice and writes a log entry. FindIndex returns only the first
        /// match, so a second entry with the same name and class code stays in the list. Names that
        /// are not found are skipped without any message.
        /// </summary>
        private void RemoveSymbol(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, IEnumerable<string> exceptedSymbols, string classCode)
        {
            foreach (var sec in exceptedSymbols)
            {
                var index = avalibleInstrumentsModels.FindIndex(x => x.ShortName == sec && x.ClassCode == classCode);

                if (index != -1)
                {
                    avalibleInstrumentsModels.RemoveAt(index);
                    _queueMessage.PostMessage($"{classCode}: {LanguageModel.GetString(LanguageBaseKeys.DelistingSymbolKey)} [{sec}]");

                    ConnectorLogger.WriteLog(new MessageModel
                    {
                        ActionName = "Delete symbol",
                        ActionTime = DateTime.UtcNow,
                        ExchangeName = classCode,
                        Message = $"Symbol: {sec}"
                    });
                }
            }
        }

        /// <summary>
        /// Removes held futures instruments that the exchange no longer returns. Example: held {A,
        /// B, C} and returned {A, C}; Except yields {B}, which is then removed. When no futures
        /// instruments are held, it returns before logging anything.
        /// </summary>
        private void CheckFutureDelistingSymbols(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, IEnumerable<string> symbols)
        {
            var existingSymbols = avalibleInstrumentsModels.Where(x => x.ClassCode == FUTURES).Select(x => x.ShortName).ToList();

            if (!existingSymbols.Any())
                return;

            // Logs the full held list before pruning, so the log records the state that the
            // comparison starts from.
            ConnectorLogger.WriteLog(new MessageModel
            {
                ActionName = "Added symbols",
                ActionTime = DateTime.UtcNow,
                ExchangeName = FUTURES,
                Message = $"Symbols ({existingSymbols.Count}): {string.Join(',', existingSymbols)}"
            });

            // Except is a set difference and also removes duplicates, so a name held twice is
            // passed to RemoveSymbol only once.
            var exceptedSymbols = existingSymbols.Except(symbols).ToList();

            if (exceptedSymbols.Any())
            {
                RemoveSymbol(avalibleInstrumentsModels, exceptedSymbols, FUTURES);
            }
        }

        /// <summary>
        /// Spot counterpart of CheckFutureDelistingSymbols, with the same early return, log entry
        /// and set difference, applied only to instruments whose class code is SPOT.
        /// </summary>
        private void CheckSpotDelistingSymbols(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, IEnumerable<string> symbols)
        {
            var existingSymbols = avalibleInstrumentsModels.Where(x => x.ClassCode == SPOT).Select(x => x.ShortName).ToList();

            if (!existingSymbols.Any())
                return;

            ConnectorLogger.WriteLog(new MessageModel
            {
                ActionName = "Added symbols",
                ActionTime = DateTime.UtcNow,
                ExchangeName = SPOT,
                Message = $"Symbols ({existingSymbols.Count}): {string.Join(',', existingSymbols)}"
            });

            var exceptedSymbols = existingSymbols.Except(symbols).ToList();

            if (exceptedSymbols.Any())
            {
                RemoveSymbol(avalibleInstrumentsModels, exceptedSymbols, SPOT);
            }
        }

        /// <summary>
        /// Получаем доступные инструменты
        /// </summary>
        /// <returns></returns>
        public async Task<IEnumerable<Securities>> GetTickersAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            // The delisting checks below receive the full REST result before the name filters in
            // the loop run. A symbol that is skipped later therefore still counts as listed and is
            // not removed from the held instruments.
            var rfsults = await bitfinexRestApi.GetTickersAsync();
            List<Securities> securities = new List<Securities>();

            // Mutates the caller's avalibleInstrumentsModels list in place. The securities
            // returned are built independently of it.
            CheckSpotDelistingSymbols(avalibleInstrumentsModels, rfsults.Where(x => x.ClassCode == SPOT).Select(x => x.ShortName));
            CheckFutureDelistingSymbols(avalibleInstrumentsModels, rfsults.Where(x => x.ClassCode == FUTURES).Select(x => x.ShortName));
            foreach (var security in rfsults)
            {
                // Contains is case-sensitive and matches anywhere in the raw name. For example,
                // tETH2X:USD is skipped by the "2X" check, and any name with BTCDOM or TESTBTC is
                // skipped as well.
                if (security.ShortName.Contains("BTCDOM"))
                    continue;

                if (security.ShortName.Contains("TESTBTC"))
                    continue;

                if (security.ShortName.Contains("2X"))
                    continue;

                Securities model = new Securities
                {
                    Symbol = security.SecCode,
                    BaseActive = security.BaseAsset,
                    ShortName = security.ShortName,
                    QuotesBasis = security.SecCode.EndsWith(security.BaseAsset) ? security.SecCode.Substring(0, security.SecCode.Length - security.BaseAsset.Length) : security.SecCode.Split(security.BaseAsset)[0],
                    ClassCode = security.ClassCode,
                    IsCrypto = true,
                    TradingStatus = LanguageModel.GetString(LanguageBaseKeys.TradingStatusKey),
                    Status = LanguageModel.GetString(LanguageBaseKeys.OpenStatusKey),
                    LotSize = 1e-8,
                    MinAmount = Convert.ToDouble(security.Details?.MinimumOrderQuantity),
                    MaxAmount = Convert.ToDouble(security.Details?.MaximumOrderQuantity),
                    IsTrade = true,
                };

                (double minStep, int numbers) = GenerateMinPriceStep(security.ShortName);

                // Accuracy and MinStep come from the decimal table. A symbol missing from the
                // table gets Accuracy -1 and MinStep -1. PointCost is set equal to MinStep.
                model.Accuracy = numbers;
                model.MinStep = minStep;
                model.PointCost = minStep;
                // Eight decimals, which matches the fixed LotSize of 1e-8 above.
                model.LotSizeAccuracy = 8;

                securities.Add(model);
            }

            return securities;
        }

        public async Task CloseStreamAsync()
        {
        }

        /// <summary>
        /// Blocks the calling thread until the trade and instrument subscriptions finish, and the
        /// order book subscription too when isOrderBookConnect is true; null counts as false. If
        /// any task fails, Task.WaitAll throws an AggregateException and the public event
        /// subscription is not reached.
        /// </summary>
        public void SubscribeToPublicChannels(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, bool? isOrderBookConnect)
        {
            List<Task> tasks = new List<Task>()
            {
                SubscribeToTradesAsync(avalibleInstrumentsModels),
                SubcribeToInstrumentsAsync(avalibleInstrumentsModels),
            };

            if (isOrderBookConnect.HasValue && isOrderBookConnect.Value)
            {
                tasks.Add(SubscribeToGlass(avalibleInstrumentsModels));
            }

            // SubscribeToEvent runs only after every channel subscription task has completed.
            Task.WaitAll(tasks.ToArray());

            SubscribeToEvent();
        }

        private void SubscribeToEvent()
        {
            bitfinexSocket.SubscribeToPublicEvent();
        }

        /// <summary>
        /// Returns to the caller at the first await without a task to wait on. Exceptions from the
        /// subscription are therefore not delivered to the caller.
        /// </summary>
        public async void SubscribePrivate()
        {
            await SubscribeToAccountUpdateAsync();
        }

        /// <summary>
        /// Получаем информацию о пользователе
        /// </summary>
        public void GetUserData(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, bool isGetDealOrder)
        {
            // Asset data is loaded to completion before the position and balance tasks are
            // created, so those tasks start only after it.
            bitfinexRestApi.GetAssetsAsync().Wait();

            List<Task> tasks = new List<Task>
            {
                GetOpenPositions(),
                GetBalancesAsync()
            };

            // Open orders, user trades and history orders are requested only when isGetDealOrder
            // is true. All requested tasks run concurrently.
            if (isGetDealOrder)
            {
                tasks.AddRange(new List<Task> { GetOpenOrdersAsync(avalibleInstrumentsModels), GetAllUserTrades(avalibleInstrumentsModels), GetAllHistoryOrdersAsync(avalibleInstrumentsModels) });
            }

            // Blocks until every snapshot task ends. A failure in any of them surfaces as an
            // AggregateException.
            Task.WaitAll(tasks.ToArray());
        }

        /// <summary>
        /// Subscribes the socket to account updates, then creates one ActionBlock per update kind
        /// and links it to the matching socket buffer; the position block is created only for the
        /// futures market. Each ActionBlock handles one message at a time by default, so the
        /// updates of one kind reach the terminal in the order the block receives them.
        /// </summary>
        public async Task SubscribeToAccountUpdateAsync()
        {
            await bitfinexSocket.SubscribeToAccountUpdateAsync();
            // Trade updates are turned into Deal records by HandleTradeUpdate.
            ActionBlock<IEnumerable<BitfinexTradeDetails>> bufferTradeUpdate = new ActionBlock<IEnumerable<BitfinexTradeDetails>>(HandleTradeUpdate);

            // Maps each order by status, and statuses other than the five handled below produce
            // nothing. Active and PartiallyFilled use CreateTime, while Updated, Executed and
            // Cancelled use UpdateTime. Quantities pass through Math.Abs because the side is read
            // from order.Side, not from the sign.
            ActionBlock<IEnumerable<BitfinexOrder>> bufferOrderUpdate = new ActionBlock<IEnumerable<BitfinexOrder>>(x =>
            {
                Orders qOrders = null;
                foreach (var order in x)
                {
                    switch (order.Status)
                    {
                        // All four branches fill the same fields and differ only in Status and
                        // Time. A field added to one branch usually needs adding to the others.
                        case OrderStatus.Active:
                            qOrders = new Orders
                            {
                                Status = EnumOrderStatus.Active,
                                Account = _key,
                                ClientCode = _secret,
                                OrderId = order.Id.ToString(),
                                UserId = order.ClientOrderId.HasValue ? $"{order.ClientOrderId.Value}" : string.Empty,
                                Symbol = GetSymbolName(order.Symbol),
                                Price = Convert.ToDouble(order.Price),
                                QuantityRemaining = Convert.ToDouble(Math.Abs(order.QuantityRemaining)),
                                ClassCode = SymbolType(order.Symbol),
                                Quantity = Convert.ToDouble(Math.Abs(order.Quantity)),
                                Operation = order.Side.Equals(OrderSide.Sell) ? EnumOperation.Sell : EnumOperation.Buy,
                                Time = order.CreateTime,
                            };

                            _abstractTerminal.QueueOrders.Enqueue(qOrders);
                            break;

                        case OrderStatus.PartiallyFilled:
                            qOrders = new Orders
                            {
                                Status = EnumOrderStatus.PartMatched,
                                Account = _key,
                                ClientCode = _secret,
                                OrderId = order.Id.ToString(),
                                UserId = order.ClientOrderId.HasValue ? $"{order.ClientOrderId.Value}" : string.Empty,
                                Symbol = GetSymbolName(order.Symbol),
                                Price = Convert.ToDouble(order.Price),
                                QuantityRemaining = Convert.ToDouble(Math.Abs(order.QuantityRemaining)),
                                ClassCode = SymbolType(order.Symbol),
                                Quantity = Convert.ToDouble(Math.Abs(order.Quantity)),
                                Operation = order.Side.Equals(OrderSide.Sell) ? EnumOperation.Sell : EnumOperation.Buy,
                                Time = order.CreateTime,
                            };

                            _abstractTerminal.QueueOrders.Enqueue(qOrders);
                            break;

                        // An updated order is reported with Active status, not PartMatched,
                        // whatever quantity remains on it.
                        case OrderStatus.Updated:
                            qOrders = new Orders
                            {
                                Account = _key,
                                ClientCode = _secret,
                                OrderId = order.Id.ToString(),
                                UserId = order.ClientOrderId.HasValue ? $"{order.ClientOrderId.Value}" : string.Empty,
                                Symbol = GetSymbolName(order.Symbol),
                                Price = Convert.ToDouble(order.Price),
                                QuantityRemaining = Convert.ToDouble(Math.Abs(order.QuantityRemaining)),
                                ClassCode = SymbolType(order.Symbol),
                                Quantity = Convert.ToDouble(Math.Abs(order.Quantity)),
                                Operation = order.Side.Equals(OrderSide.Sell) ? EnumOperation.Sell : EnumOperation.Buy,
                                Time = order.UpdateTime,
                                Status = EnumOrderStatus.Active
                            };

                            _abstractTerminal.QueueOrders.Enqueue(qOrders);
                            break;

                        // Executed and Cancelled share one branch: the ternary picks Performed or
                        // Cancel, and the record is otherwise identical.
                        case OrderStatus.Executed:
                        case OrderStatus.Cancelled:
                            qOrders = new Orders
                            {
                                Status = order.Status == OrderStatus.Executed ? EnumOrderStatus.Performed : EnumOrderStatus.Cancel,
                                Account = _key,
                                ClientCode = _secret,
                                OrderId = order.Id.ToString(),
                                UserId = order.ClientOrderId.HasValue ? $"{order.ClientOrderId.Value}" : string.Empty,
                                Symbol = GetSymbolName(order.Symbol),
                                Price = Convert.ToDouble(order.Price),
                                QuantityRemaining = Convert.ToDouble(Math.Abs(order.QuantityRemaining)),
                                ClassCode = SymbolType(order.Symbol),
                                Quantity = Convert.ToDouble(Math.Abs(order.Quantity)),
                                Operation = order.Side.Equals(OrderSide.Sell) ? EnumOperation.Sell : EnumOperation.Buy,
                                Time = order.UpdateTime,
                            };

                            _abstractTerminal.QueueOrders.Enqueue(qOrders);
                            break;
                    }
                }
            });

            // Wallet updates become MoneyLimit records. Unlike GetBalancesAsync, zero totals are
            // not filtered out here, so a wallet that drops to zero still reaches the terminal.
            ActionBlock<IEnumerable<BitfinexWallet>> bufferBalanceUpdate = new ActionBlock<IEnumerable<BitfinexWallet>>(
                action: x =>
                {
                    foreach (var moneyLimit in x)
                    {
                        // A null Available value still passes, and FreeMoney becomes 0 in that
                        // case. Balances with negative available funds are skipped.
                        if (moneyLimit.Available == null || moneyLimit.Available >= 0)
                        {
                            // The asset name is uppercased before FormatSymbol. Only lowercase 't'
                            // is removed there, so a capital T in the asset survives.
                            MoneyLimit message = new MoneyLimit
                            {
                                ClientCode = _secret,
                                Account = _key,
                                Currency = FormatSymbol(moneyLimit.Asset.ToUpper()),
                                Balance = Convert.ToDouble(moneyLimit.Total),
                                FreeMoney = Convert.ToDouble(moneyLimit.Available),
                                Exchange = moneyLimit.Type == WalletType.Exchange ? SPOT : FUTURES
                            };

                            // Exchange-type wallets count as SPOT and every other wallet type
                            // counts as FUTURES. Only wallets whose class code equals this
                            // wrapper's market reach the terminal.
                            if (message.Exchange == _typeMarket.GetClassCode())
                            {
                                _abstractTerminal.AddMoneyLimit(message);
                            }
                        }
                    }
                });

            // Position updates are wired only for the futures market. A spot wrapper never links
            // BufferPositionUpdate.
            if (_typeMarket == TypeMarket.Futures)
            {
                ActionBlock<IEnumerable<BitfinexPosition>> bufferPositionUpdate = new ActionBlock<IEnumerable<BitfinexPosition>>(x =>
                {
                    foreach (var position in x)
                    {
                        // Opened and Updated both produce a PositionSymbol whose Balance is the
                        // signed position quantity; other statuses are dropped. ClassCode is
                        // always FUTURES here, whereas GetOpenPositions derives it from the
                        // symbol.
                        switch (position.Status)
                        {
                            case PositionStatus.Opened:
                                PositionSymbol symbol = new PositionSymbol
                                {
                                    Account = _key,
                                    ClientCode = _secret,
                                    Symbol = GetSymbolName(position.Symbol),
                                    NameSymbol = GetSymbolName(position.Symbol),
                                    ClassCode = FUTURES,
                                    Balance = Convert.ToDouble(position.Quantity),
                                };

                                _abstractTerminal.AddPosition(symbol);
                                break;

                            case PositionStatus.Updated:
                                PositionSymbol symbol2 = new PositionSymbol
                                {
                                    Account = _key,
                                    ClientCode = _secret,
                                    Symbol = GetSymbolName(position.Symbol),
                                    NameSymbol = GetSymbolName(position.Symbol),
                                    ClassCode = FUTURES,
                                    Balance = Convert.ToDouble(position.Quantity),
                                };

                                _abstractTerminal.AddPosition(symbol2);
                                break;
                        }
                    }
                });

                // Linked only after its ActionBlock exists, inside the futures-only branch.
                bitfinexSocket.BufferPositionUpdate.LinkTo(bufferPositionUpdate);
            }

            // The remaining three buffers are linked for every market type, and only after the
            // socket's account subscription has completed.
            bitfinexSocket.BufferTradeUpdate.LinkTo(bufferTradeUpdate);
            bitfinexSocket.BufferOrderUpdate.LinkTo(bufferOrderUpdate);
            bitfinexSocket.BufferBalanceUpdate.LinkTo(bufferBalanceUpdate);
        }

        /// <summary>
        /// After the socket subscribes, one ActionBlock per instrument is linked to the socket's
        /// per-symbol trade buffer, keyed by the instrument's ShortName. Every instrument passed in
        /// needs such a buffer for its key.
        /// </summary>
        private async Task SubscribeToTradesAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            await bitfinexSocket.SubscribeToTradesAsync(avalibleInstrumentsModel);
            foreach (var symbol in avalibleInstrumentsModel)
            {
                ActionBlock<TradeEntity> buffer = new ActionBlock<TradeEntity>(
                action: x =>
                {
                    foreach (var trade in x.Trades)
                    {
                        // The sign of the quantity gives the side: zero or positive means buy.
                        // Example: Quantity -0.5 at Price 100 gives Qty 0.5, Volume 50 and IsBuy
                        // false. Symbol and ClassCode come from the subscribed instrument, not
                        // from the trade.
                        Tick message = new Tick
                        {
                            Volume = Math.Abs(Convert.ToDouble(trade.Quantity) * Convert.ToDouble(trade.Price)),
                            Qty = Math.Abs(Convert.ToDouble(trade.Quantity)),
                            TradeDateTime = trade.Timestamp,
                            Price = Convert.ToDouble(trade.Price),
                            IsBuy = trade.Quantity >= 0,
                            Symbol = x.Symbol.Symbol,
                            TradeNum = Convert.ToInt64(trade.Id),
                            ClassCode = x.Symbol.ClassCode
                        };

                        _abstractTerminal.QueueTicks.Enqueue(message);
                    }
                });

                var bufferSpotTradesUpdated = bitfinexSocket.BufferSpotTradesUpdate[$"{symbol.ShortName}"];
                bufferSpotTradesUpdated.LinkTo(buffer);
            }
        }

        /// <summary>
        /// With an empty instrument list it returns without calling the socket. Otherwise the
        /// socket subscribes order books for every instrument passed.
        /// </summary>
        public async Task SubscribeToGlass(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, int levels = 25)
        {
            if (!avalibleInstrumentsModels.Any())
                return;

            await bitfinexSocket.SubcribeToGlasses(avalibleInstrumentsModels);
        }

        /// <summary>
        /// Forwards the instrument list to the socket's instrument subscription.
        /// SubscribeToPublicChannels runs it concurrently with the trade subscription.
        /// </summary>
        public async Task SubcribeToInstrumentsAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModel)
        {
            await bitfinexSocket.SubscribeToInstrumentsAsync(avalibleInstrumentsModel);
        }

        /// <summary>
        /// Получаем все открытые позиции
        /// </summary>
        /// <returns></returns>
        private async Task GetOpenPositions()
        {
            // Only the futures market loads positions; for spot the returned task completes at
            // once. Task.Run moves the REST call and the mapping onto a thread pool thread.
            if (_typeMarket == TypeMarket.Futures)
            {
                await Task.Run(async () =>
                {
                    var positions = await bitfinexRestApi.GetActivePositionsAsync();

                    if (positions.Any())
                    {
                        // Balance and EnterBalance both start as the signed position quantity.
                        // ClassCode comes from GetClassCode, so it depends only on whether the raw
                        // symbol contains "F0".
                        foreach (var position in positions.Select((BitfinexPosition pos) => new PositionSymbol
                        {
                            Account = _key,
                            ClientCode = _secret,
                            ClassCode = GetClassCode(pos.Symbol),
                            Symbol = GetSymbolName(pos.Symbol),
                            NameSymbol = GetSymbolName(pos.Symbol),
                            Balance = Convert.ToDouble(pos.Quantity),
                            EnterBalance = Convert.ToDouble(pos.Quantity)
                        }))
                        {
                            _abstractTerminal.AddPosition(position);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Получаем все открытые ордера
        /// </summary>
        /// <returns></returns>
        private async Task GetOpenOrdersAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            // Keeps only orders whose raw symbol equals the ShortName of a held instrument. Unlike
            // the trade and history loaders, it does not filter by market type.
            var dealsBitfinex = (await bitfinexRestApi.GetOpenOrdersAsync()).Where(x => avalibleInstrumentsModels.Any(y => y.ShortName == x.Symbol));

            if (dealsBitfinex.Any())
            {
                // The projection is lazy: Any maps the first order, and the foreach then runs the
                // filter and the mapping again over all orders.
                var orders = dealsBitfinex.Select((BitfinexOrder x) => new Orders
                {
                    Status = EnumOrderStatus.Active,
                    Account = _key,
                    ClientCode = _secret,
                    UserId = x.ClientOrderId.HasValue ? $"{x.ClientOrderId.Value}" : string.Empty,
                    QuantityRemaining = Convert.ToDouble(Math.Abs(x.QuantityRemaining)),
                    Price = Convert.ToDouble(x.Price),
                    OrderId = x.Id.ToString(),
                    Time = x.CreateTime,
                    Symbol = GetSymbolName(x.Symbol),
                    ClassCode = SymbolType(x.Symbol),
                    Quantity = Convert.ToDouble(Math.Abs(x.Quantity)),
                    Operation = x.Side.Equals(OrderSide.Sell) ? EnumOperation.Sell : EnumOperation.Buy,
                });

                if (orders.Any())
                {
                    foreach (var order in orders)
                    {
                        _abstractTerminal.QueueOrders.Enqueue(order);
                    }
                }
            }
        }

        /// <summary>
        /// Получаем историю торгов
        /// </summary>
        /// <returns></returns>
        private async Task GetAllUserTrades(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, int limit = 300)
        {
            // Keeps only trades for held instruments. The loop then drops trades whose class code
            // differs from this wrapper's market.
            var dealsBitfinex = (await bitfinexRestApi.GetUserTradesAsync()).Where(x => avalibleInstrumentsModels.Any(y => y.ShortName == x.Symbol));

            if (dealsBitfinex.Any())
            {
                foreach (var deal in dealsBitfinex)
                {
                    // SymbolType checks the instrument list first and falls back to the "F0" rule,
                    // so an instrument's stored class code takes precedence over its name.
                    if (_typeMarket == TypeMarket.Spot && SymbolType(deal.Symbol) != SPOT)
                        continue;

                    if (_typeMarket == TypeMarket.Futures && SymbolType(deal.Symbol) != FUTURES)
                        continue;

                    // The side comes from the sign of the quantity: negative means Sell. Volume is
                    // the absolute product, e.g. -0.2 at 30000 gives 6000. Reading Maker.Value
                    // throws InvalidOperationException when Maker is null.
                    Deal qDeal = new Deal
                    {
                        Account = _key,
                        ClientCode = _secret,
                        ClassCode = SymbolType(deal.Symbol),
                        Operation = deal.Quantity < 0 ? EnumOperation.Sell : EnumOperation.Buy,
                        Price = Convert.ToDouble(deal?.Price),
                        Symbol = GetSymbolName(deal.Symbol),
                        OrderId = deal.OrderId.ToString(),
                        TradeId = deal.Id.ToString(),
                        DateTrade = deal.Timestamp,
                        Quantity = Convert.ToDouble(Math.Abs(deal.Quantity)),
                        Volume = Math.Abs(Convert.ToDouble(deal?.Quantity) * Convert.ToDouble(deal?.Price)),
                        IsMaker = deal.Maker.Value ? true : false
                    };

                    _abstractTerminal.QueueDeals.Enqueue(qDeal);
                }
            }
        }

        /// <summary>
        /// Получаем все открытые+закрыте ордера
        /// </summary>
        /// <returns></returns>
        private async Task GetAllHistoryOrdersAsync(List<AvalibleInstrumentsModel> avalibleInstrumentsModels, int limit = 300)
        {
            // Closed orders are fetched first and open orders second, one after the other. An
            // order returned by both calls would be enqueued twice.
            var closedOrders = await bitfinexRestApi.GetClosedOrdersAsync();
            var openOrders = await bitfinexRestApi.GetOpenOrdersAsync();

            var dealsBitfinex = new List<BitfinexOrder>(closedOrders.Concat(openOrders)).Where(x => avalibleInstrumentsModels.Any(y => y.ShortName == x.Symbol));

            if (dealsBitfinex.Any())
            {
                foreach (var order in dealsBitfinex)
                {
                    if (_typeMarket == TypeMarket.Spot && SymbolType(order.Symbol) != SPOT)
                        continue;

                    if (_typeMarket == TypeMarket.Futures && SymbolType(order.Symbol) != FUTURES)
                        continue;

                    // Updated, and any other status not listed, falls through to Active.
                    // Accepttime and Time both take CreateTime.
                    Orders qOrder = new Orders
                    {
                        Status = order.Status == OrderStatus.Active ? EnumOrderStatus.Active :
                        order.Status == OrderStatus.PartiallyFilled ? EnumOrderStatus.PartMatched :
                        order.Status == OrderStatus.Executed ? EnumOrderStatus.Performed :
                        order.Status == OrderStatus.Cancelled ? EnumOrderStatus.Cancel : EnumOrderStatus.Active,
                        Account = _key,
                        ClientCode = _secret,
                        UserId = order.ClientOrderId.HasValue ? $"{ order.ClientOrderId.Value}" : string.Empty,
                        QuantityRemaining = Convert.ToDouble(Math.Abs(order.QuantityRemaining)),
                        Price = Convert.ToDouble(order.Price),
                        OrderId = order.Id.ToString(),
                        Time = order.CreateTime,
                        Symbol = GetSymbolName(order.Symbol),
                        ClassCode = SymbolType(order.Symbol),
                        Quantity = Convert.ToDouble(Math.Abs(order.Quantity)),
                        Operation = order.Side.Equals(OrderSide.Sell) ? EnumOperation.Sell : EnumOperation.Buy,
                        Accepttime = order.CreateTime,
                    };

                    _abstractTerminal.QueueOrders.Enqueue(qOrder);
                }
            }
        }

        /// <summary>
        /// Loads wallet balances once. Only wallets with a positive total that belong to this
        /// wrapper's market are passed on, so a zero or negative total is never reported from this
        /// snapshot.
        /// </summary>
        private async Task GetBalancesAsync()
        {
            foreach (var money in (await bitfinexRestApi.GetBalancesAsync()).Select(x => new MoneyLimit()
            {
                ClientCode = _secret,
                Account = _key,
                Currency = FormatSymbol(x.Asset.ToUpper()),
                Balance = Convert.ToDouble(x.Total),
                EnterBalance = Convert.ToDouble(x.Total),
                FreeMoney = Convert.ToDouble(x.Available),
                Exchange = x.Type == WalletType.Exchange ? SPOT : FUTURES
            }))
            {
                if (money.Balance > 0 && money.Exchange == _typeMarket.GetClassCode())
                {
                    _abstractTerminal.AddMoneyLimit(money);
                }
            }
        }

        /// <summary>
        /// Runs the three unsubscriptions concurrently and blocks until all finish. If any fails,
        /// an AggregateException is thrown after the rest complete.
        /// </summary>
        public void UnSubscribePublicChannel(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            List<Task> tasks = new List<Task>()
            {
                UnSubscribeTickers(avalibleInstrumentsModels),
                UnSubscribeTrades(avalibleInstrumentsModels),
                UnSubscribeOrderBook(avalibleInstrumentsModels),
            };

            Task.WaitAll(tasks.ToArray());
        }

        private async Task UnSubscribeTrades(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            await bitfinexSocket.UnSubcribeToTradesTickerAsync(avalibleInstrumentsModels);
        }

        private async Task UnSubscribeTickers(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            await bitfinexSocket.UnSubcribeToTickerAsync(avalibleInstrumentsModels);
        }

        private async Task UnSubscribeOrderBook(List<AvalibleInstrumentsModel> avalibleInstrumentsModels)
        {
            await bitfinexSocket.UnSubcribeToOrderBookAsync(avalibleInstrumentsModels);
        }

        public async Task UnSubscribeToAccountUpdateAsync()
        {
            await bitfinexSocket.UnSubscribeToAccountUpdateAsync();
        }

        public async Task UnsubscribeAll()
        {
            await bitfinexSocket.UnSubcribeAllAsync();
        }

        /// <summary>
        /// Picks the REST call by class code, and only the futures call receives leverage. If the
        /// instrument list holds a class code that is neither SPOT nor FUTURES for this symbol, no
        /// order is sent.
        /// </summary>
        public async Task PlaceOrderAsync(string symbol, OrderSide orderside, OrderType orderType, decimal quantity, int clientId, decimal price, int leverage, bool postOnly = true)
        {
            if (SymbolType(symbol) == SPOT)
            {
                await bitfinexRestApi.PlaceOrderAsync(symbol: symbol, orderside: orderside, orderType: orderType, quantity: quantity, clientId: clientId, price: price, postOnly: postOnly);
            }
            else if (SymbolType(symbol) == FUTURES)
            {
                await bitfinexRestApi.PlaceOrderAsync(symbol: symbol, orderside: orderside, orderType: orderType, quantity: quantity, clientId: clientId, price: price, leverage: leverage, postOnly: postOnly);
            }
        }

        /// <summary>
        /// Cancels by exchange order id through the REST client.
        /// </summary>
        public async Task CancelOrderAsync(long orderId)
        {
            await bitfinexRestApi.CancelOrderAsync(orderId);
        }

        /// <summary>
        /// Pages through candles: each request runs from current to dateEnd with limit 5000, and
        /// the next page starts at the newest candle of the last page. Each page is expected in
        /// ascending time order, because Last() is taken as the newest. The loop stops on the
        /// cancel flag, an empty or null page, or a page that makes no progress.
        /// </summary>
        public async Task<Candles> GetHistoryKlinesAsync(AvalibleInstrumentsModel avalibleInstruments, EnumTimeFrameDownLoad timeFrame, DateTime dateStart, DateTime dateEnd, int deep)
        {
            Candles candles = new Candles();
            List<CandleModel> models = new List<CandleModel>();
            var current = dateStart;

            while (current < dateEnd)
            {
                if (avalibleInstruments.IsCancelLoad)
                    break;

                var result = await bitfinexRestApi.GetKlinesAsync(avalibleInstruments.ShortName, ConvertTimeFrame(timeFrame), limit: 5000, startTime: current, endTime: dateEnd);

                // A null or empty page ends the loop, which is the normal finish once no data
                // remains before dateEnd.
                if (result == null || Queryable.Count(result.AsQueryable()) <= 0)
                {
                    break;
                }

                current = result.Last().TradeDateTime;

                // Stops when a page ends at a time already stored. Example: a page that comes back
                // ending at the same time as the previous one would otherwise repeat the same
                // request forever.
                if (models.Find(x => x.TradeDateTime == current) != null)
                {
                    break;
                }

                models.AddRange(result.ToList());
                avalibleInstruments.SetProgress(current, dateStart, dateEnd);
            }

            // GroupBy, OrderBy and SelectMany sort the candles by time and keep every candle in
            // each group. Candles after dateEnd and candles with zero volume are then dropped.
            var candleFilter = models
                .GroupBy(x => x.TradeDateTime)
                .OrderBy(x => x.Key)
                .SelectMany(x => x)
                .ToList()
                .Where(x => x.TradeDateTime <= dateEnd)
                .Where(x => x.Volume > 0).ToList();

            candles.Candle = new List<CandleModel>(candleFilter);

            // Progress is set to 100 on every exit path, including cancellation.
            avalibleInstruments.ProgressUpdate = 100;

            return candles;
        }

        /// <summary>
        /// Генератор минимального шага цены
        /// </summary>
        /// <param name="shortName">Код тикера</param>
        /// <returns></returns>
        private (double minPriceStep, int numbers) GenerateMinPriceStep(string shortName)
        {
            // The step is built as text and parsed with the invariant culture, so the dot is read
            // as the decimal separator in any locale. Example: 3 decimals gives "0." + "00" + "1"
            // = 0.001. A value of 0 gives (1, 0), and a symbol missing from the table gives (-1,
            // -1).
            if (_accuracies.ContainsKey(shortName))
            {
                var numbers = _accuracies[shortName];

                if (numbers > 0)
                {
                    var result = "0.";
                    for (int i = 0; i < (numbers - 1); i++)
                    {
                        result += "0";
                    }

                    result += "1";

                    return (Convert.ToDouble(result, CultureInfo.InvariantCulture), numbers);
                }

                return (1, 0);
            }

            return (-1, -1);
        }

        /// <summary>
        /// Класс-код по валюте
        /// </summary>
        /// <param name="shortName"></param>
        /// <returns></returns>
        private string SymbolType(string shortName)
        {
            // Needs the terminal to be a BitfinexConnector, because the as-cast otherwise yields
            // null. The instrument list is consulted first, and the "F0" rule is used only when
            // the symbol is not found there.
            var symbol = (_abstractTerminal as BitfinexConnector).AvalibleInstruments.Find(x => x.ShortName == shortName);

            if (symbol != null)
            {
                return symbol.ClassCode;
            }

            return GetClassCode(shortName);
        }

        /// <summary>
        /// Maps the two class codes to MarketType; any other class code returns the enum's zero
        /// value.
        /// </summary>
        public static MarketType CheckMarketType(AvalibleInstrumentsModel model)
        {
            if (model.ClassCode == SPOT)
            {
                return MarketType.Spot;
            }
            else if (model.ClassCode == FUTURES)
            {
                return MarketType.Futures;
            }

            return default;
        }

        /// <summary>
        /// Returns true only for SPOT. FUTURES and any other class code both give false, since
        /// default for bool is false.
        /// </summary>
        public static bool IsSpotSymbol(AvalibleInstrumentsModel model)
        {
            if (model.ClassCode == SPOT)
                return true;

            if (model.ClassCode == FUTURES)
                return false;

            return default;
        }

        /// <summary>
        /// Any symbol containing "F0" counts as futures, for example tBTCF0:USTF0, and everything
        /// else counts as spot. The match is case-sensitive.
        /// </summary>
        public static string GetClassCode(string symbol)
        {
            if (symbol.Contains("F0"))
                return FUTURES;
            else
                return SPOT;
        }

        /// <summary>
        /// Maps eight download timeframes to kline intervals. Any other value returns
        /// KlineInterval's zero value, which is then sent in the candle request.
        /// </summary>
        private KlineInterval ConvertTimeFrame(EnumTimeFrameDownLoad timeFrame)
        {
            if (timeFrame == EnumTimeFrameDownLoad.Minutes1)
                return KlineInterval.OneMinute;
            else if (timeFrame == EnumTimeFrameDownLoad.Minutes5)
                return KlineInterval.FiveMinutes;
            else if (timeFrame == EnumTimeFrameDownLoad.Minutes15)
                return KlineInterval.FifteenMinutes;
            else if (timeFrame == EnumTimeFrameDownLoad.Minutes30)
                return KlineInterval.ThirtyMinutes;
            else if (timeFrame == EnumTimeFrameDownLoad.Hour1)
                return KlineInterval.OneHour;
            else if (timeFrame == EnumTimeFrameDownLoad.Day)
                return KlineInterval.OneDay;
            else if (timeFrame == EnumTimeFrameDownLoad.Week)
                return KlineInterval.OneWeek;
            else if (timeFrame == EnumTimeFrameDownLoad.Month)
                return KlineInterval.OneMonth;

            return default;
        }

        private string GetSymbolName(string shortName)
        {
            // Same terminal cast and list lookup as SymbolType. When the instrument is held, its
            // stored Symbol is returned instead of a name derived from the raw symbol.
            var symbol = (_abstractTerminal as BitfinexConnector).AvalibleInstruments.Find(x => x.ShortName == shortName);

            if (symbol != null)
            {
                return symbol.Symbol;
            }

            return FormatSymbol(shortName);
        }

        /// <summary>
        /// Removes every ':' and every lowercase 't' anywhere in the text, not only a leading one,
        /// plus each 'F' directly followed by '0' and each '0' directly after 'F'. Example:
        /// tBTCF0:USTF0 becomes BTCUST.
        /// </summary>
        internal static string FormatSymbol(string symbol)
        {
            string finelString = string.Empty;

            for (int i = 0; i < symbol.Length; i++)
            {
                if (symbol[i] != ':' && symbol[i] != 't')
                {
                    // Both checks look at neighbouring characters of the input, not of the result,
                    // so removing one character never changes how its neighbours are judged.
                    if (i < symbol.Length - 1 && symbol[i + 1] == '0' && symbol[i] == 'F')
                    {
                        continue;
                    }

                    if (i > 0 && symbol[i] == '0' && symbol[i - 1] == 'F')
                    {
                        continue;
                    }

                    finelString += symbol[i];
                }
            }

            return finelString;
        }

        /// <summary>
        /// ClassCode comes straight from the "F0" rule, not from the instrument list as in
        /// GetAllUserTrades. A negative quantity marks a sell, Volume is the absolute product of
        /// quantity and price, and reading Maker.Value throws when Maker is null.
        /// </summary>
        private void HandleTradeUpdate(IEnumerable<BitfinexTradeDetails> x)
        {
            foreach (var trade in x)
            {
                Deal deal = new Deal
                {
                    Account = _key,
                    ClientCode = _secret,
                    ClassCode = GetClassCode(trade.Symbol),
                    Operation = trade.Quantity < 0 ? EnumOperation.Sell : EnumOperation.Buy,
                    Price = Convert.ToDouble(trade.Price),
                    Symbol = GetSymbolName(trade.Symbol),
                    OrderId = trade.OrderId.ToString(),
                    TradeId = trade?.Id.ToString(),
                    DateTrade = trade.Timestamp,
                    Quantity = Convert.ToDouble(Math.Abs(trade.Quantity)),
                    Volume = Convert.ToDouble(Math.Abs(trade.Quantity * trade.Price)),
                    IsMaker = trade.Maker.Value ? true : false
                };

                _abstractTerminal.QueueDeals.Enqueue(deal);
            }
        }
    }
}
