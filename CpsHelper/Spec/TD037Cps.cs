/*
 * Exchanges framed data with a device over a 9600-baud serial port, through a
 * SerialOperationStreamUtil that one of the two Init methods must create before any port method
 * runs. Read sends RDTP-marked page requests and Write sends 1024-byte slices of Allbytes; after
 * each frame, both wait in 50 ms steps for serial.IsFinish. Received chunks go first to
 * HandleReciverFeedbackEvent, which handles heartbeat and result frames. They then go to
 * HandleReciverSynInfoBackEvent, which checks the checksum, stores page payloads in Allbytes, sets
 * IsFinish and the package counters, and replies. Allbytes, TD037_Table, CallResult and the system
 * id are static, so all instances share them.
 */
using BlazorComponent;
using CpsHelper.Abstract;
using CpsHelper.Spec.TD037;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using ZenveRel.Utils;
using ZenveRel.Model.Spec;
using System.Collections;

namespace CpsHelper.Spec
{
    public class TD037Cps : ICps
    {
        /// <summary>
        /// Starts true. Each received heartbeat frame sets it true, and HeartbeatBag sets it false
        /// after more than five polls with no new heartbeat.
        /// </summary>
        public bool isConnect { get; set; } = true;
        public string orderTitle = "RDTP";

        //连接心跳
        public int missedHeartbeats=0;
        /// <summary>
        /// Counts received heartbeat frames. HeartbeatBag compares it with lastHeartbeatBagNum to
        /// tell whether a new heartbeat arrived since the previous poll, and missedHeartbeats
        /// counts the polls in a row where it did not change.
        /// </summary>
        public int HeartbeatBagNum=0;
        private int lastHeartbeatBagNum=0;
        /// <summary>
        /// Set from bytes 4 and 5 of a heartbeat frame, read as one big-endian number and kept as
        /// decimal text; for example, 0x01 0x2C gives "300". It stays empty until the first
        /// heartbeat.
        /// </summary>
        public static string TD037_sysyemId { get; set; } = string.Empty;

        public byte YmodemSTX { get; set; } = 0x02;
        public int YmodemDataSize { get; set; } = 1024;

        /// <summary>
        /// Static, so every instance shares it. Save writes it as JSON, Open replaces it and
        /// HandleReciverEvent clears it. The receive handler stores a copy of Allbytes under
        /// "btnNameUPData" or "btnNumberUPData" and a TD037_FunctionSetting under
        /// "FunctionSettingData".
        /// </summary>
        public static Hashtable TD037_Table = new Hashtable();
        /// <summary>
        /// Static 65466-byte buffer shared by the receive and send paths. Received pages land at
        /// offset (page index − 1) × 200 and the 80-byte settings payload lands at offset 0. Write
        /// sends its first 52470 bytes, and GenerateBinFile writes all of it.
        /// </summary>
        public static byte[] Allbytes = new byte[65466];

        /// <summary>
        /// Null until InitSerialOperationStream or InitSerialDownloadStream runs. OpenPort, Read
        /// and Write use it without a null check; ClosePort checks for null first.
        /// </summary>
        public SerialOperationStreamUtil serial;

        /// <summary>
        /// Static result flag. An AA AA AA AA result frame or the last page of an upload sets it
        /// true. EE frames, checksum failures, the settings frame and the EE reply set it false.
        /// SendData clears it before sending, and CallBack returns it.
        /// </summary>
        public static bool CallResult { get; set; } = false;
        /// <summary>
        /// Called with a status and two counts: "Progress" with the current package index and the
        /// total, "Fail" with 0,0 (or 1,1 when GetAllInfor fails), and "Analyzing" or "Success"
        /// with 1,1.
        /// </summary>
        public Action<string, int, int> UpdateProgress { get; set; }

        /// <summary>
        /// Creates the serial object only when none exists. If InitSerialDownloadStream already ran
        /// on this instance, its text-forwarding receive handler stays in place and this call
        /// changes nothing.
        /// </summary>
        public void InitSerialOperationStream()
        {
            if (serial == null)
            {
                serial = new SerialOperationStreamUtil();
                serial.BaudRate = 9600;
                serial.ConnectFunc = HandleConnectEvent;
                serial.ReciverFeedbackFunc = HandleReciverFeedbackEvent;
            }
        }

        /// <summary>
        /// Marks the stream as waiting for results when a connection is reported;
        /// TD037_HandShakeDone polls for exactly this state. A disconnect leaves the status as it
        /// was.
        /// </summary>
        private async Task HandleConnectEvent(bool Isconnect)
        {
            if (Isconnect)
                serial.serialFeedbackStatus = SerialOperationStreamUtil.SerialFeedbackStatus.WaitingForResults;
            await Task.CompletedTask;
        }

        /// <summary>
        /// Formats the value as at least four hex digits and swaps the two byte pairs so the low
        /// byte comes first; for example, 300 → "012C" → "2C01". Values above 0xFFFF produce more
        /// digits, and only the first four of them are used.
        /// </summary>
        private string GetPackageNum(int index, int resultLength)
        {
            string str = index.ToString("X").PadLeft(4, '0');
            str = str.Substring(2, 2) + str.Substring(0, 2);
            return str;
        }
        public bool OpenPort(string port)
        {
            if (serial.SerialOpen(port))
                return true;
            return false;
        }

        public void ClosePort()
        {
            if (serial != null)
            {
                // 将状态设置为 已完成
                serial.serialStatus = SerialOperationStreamUtil.SerialStatus.Done;
                serial.SerialClose();
            }
        }
        /// <summary>
        /// Only opens the port and returns true when SerialOpen succeeds. On an exception it logs
        /// it, closes the port and returns false.
        /// </summary>
        public bool Handshake(string com, string pwd = "00")
        {
            try
            {
                if (serial.SerialOpen(com))
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                LogsUtil.Info("握手异常:" + ex.ToString());
                ClosePort();
                return false;
            }
        }

        /// <summary>
        /// Polls every 100 ms for the WaitingForResults status that HandleConnectEvent sets.
        /// Because temp runs from 2 to 11, it gives up after ten waits, about one second.
        /// </summary>
        private bool TD037_HandShakeDone()
        {
            int temp = 1;
            int Maxtemp = 10;
            while (serial.serialFeedbackStatus != SerialOperationStreamUtil.SerialFeedbackStatus.WaitingForResults)
            {
                temp++;
                Task.Delay(100).Wait();
                if (temp > Maxtemp)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Pulls the device's data page by page. Each request carries serial.packageIndex, which
        /// the receive handler sets to the page number just received plus one, so the next request
        /// asks for the following page. Progress is reported after each reply, and the loop ends
        /// once serial.serialStatus becomes Upping.
        /// </summary>
        public void Read(string com)
        {
            if (serial.SerialOpen(com))
            {
                serial.packageIndex = 0;
                serial.serialStatus = SerialOperationStreamUtil.SerialStatus.UpReadTranstionMode;
                do
                {
                    string packageMark = DataConvertUtil.ASCIItoHEX("RDTP");

                    // The request is 4 marker bytes, 8 fixed header bytes and 10 data bytes that
                    // end in the little-endian page index. That is 44 hex digits, which matches
                    // the 22-byte count passed to the CRC call; "FF" closes the frame after the
                    // CRC.
                    string packageData = "0800010200000100" + GetPackageNum(serial.packageIndex, 2);
                    var sendMsg = packageMark + "0100000000000000" + packageData;
                    var msg = sendMsg + CRCUtil.CalculateCRC16(sendMsg, 22, 2) + "FF";
                    serial.DataSend(msg);

                    // Waits up to 21 polls of 50 ms (about 1.05 s) for the receive handler to set
                    // IsFinish. On timeout it reports Fail, closes the port and abandons the read.
                    int TimeOut = 0;
                    while (!serial.IsFinish)
                    {
                        if (TimeOut > 20)
                        {
                            UpdateProgress?.Invoke("Fail", 0, 0);
                            ClosePort();
                            return;
                        }
                        Task.Delay(50).Wait();
                        TimeOut++;
                    }
                    UpdateProgress?.Invoke("Progress", serial.packageIndex, serial.totalpackage);
                    // Cleared before the next request, so the next wait needs a fresh reply.
                    serial.IsFinish = false;
                } while (serial.serialStatus != SerialOperationStreamUtil.SerialStatus.Upping);
                UpdateProgress?.Invoke("Analyzing", 1, 1);
                ClosePort();
            }
            else
            {
                UpdateProgress?.Invoke("Fail", 0, 0);
                ClosePort();
            }
        }

        /// <summary>
        /// Sends the first 52470 bytes of Allbytes in 1024-byte packages, so totalpackage =
        /// ceil(52470 / 1024) = 52 and the last package carries 246 bytes. If the port does not
        /// open, Fail is reported without closing it.
        /// </summary>
        public void Write(string com)
        {
            if (serial.SerialOpen(com))
            {
                serial.packageIndex = 0;
                serial.serialStatus = SerialOperationStreamUtil.SerialStatus.DownloadMode;
                InitFactoryData();
                // When GetAllInfor returns false, nothing is sent; Fail is reported with 1,1 and
                // the port is closed.
                if (GetAllInfor())
                {
                    byte[] writeBytes = new byte[52470];
                    Array.Copy(Allbytes, 0, writeBytes, 0, 52470);

                    int packageSize = 1024;
                    serial.totalpackage = (int)Math.Ceiling(Convert.ToDouble(writeBytes.Length) / packageSize);
                    do
                    {
                        // The slice start comes from serial.packageIndex, which this loop never
                        // changes itself. For example, index 51 yields bytes 52224 to 52469.
                        byte[] sendMsgBytes = writeBytes.Skip(serial.packageIndex * packageSize).Take(packageSize).ToArray();
                        string packageMark = DataConvertUtil.ASCIItoHEX("RDTP");
                        // The data section is a length field (payload + 6; for example, 1024 + 6 =
                        // 1030 = 0x0406, sent as "0604"), the fixed "0100", then the package index
                        // and total, each two bytes low first, followed by the payload as hex
                        // without spaces.
                        string packageData = $"{GetPackageNum(sendMsgBytes.Length + 6, 2)}0100{GetPackageNum(serial.packageIndex, 2)}{GetPackageNum(serial.totalpackage, 2)}{DataConvertUtil.ByteToHexStr(sendMsgBytes).Replace(" ", "")}";
                        var sendMsg = packageMark + "0100000000000000" + packageData;
                        // The CRC byte count is the frame's own length; for a full package that is
                        // 4 + 8 + 8 + 1024 = 1044 bytes.
                        var msg = sendMsg + CRCUtil.CalculateCRC16(sendMsg, (short)(sendMsg.Length / 2), 2) + "FF";
                        serial.DataSend(msg);
                        // Progress is reported as soon as a package is sent, before its reply
                        // arrives.
                        UpdateProgress?.Invoke("Progress", serial.packageIndex, serial.totalpackage);

                        int TimeOut = 0;
                        // Uses the same 21 × 50 ms wait as Read; a timeout reports Fail and closes
                        // the port. The loop repeats until serial.serialStatus becomes
                        // DownloadDone.
                        while (!serial.IsFinish)
                        {
                            if (TimeOut > 20)
                            {
                                UpdateProgress?.Invoke("Fail", 0, 0);
                                ClosePort();
                                return;
                            }
                            Task.Delay(50).Wait();
                            TimeOut++;
                        }
                        serial.IsFinish = false;
                    } while (serial.serialStatus != SerialOperationStreamUtil.SerialStatus.DownloadDone);
                    UpdateProgress?.Invoke("Success", 1, 1);
                    ClosePort();
                }
                else
                {
                    UpdateProgress?.Invoke("Fail", 1, 1);
                    ClosePort();
                }
            }
            else
            {
                UpdateProgress?.Invoke("Fail", 0, 0);
            }
        }
        public bool Save(string filePath)
        {
            try
            {
                // Writes the shared table as JSON, overwriting any existing file; any exception is
                // logged and turned into false.
                File.WriteAllText(filePath, JsonUtil.ToJson(TD037_Table, false));
                return true;
            }
            catch (Exception ex)
            {
                LogsUtil.Info(ex.ToString());
                return false;
            }
        }

        public Task<bool> Open(string filePath)
        {
            try
            {
                // The shared TD037_Table is replaced only when the reader returns a table. Null or
                // an exception leaves the current table in place and yields false, and the
                // returned task is already completed.
                var table = TD037Reader.ReadJsonFile_TD037Cps(filePath);
                if (table == null)
                {
                    return Task.FromResult(false);
                }
                else
                {
                    TD037_Table = table;
                    return Task.FromResult(true);
                }
            }
            catch (Exception ex)
            {
                LogsUtil.Info(ex.ToString());
                return Task.FromResult(false);
            }

        } 

        public bool GenerateBinFile(string filePath)
        {
            try
            {
                // The file is created or overwritten with all 65466 bytes of Allbytes only when
                // CreateBinFile succeeds; failures are logged and return false.
                if (CreateBinFile())
                {
                    using (FileStream fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write)) //生成新文件，已有的文件则覆盖
                    {
                        fileStream.Write(Allbytes, 0, Allbytes.Length);
                        fileStream.Close();
                    }
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                LogsUtil.Info(ex.ToString());
                return false;
            }
        }

        public bool ReadJsonFile(string filePath)
        {
            try
            {
                return true;
            }
            catch (Exception ex)
            {

                LogsUtil.Info(ex.ToString());
                return false;
            }
        }

        public void HandleReciverEvent()
        {
            try
            {

                // Empties the static table, so every instance sees it cleared.
                TD037_Table.Clear();
            }
            catch (Exception ex)
            {

                LogsUtil.Info(ex.ToString());
            }
        }

        private bool GetCommissioningData()
        {
            try
            {
                return true;
            }
            catch
            {
                return false;
            }

        }

        private bool CreateBinFile()
        {
            try
            {
                // Runs InitFactoryData, then GetAllInfor, then GetCommissioningData, stopping at
                // the first false. GenerateBinFile writes the file only when this returns true.
                InitFactoryData();
                if (GetAllInfor())
                {
                    return GetCommissioningData();
                }
                return false;
            }
            catch (Exception ex)
            {
                LogsUtil.Info(ex.ToString());
                return false;
            }

        }

        private void InitFactoryData()
        {

        }

        public TD037_Channel GetValueIndex(TD037_Channel channel)
        {
            return channel;
        }

        public TD037_Channel SetValueIndex(TD037_Channel channel)
        {
            return channel;
        }

        /// <summary>
        /// Maps the device values 1, 2, 3, 5, 15, 20, 21, 28, 29, 30, 31 and 32 to indexes 1 to 12,
        /// with 31 and 32 crossed (31 → 12, 32 → 11); any other input gives 0.
        /// </summary>
        public int GetSkCode(int num)
        {
            switch (num)
            {
                case 1: return 1;
                case 2: return 2;
                case 3: return 3;
                case 5: return 4;
                case 15: return 5;
                case 20: return 6;
                case 21: return 7;
                case 28: return 8;
                case 29: return 9;
                case 30: return 10;
                case 31: return 12;
                case 32: return 11;
                default: return 0;
            }
        }

        /// <summary>
        /// Inverse of GetSkCode for 1 to 12; for example, 4 → 5 and 11 → 32, so
        /// GetSkCode(SetSkCode(n)) returns n for those values. Any other input gives 0.
        /// </summary>
        public int SetSkCode(int num)
        {
            switch (num)
            {
                case 1: return 1;
                case 2: return 2;
                case 3: return 3;
                case 4: return 5;
                case 5: return 15;
                case 6: return 20;
                case 7: return 21;
                case 8: return 28;
                case 9: return 29;
                case 10: return 30;
                case 11: return 32;
                case 12: return 31;
                default: return 0;
            }
        }

        /// <summary>
        /// Splits a received chunk into FE 9A frames and acts on heartbeat and result frames. It
        /// then always hands the raw chunk to HandleReciverSynInfoBackEvent, even when parsing
        /// threw, because that call sits outside the try. Chunks under 10 bytes skip the splitting
        /// entirely.
        /// </summary>
        private async Task HandleReciverFeedbackEvent(byte[] e)
        {
            try
            {
                byte[] feedbackBag = e.ToArray();
                if (feedbackBag.Length >= 10)
                {
                    byte[] targetArray = feedbackBag;
                    List<byte[]> Replies = new List<byte[]>();
                    for (int i = 0; i < targetArray.Length; i++)
                    {
                        while (targetArray.Length > 2 && (targetArray[0] != 0xFE || targetArray[1] != 0x9A))
                        {
                            targetArray = targetArray.Remove(targetArray[0]);
                        }
                        //结束符须在长度字节给出的包尾或之后
                        if (targetArray.Length > 2 && targetArray[i] == 0x69 && i >= targetArray[2] + 4)
                        {
                            // A frame ends at the first 0x69 at index byte[2] + 4 or later; a
                            // heartbeat with length byte 7 closes at index 11, giving a 12-byte
                            // reply. The rest of the buffer is kept, and i = -1 restarts the scan
                            // at its first byte.
                            Replies.Add(targetArray.Take(i + 1).ToArray());
                            targetArray = targetArray.Skip(i + 1).ToArray();
                            i = -1;
                        }
                    }

                    foreach (var data in Replies)
                    {
                        LogsUtil.Info("心跳包数据回传结果" + DataConvertUtil.ByteToHexStr(data));
                        // Heartbeat and result frames are 12 bytes: FE 9A 07 06, two id bytes,
                        // four status bytes, a check byte at index 10 and 0x69 at index 11. Four
                        // 55 bytes count as a heartbeat, four AA bytes set CallResult true and
                        // four EE bytes set it false; any other status is ignored.
                        if (data[0] == 0xFE && data[1] == 0x9A && data[2] == 0x07 && data[3] == 0x06 && data[11] == 0x69)
                        {
                            if (data[6] == 0x55 && data[7] == 0x55 && data[8] == 0x55 && data[9] == 0x55)
                            {
                                isConnect = true;
                                HeartbeatBagNum++;
                                string idHigh = data[4].ToString("X2");
                                string idLow = data[5].ToString("X2");
                                TD037_sysyemId = Convert.ToInt32(idHigh + idLow, 16).ToString();
                            }
                            if (data[6] == 0xAA && data[7] == 0xAA && data[8] == 0xAA && data[9] == 0xAA && data[11] == 0x69)
                            {
                                CallResult = true;
                                LogsUtil.Info("=============================================");
                                LogsUtil.Info("正确回传：" + DateTime.Now.ToString("HH:mm:ss fff"));
                                LogsUtil.Info("=============================================");
                            }
                            if (data[6] == 0xEE && data[7] == 0xEE && data[8] == 0xEE && data[9] == 0xEE && data[11] == 0x69)
                            {
                                CallResult = false;
                                LogsUtil.Info("=============================================");
                                LogsUtil.Info("错误回传：" + DateTime.Now.ToString("HH:mm:ss fff"));
                                LogsUtil.Info("=============================================");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogsUtil.Info(ex.ToString());
            }

            await HandleReciverSynInfoBackEvent(e);
        }

        public bool GetAllInfor()
        {                        
            return true;
        }

        /// <summary>
        /// Works like InitSerialOperationStream but installs HandleReciverReadyDownloadEvent, which
        /// forwards received text instead of parsing frames. It also does nothing if serial already
        /// exists.
        /// </summary>
        public void InitSerialDownloadStream()
        {
            if (serial == null)
            {
                serial = new SerialOperationStreamUtil();
                serial.BaudRate = 9600;
                serial.ConnectFunc = HandleConnectEvent;
                serial.ReciverFeedbackFunc = HandleReciverReadyDownloadEvent;
            }
        }
        /// <summary>
        /// Opens the port, switches to DownloadMode and stores both callbacks on serial. An
        /// exception is only logged, and a failed open is not reported; the method returns nothing
        /// either way.
        /// </summary>
        public void GotoDownload(string com, Func<Task> deviceIsReady, Func<string, Task> deviceFeedback)
        {
            try
            {
                if (serial.SerialOpen(com))
                {
                    serial.packageIndex = 0;
                    serial.serialStatus = SerialOperationStreamUtil.SerialStatus.DownloadMode;
                    serial.DeviceIsReadyUpdate = deviceIsReady;
                    serial.DeviceFeedback = deviceFeedback;
                }
            }
            catch (Exception ex)
            {
                LogsUtil.Info(ex.ToString());
            }
        }

        private async Task HandleReciverReadyDownloadEvent(byte[] e)
        {
            try
            {
                // Each received chunk is decoded to text and passed to DeviceFeedback. When the
                // text contains the "4====" line, the handler first blocks for 500 ms. Exceptions
                // are logged.
                byte[] bytes = e.ToArray();
                string textAll = DataConvertUtil.BytesToStr(bytes, 0, bytes.Length);
                if (textAll.Contains("4========================================================"))
                {
                    Task.Delay(500).Wait();
                }
                serial.DeviceFeedback?.Invoke(textAll);
            }
            catch (Exception ex)
            {

                LogsUtil.Info(ex.ToString());
            }

            await Task.CompletedTask;
        }

        private async Task HandleReciverSynInfoBackEvent(byte[] e)
        {
            try
            {
                byte[] feedbackBag = e.ToArray();
                // Checksum-valid chunks are matched against the page, settings and EE-reply
                // layouts. All except the EE reply are then answered with the 16 AA AA frame.
                // Checksum failures and exceptions get the 16 EE EE frame and clear CallResult.
                if (PageDataCheckDigitVer(feedbackBag))
                {
                    // A page frame is 208 bytes: length byte 0xCB (203), byte 4 = page count (0x32
                    // = 50), byte 5 = zero-based page number, 200 payload bytes at 6–205, the
                    // check byte at 206 and 0x69 at 207. A CB-typed chunk shorter than 208 bytes
                    // throws here and is answered through the catch.
                    if (feedbackBag[0] == 0xFE && feedbackBag[1] == 0x9A && feedbackBag[2] == 0xCB && (feedbackBag[4] == 0x32 && feedbackBag[207] == 0x69))
                    {
                        serial.IsFinish = true;
                        // Page number 0 becomes packageIndex 1, so its payload lands at offset 0
                        // and page 49 lands at 49 × 200 = 9800. Read sends this incremented index
                        // as its next request.
                        serial.packageIndex = feedbackBag[5];
                        serial.totalpackage = feedbackBag[4];
                        serial.packageIndex++;

                        int bytesLength = feedbackBag.Length;
                        // Skips the 6 header bytes and drops the check byte and end byte, leaving
                        // 208 − 8 = 200 payload bytes.
                        var AllMesg = (feedbackBag.Skip(6).Take(bytesLength - 8)).ToArray();
                        LogsUtil.Info("接收数据" + DataConvertUtil.ByteToHexStr(AllMesg));
                        // The payload is copied only when it is 1 to 200 bytes long and fits in
                        // Allbytes at that offset; otherwise the page is acknowledged but not
                        // stored.
                        if (AllMesg.Length != 0 && AllMesg.Length <= 200 && AllMesg.Length <= (Allbytes.Length - ((serial.packageIndex - 1) * 200)))
                        {
                            AllMesg.CopyTo(Allbytes, (serial.packageIndex - 1) * 200);
                            LogsUtil.Info($"接收数据包数序号{serial.packageIndex}");
                        }
                        // When the last page arrives (packageIndex equals the page count), a copy
                        // of the whole 65466-byte buffer is stored in the table, not just the
                        // received pages.
                        if (Allbytes != null && serial.packageIndex == serial.totalpackage)
                        {
                            CallResult = true;
                            serial.serialStatus = SerialOperationStreamUtil.SerialStatus.SynInfoDone;
                            TD037_Table["btnNameUPData"] = Allbytes.ToArray();
                            UpdateProgress?.Invoke("Success", 1, 1);
                        }
                    }
                    else if (feedbackBag[0] == 0xFE && feedbackBag[1] == 0x9A && feedbackBag[2] == 0xCB && (feedbackBag[4] == 0x0A && feedbackBag[207] == 0x69))
                    {

                        // Same page handling for a 10-page upload (byte 4 = 0x0A), stored under
                        // "btnNumberUPData" when its tenth page arrives.
                        serial.IsFinish = true;
                        serial.packageIndex = feedbackBag[5];
                        serial.totalpackage = feedbackBag[4];
                        serial.packageIndex++;

                        int bytesLength = feedbackBag.Length;
                        var AllMesg = (feedbackBag.Skip(6).Take(bytesLength - 8)).ToArray();
                        LogsUtil.Info("接收数据" + DataConvertUtil.ByteToHexStr(AllMesg));
                        if (AllMesg.Length != 0 && AllMesg.Length <= 200 && AllMesg.Length <= (Allbytes.Length - ((serial.packageIndex - 1) * 200)))
                        {
                            AllMesg.CopyTo(Allbytes, (serial.packageIndex - 1) * 200);
                            LogsUtil.Info($"接收数据包数序号{serial.packageIndex}");
                        }
                        if (Allbytes != null && serial.packageIndex == serial.totalpackage)
                        {
                            CallResult = true;
                            serial.serialStatus = SerialOperationStreamUtil.SerialStatus.SynInfoDone;
                            TD037_Table["btnNumberUPData"] = Allbytes.ToArray();
                            UpdateProgress?.Invoke("Success", 1, 1);
                        }
                    }
                    else if (feedbackBag[0] == 0xFE && feedbackBag[1] == 0x9A && feedbackBag[2] == 0x50 && (feedbackBag[84] == 0x69))
                    {
                        // The 85-byte settings frame (length byte 0x50 = 80, 0x69 at index 84) is
                        // a single page, so both counters are set to 1.
                        serial.IsFinish = true;
                        serial.packageIndex = 1;
                        serial.totalpackage = 1;

                        int bytesLength = feedbackBag.Length;
                        // Skips FE 9A and the length byte and drops the check byte and end byte,
                        // leaving 85 − 5 = 80 payload bytes, which are copied to the start of
                        // Allbytes.
                        var AllMesg = (feedbackBag.Skip(3).Take(bytesLength - 5)).ToArray();
                        LogsUtil.Info("接收数据" + DataConvertUtil.ByteToHexStr(AllMesg));
                        if (AllMesg.Length != 0 && AllMesg.Length <= 80)
                        {
                            AllMesg.CopyTo(Allbytes, 0);
                        }
                        Task.Delay(50).Wait();
                        if (Allbytes != null)
                        {
                            // Unlike the page branches, this branch leaves CallResult false while
                            // still reporting Success, after SyncInfo_HandleReciverEvent rebuilds
                            // the settings entry.
                            CallResult = false;
                            serial.serialStatus = SerialOperationStreamUtil.SerialStatus.SynInfoDone;
                            SyncInfo_HandleReciverEvent();
                            UpdateProgress?.Invoke("Success", 1, 1);
                        }
                    }
                    else if (feedbackBag[0] == 0xFE && feedbackBag[1] == 0x9A && feedbackBag[2] == 0x03 && feedbackBag[3] == 0x06 && feedbackBag[4] == 0xEE && feedbackBag[5] == 0xEE && feedbackBag[7] == 0x69)
                    {
                        // An FE 9A 03 06 EE EE reply only clears CallResult; returning here skips
                        // the acknowledgement below.
                        CallResult = false;
                        return;
                    }
                    // Every other checksum-valid chunk reaches this acknowledgement after a 50 ms
                    // pause, including heartbeat and result frames already handled by
                    // HandleReciverFeedbackEvent.
                    Task.Delay(50).Wait();
                    string msg = "16AAAA";
                    serial.DataSend("FE9A03" + msg + ConvertMethods.StrToHEX(ConvertMethods.CheckDigit(msg.ToUpper())) + "69");
                }
                else
                {
                    CallResult = false;
                    string msg = "16EEEE";
                    serial.DataSend("FE9A03" + msg + ConvertMethods.StrToHEX(ConvertMethods.CheckDigit(msg.ToUpper())) + "69");
                }
            }
            catch (Exception ex)
            {
                CallResult = false;
                LogsUtil.Info(ex.ToString());
                string msg = "16EEEE";
                serial.DataSend("FE9A03" + msg + ConvertMethods.StrToHEX(ConvertMethods.CheckDigit(msg.ToUpper())) + "69");
            }

            await Task.CompletedTask;

        }

        /// <summary>
        /// Handles the reciver event for sync information.
        /// </summary>
        public void SyncInfo_HandleReciverEvent()
        {
            try
            {
                if (Allbytes != null && Allbytes.Length >= 80)
                {
                    // Drops the previous entry and builds a new TD037_FunctionSetting. Its
                    // response time comes from Allbytes[1], which is byte 4 of the 85-byte
                    // settings frame because that frame's payload starts at byte 3.
                    TD037_Table.Remove("FunctionSettingData");
                    TD037_FunctionSetting feedbackFunctionSetting = new TD037_FunctionSetting();
                    

                    //延长回响时间
                    byte FunctionSetting_ResponseTime = Allbytes[1];
                    //延长回响时间定制机使用
                    feedbackFunctionSetting.Extension_ResponseTime = FunctionSetting_ResponseTime;

                    // Lighting is set true regardless of the received data.
                    feedbackFunctionSetting.Extension_Lighting = true;
                    TD037_Table["FunctionSettingData"] = feedbackFunctionSetting;

                  

                }
            }
            catch (Exception ex)
            {
                LogsUtil.Info("应答解析错误：" + ex.ToString());
            }
        }


        public void SendData(string text)
        {
            try
            {
                //清除上次的回传结果，发送失败或设备未回传时 CallBack 为 false
                CallResult = false;
                // An exception from the send is logged and swallowed, leaving CallResult false for
                // the next CallBack.
                serial.DataSend(text);

            }
            catch (Exception ex)
            {
                LogsUtil.Info(ex.ToString());
            }

        }

        public void SendText(string text)
        {
            try
            {
                // Passes the text straight to serial.SendText; exceptions are logged and not
                // rethrown.
                serial.SendText(text);
            }
            catch (Exception ex)
            {

                LogsUtil.Info(ex.ToString());
            }
        }
        /// <summary>
        /// A changed HeartbeatBagNum resets the miss count and an unchanged one adds a miss. The
        /// sixth miss in a row (more than 5) marks the link lost and restarts the count, and
        /// isConnect becomes true again only when a heartbeat frame arrives.
        /// </summary>
        public (bool, string) HeartbeatBag() {
            if (lastHeartbeatBagNum != HeartbeatBagNum)
            {
                lastHeartbeatBagNum = HeartbeatBagNum;
                missedHeartbeats = 0;
            }
            else
                missedHeartbeats++;
            var count = 5;
            if (missedHeartbeats > count)
            {
                isConnect = false;
                missedHeartbeats = 0;
            }
            LogsUtil.Info($"心跳包{DateTime.Now}：{isConnect}/{TD037_sysyemId}");
            return (isConnect, TD037_sysyemId);
        }

        /// <summary>
        /// Calls the back asynchronously.
        /// </summary>
        public async Task<bool> CallBack()
        {
            // Always waits a full second, then returns whatever CallResult the receive handlers
            // have set by then; an earlier reply does not shorten the wait.
            await Task.Delay(1000);
            return CallResult;
        }

        /// <summary>
        /// Rejects chunks of 6 bytes or fewer, and those shorter than their length byte when that
        /// byte exceeds 6. Otherwise it compares the second-to-last byte with CheckDigit2 over
        /// bytes 3 to Length − 3. For a 208-byte page, length byte 203 needs 202 ≥ 197, and the
        /// check byte at 206 covers bytes 3–205.
        /// </summary>
        public static bool PageDataCheckDigitVer(byte[] currentPageByte)
        {

            string strBCC;

            if (currentPageByte.Length > 6)
            {
                int minDataLength = currentPageByte[2] > 6 ? currentPageByte[2] - 6 : 0;
                if ((currentPageByte.Length - 6) >= minDataLength)
                {
                    byte[] checksumByte = (currentPageByte.Skip(currentPageByte.Length - 2).Take(1).ToArray());
                    strBCC = ConvertMethods.StrToHEX(ConvertMethods.CheckDigit2((currentPageByte.Skip(3).Take(currentPageByte.Length - 5).ToArray())));                    
                    if (!DataConvertUtil.ByteToHexStr(checksumByte).Replace(" ", "").Equals(strBCC))
                    {
                        return false;
                    }
                }
                else
                    return false;
            }
            else
                return false;
            return true;
        }




    }

}
