/*
 * Obtains a license document and keeps it usable. The constructor asks a server for it; on success
 * it encrypts the document with the session id and stores it in the registry. When the connection
 * fails, it rebuilds the document from that stored copy instead. The offline path checks hardware
 * identity, a file timestamp, the offline term and the end date, then re-encrypts and saves the
 * document again. The static Doc and curVALUE fields are shared by all instances and feed the
 * Value overloads, while Ping rechecks the session and can wipe the stored copy and exit.
 */
using cynolor.Controls.Adapters;
using cynolor.Controls.Adapters.Requests;
using cynolor.Controls.sourse;
using ClassControlsAndStyle.Dialogs;
using Microsoft.Win32;
using Newtonsoft.Json;
using Portal;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace cynolor.Controls
{
    public class cynolor_Controls
    {
        /// <summary>
        /// Encrypted license text shared by every instance; the Value overloads decrypt it with
        /// curVALUE, so the two must always be replaced together.
        /// </summary>
        private static string Doc { get; set; }
        /// <summary>
        /// Key for decrypting Doc, taken from RequestParameter.CurentValue either at construction
        /// or after an offline refresh.
        /// </summary>
        private static string curVALUE { get; set; }
        public bool Active { get; set; }
        private RequestParameter _parameter;
        private Timer _timer;

        /// <summary>
        /// Active is set true only after an online fetch succeeds or the stored copy passes every
        /// offline check; command is sent as text, so the default becomes "2".
        /// </summary>
        public cynolor_Controls(int command = 2)
        {
            

            _parameter = new RequestParameter("MainProduct", "");
            curVALUE = _parameter.CurentValue;

            
            try
            {
                LogWriter.Write("OnLine_sr");
                var request = new GetLicense(this._parameter.Header, this._parameter.Parameters, command.ToString());
                var response = request.Execute();


                // Error code "2" raises NeedLicenseActivation, which this constructor does not
                // catch; any other error returns with Active left false.
                if (response.Error)
                {
                    if (response.ErrorCode == "2")
                        throw new NeedLicenseActivation(response.ErrorMessage);
                    return;
                }
                
                // The server's object is kept as received, and Value later decrypts it with the
                // curVALUE read just above.
                Doc = response.ResponseObject.ToString();
               
               
                SaveDocs();
                _parameter.Online = true;
                Active = true;
            }
            catch (BadConnection ex)
            {
                // Only BadConnection leads to the offline fallback; other exceptions propagate to
                // the caller.
                LogWriter.Write("OffLine");
                if (!ActiveFromFile())
                {
                    LogWriter.Write("Error20:");
                    var df = new DialogMessage("Не удалось подключиться к серверу!", "Лицензирования");
                    Doc = "";
                    curVALUE = "";

                    // Wiping the stored copy means later offline starts have nothing to rebuild
                    // from.
                    Registry.SetValue(frmLogin.RegPath, "Translate", "");
                    Active = false;
                    return;
                }
                _parameter.Online = false;

                Active = true;
                
            }
        }

        private void SaveDocs()
        {
            try
            {
                // The file's write time is set from the session id timestamp; ActiveFromFile later
                // requires this time to equal LastSession, so any other change to the file's write
                // time makes offline use fail.
                File.SetLastWriteTime(Environment.CurrentDirectory+ "/1.xml", RequestParameter.GetDateFromTimestamp(Convert.ToInt32(_parameter.SessionId)));
            }
            catch
            {
                LogWriter.Write("Error_1");
            }

            var jsonList = "";
            try
            {
                // Doc is already encrypted, and this record is encrypted again with a fixed
                // storage key before it goes to the registry.
                var values = new Dictionary<string, object>
                {
                    { "translate", Doc },
                    { "sessionId", _parameter.SessionId }
               };

                var jsonstr = JsonConvert.SerializeObject(values);
                jsonList = new Cryptor(jsonstr, Cryptor.Action.Encrypt, Cryptor.ActionType.token,
                    "STORAGE_KEY_PLACEHOLDER").Result;

               
            }
            catch(Exception ex)
            {
                // If serialization or encryption fails, jsonList stays empty and an empty string
                // is written to the registry.
                LogWriter.Write("Error_2:  " + ex.Message);
            }

            try
            {
                Registry.SetValue(frmLogin.RegPath, "Translate", jsonList);
            }
            catch
            {
                LogWriter.Write("Error_3");
            }
        }

        /// <summary>
        /// Each failed check logs its own code and returns false; only a record that passes every
        /// check is refreshed and re-saved.
        /// </summary>
        private bool ActiveFromFile()
        {
            
            var jsonList = "";

            try
            {
                jsonList = new Cryptor(Registry.GetValue(frmLogin.RegPath, "Translate", "").ToString(),
                Cryptor.Action.Decrypt, Cryptor.ActionType.token, "STORAGE_KEY_PLACEHOLDER").Result;
                
            }
            catch
            {
                LogWriter.Write("Error_4");
                return false;
            }

            if (jsonList == "")
            {
                LogWriter.Write("Error_5");
                return false;
            }

            dynamic jo = JsonConvert.DeserializeObject(jsonList);

            
            // The key for the translate field is not stored; it is rebuilt by encrypting the saved
            // session id with a second fixed key.
            string components = new Cryptor(jo["translate"].ToString(), Cryptor.Action.Decrypt,
                Cryptor.ActionType.token,
                new Cryptor(jo["sessionId"].ToString(), Cryptor.Action.Encrypt,
                    Cryptor.ActionType.token, "SESSION_KEY_PLACEHOLDER").Result).Result;

            dynamic component = JsonConvert.DeserializeObject(components);

            // The four hardware fields are joined with '^', such as "h^c^b^m", and must equal the
            // string that cynolor_Components builds for this machine.
            if(string.Format("{0}^{1}^{2}^{3}",
                    component["license"]["Hdd"],
                    component["license"]["Cpu"],
                    component["license"]["Bios"],
                    component["license"]["Motherboard"])
                !=new cynolor_Components().GetComponets())
            {
                LogWriter.Write("Error_6:   ");
                return false;
            }

            try
            {
                // Both values are timestamps, so the file's write time must equal the LastSession
                // saved in the record.
                int dt = RequestParameter.GetTimeStamp(File.GetLastWriteTime(Environment.CurrentDirectory+ "/1.xml"));
                int dt1 = Convert.ToInt32(component["license"]["LastSession"]);

                

                if (dt != dt1)
                {
                    LogWriter.Write($"Error_7: {dt}&{dt1}&5678248");
                    return false;
                }
            }
            catch
            {
                LogWriter.Write($"Error_8");
                return false;
            }

            try
            {
                var datestr = RequestParameter.GetDateFromTimestamp(Convert.ToInt32(component["license"]["LastSession"]));
                
                // The current time must be later than LastSession, so a clock set at or before the
                // last session fails.
                if (DateTime.Now <= datestr)
                {
                    LogWriter.Write($"Error_9");
                    return false;
                }
            }
            catch
            {
                LogWriter.Write($"Error_10");
                return false;
            }

            try
            {
                // OfflineTerm is a day count added to LastSession; with a term of 7, offline use
                // stops 7 days after the last session.
                var datestr = RequestParameter.GetDateFromTimestamp(Convert.ToInt32(component["license"]["LastSession"]))
                    .AddDays(Convert.ToInt32(component["license"]["OfflineTerm"]));

                if (DateTime.Now >= datestr)
                {
                    LogWriter.Write($"Error_11");
                    return false;
                }
            }
            catch
            {
                LogWriter.Write($"Error_12");
                return false;
            }

            try
            {
                var datestr = component["license"]["EndDateString"].ToString();

                // The end date must match the exact format day-month-year hours:minutes:seconds,
                // otherwise parsing throws and the check fails.
                DateTime cdate = DateTime.ParseExact(
                    datestr,
                    "dd-MM-yyyy HH:mm:ss",
                    System.Globalization.CultureInfo.InvariantCulture
                    );

                if (DateTime.Now >= cdate)
                {
                    LogWriter.Write($"Error_21");
                    return false;
                }
            }
            catch(Exception ex)
            {
                LogWriter.Write($"Error_22");
                return false;
            }
            // A fresh value and session id replace the old ones, and SaveDocs restamps the file,
            // so the next offline check compares against this new session.
            _parameter.UpdateValue();
            curVALUE = _parameter.CurentValue;
            component["license"]["LastSession"] = _parameter.SessionId;

            Doc = new Cryptor(JsonConvert.SerializeObject(component), Cryptor.Action.Encrypt,
                Cryptor.ActionType.token, curVALUE).Result;
            SaveDocs();

            return true;
           
        }

        /// <summary>
        /// Reads one field from the decrypted document; currValue is not used, and any failure or
        /// missing field yields the fixed fallback text.
        /// </summary>
        public static string Value(string _value, string currValue)
        {
            string temp = "";
            try
            {
                string res = new Cryptor(Doc,
                    Cryptor.Action.Decrypt, Cryptor.ActionType.token, curVALUE).Result;

                dynamic jo = JsonConvert.DeserializeObject(res);
                temp = jo[_value];
            }
            catch
            {
                return "Please bay program";
            }
            if (temp == null) return "Please bay program";

            return temp;
        }
        /// <summary>
        /// Returns currValue when decryption or parsing throws; a missing field converts to false
        /// rather than falling back.
        /// </summary>
        public static bool Value(string _value, bool currValue)
        {
            bool temp = false;
            try
            {
               

                string res = new Cryptor(Doc,
                    Cryptor.Action.Decrypt, Cryptor.ActionType.token, curVALUE).Result;

                dynamic jo = JsonConvert.DeserializeObject(res);
                temp = Convert.ToBoolean(jo[_value]);
            }
            catch
            {
                return currValue;
            }

            return temp;


        }
        /// <summary>
        /// Returns currValue on any exception; a missing field converts to 0.
        /// </summary>
        public static int Value(string _value, int currValue)
        {
            int temp = 0;
            try
            {


                string res = new Cryptor(Doc,
                    Cryptor.Action.Decrypt, Cryptor.ActionType.token, curVALUE).Result;

                dynamic jo = JsonConvert.DeserializeObject(res);
                temp = Convert.ToInt32(jo[_value]);
            }
            catch
            {
                return currValue;
            }
            return temp;
        }

        /// <summary>
        /// Does nothing when offline; otherwise it rebuilds the request with the current curVALUE
        /// and sends command "4".
        /// </summary>
        public void Ping(object state)
        {
            if (_parameter.Online)
            {
                _parameter = new RequestParameter("MainProduct", curVALUE);
                try
                {
                    var res = new CheckSession(
                        _parameter.Header, _parameter.Parameters, "4");

                    var response = res.Execute();
                    if (response.Error)
                    {
                        // Error code "111" clears the license state and stored copy, then ends the
                        // process.
                        if (response.ErrorCode == "111")
                        {
                            Doc = "";
                            curVALUE = "";

                            Registry.SetValue(frmLogin.RegPath, "Translate", "");

                            Environment.Exit(0);
                        }
                    }

                    // The server must echo the request header, and a mismatch is routed into the
                    // general catch.
                    if (response.ResponseObject["response"] != _parameter.Header)
                        throw new Exception();

                    _parameter.Online = true;
                }
                catch (BadConnection ex)
                {
                }
                catch (Exception ex)
                {
                }

                // When the new parameter is not marked online, the stored copy is checked and
                // re-saved again, and the returned result is not used.
                if (!_parameter.Online)
                {
                    ActiveFromFile();
                }
            }
        }
    }
}
