/*
 * Drives a TD186 radio over a serial port. It reads and writes the device's parameter data in
 * numbered RDTP packets, saves and loads the parameter table as JSON, and writes a binary image.
 * It also tracks the heartbeat and call-result frames the device sends back. One of the two Init
 * methods must run first, because they create the SerialOperationStreamUtil instance every port
 * operation uses and choose which receive handler it calls. Read and Write each send one packet,
 * then poll the helper's IsFinish flag until the receive side acknowledges it, repeating until the
 * helper's status reaches ReadDone or 成功. The parameter table, byte image, system id and call
 * result are static, so all instances share them.
 */
using CpsHelper.Abstract;
using CpsHelper.Spec.TD186;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZenveRel.Model.Spec;
using ZenveRel.Utils;
using System.Collections;
using BlazorComponent;

namespace CpsHelper.Spec
{
    public class TD186Cps : ICps
    {
        /// <summary>
        /// Starts true; the receive handler sets it true on each heartbeat frame, and HeartbeatBag
        /// sets it false after too many polls without one.
        /// </summary>
        public bool isConnect
        {
            get; set;
        } = true;

        /// <summary>
        /// Four-character ASCII packet head, the same text Read and Write convert to hex for each
        /// packet.
        /// </summary>
        public string orderTitle = "RDTP";

        /// <summary>
        /// Decimal text of the 16-bit id carried in bytes 3 and 4 of the last heartbeat frame.
        /// </summary>
        public static string TD186_sysyemId
        {
            get; set;
        } = string.Empty;

        /// <summary>
        /// Result of the last call request: SendData clears it, AA or EE reply frames set it true
        /// or false, and CallBack reads it.
        /// </summary>
        public static bool CallResult
        {
            get; set;
        } = false;

        /// <summary>
        /// These properties are separate from ICps.GetYmodemSTX and GetYmodemDataSize, which this
        /// class does not implement, so calls made through the interface still get the interface
        /// values 0x01 and 128.
        /// </summary>
        public byte YmodemSTX
        {
            get; set;
        } = 0x02;

        public int YmodemDataSize
        {
            get; set;
        } = 1024;

        /// <summary>当前发送的数据包数量</summary>
        public Action<string, int, int>? UpdateProgress
        {
            get; set;
        }

        /// <summary>
        /// 设备握手包
        /// </summary>
        public static Hashtable TD186_Table = new Hashtable();

        /// <summary>
        /// 串口操作
        /// </summary>
        public SerialOperationStreamUtil? serial;

        /// <summary>
        /// 写入CMP文件的字节流
        /// </summary>
        public static byte[] Allbytes = new byte[65466];

        /// <summary>
        /// Counts consecutive HeartbeatBag polls that saw no new heartbeat frame; it resets when
        /// one arrives or when the link is declared lost.
        /// </summary>
        public int missedHeartbeats = 0;

        /// <summary>
        /// Incremented by the receive handler for each heartbeat frame; HeartbeatBag compares it
        /// with lastHeartbeatBagNum to spot new ones.
        /// </summary>
        public int HeartbeatBagNum = 0;

        private int lastHeartbeatBagNum;

        /// <summary>
        /// Creates the helper only once, so if InitSerialDownloadStream ran first, serial keeps the
        /// download receive handler and this call changes nothing.
        /// </summary>
        public void InitSerialOperationStream()
        {
            if (serial == null)
            {
                serial = new SerialOperationStreamUtil();
                serial.BaudRate = 9600;
                serial.ConnectFunc = HandleConnectEvent;
                // Routes raw received bytes to the frame parser that handles heartbeat and
                // call-result frames.
                serial.ReciverFeedbackFunc = HandleReciverFeedbackEvent;
            }
        }

        private async Task HandleConnectEvent(bool Isconnect)
        {
            if (Isconnect)
            {
                // This is the status TD186_HandShakeDone waits for.
                serial!.serialFeedbackStatus = SerialOperationStreamUtil.SerialFeedbackStatus.等待设备上传;
            }
            await Task.CompletedTask;
        }

        /// <summary>
        /// 生成当前的包数量
        /// </summary>
        /// <param name="index"></param>
        /// <param name="resultLength"></param>
        /// <returns></returns>
        private string GetPackageNum(int index, int resultLength)
        {
            // Writes the number as a 16-bit little-endian hex pair: 258 gives "0102", which is
            // swapped to "0201", and 1030 gives "0406", then "0604".
            string indexHex = index.ToString("X").PadLeft(4, '0');
            indexHex = indexHex.Substring(2, 2) + indexHex.Substring(0, 2);
            return indexHex;
        }

        public bool OpenPort(string port)
        {
            // Requires an Init method to have run, since serial is used here without a null check.
            if (serial.SerialOpen(port))
            {
                return true;
            }
            return false;
        }

        public void ClosePort()
        {
            if (serial != null)
            {
                // Status is reset before closing, so the next operation starts from None.
                serial.serialStatus = SerialOperationStreamUtil.SerialStatus.None;
                serial.SerialClose();
            }
        }

        public bool Handshake(string com, string pwd = "00")
        {
            try
            {
                // Success here means only that SerialOpen succeeded; on an exception the port is
                // closed and false is returned.
                if (serial.SerialOpen(com))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogsUtil.Info("握手异常:" + ex.ToString());
                ClosePort();
                return false;
            }
        }

        private bool TD186_HandShakeDone()
        {
            // Polls up to ten times at 100 ms: waitCount runs from 2 to 11, and the value 11
            // returns false after about one second.
            int waitCount = 1;
            while (serial!.serialFeedbackStatus != SerialOperationStreamUtil.SerialFeedbackStatus.等待设备上传)
            {
                waitCount++;
                Task.Delay(100).Wait();
                if (waitCount > 10)
                {
                    return false;
                }
            }
            return true;
        }

        public void Read(string com)
        {
            if (serial.SerialOpen(com))
            {
                serial.packageIndex = 0;
                serial.serialStatus = SerialOperationStreamUtil.SerialStatus.Reading;
                do
                {
                    /// 发送数据
                    string head = DataConvertUtil.ASCIItoHEX("RDTP");
                    string packageIndexHex = GetPackageNum(serial.packageIndex, 2);
                    string thisData = "";
                    string data;
                    // Head (4 ASCII bytes, 8 hex characters), 32 fixed hex characters and the
                    // 4-character index make 44 hex characters, which is why the CRC covers 44 / 2
                    // = 22 bytes; "FF" closes the packet.
                    thisData = head + "01000000000000000800010200000100" + packageIndexHex;
                    data = thisData + CRCUtil.CalculateCRC16(thisData, Convert.ToInt16(44 / 2), 2) + "FF";
                    serial.DataSend(data);
                    int isFinishCount = 0;
                    // Waits for the receive side to set IsFinish; more than 20 checks at 50 ms,
                    // about one second, aborts with a Fail report and closes the port.
                    while (!serial.IsFinish)
                    {
                        if (isFinishCount > 20)
                        {
                            UpdateProgress?.Invoke("Fail", 0, 0);
                            ClosePort();
                            return;
                        }
                        Task.Delay(50).Wait();
                        isFinishCount++;
                    }
                    // In Read, progress is reported only after the packet is acknowledged.
                    UpdateProgress?.Invoke("Progress", serial.packageIndex, serial.totalpackage);
                    // Cleared so the next packet waits for its own acknowledgement.
                    serial.IsFinish = false;
                } while (serial.serialStatus != SerialOperationStreamUtil.SerialStatus.ReadDone);
                // The loop has ended because the helper reported ReadDone; the "Analyzing" 1/1
                // report tells the caller the data is in.
                UpdateProgress?.Invoke("Analyzing", 1, 1);
                ClosePort();
            }
            else
            {
                UpdateProgress?.Invoke("Fail", 0, 0);
                ClosePort();
            }
        }

        public void Write(string com)
        {
            if (serial.SerialOpen(com))
            {
                serial.packageIndex = 0;
                serial.serialStatus = SerialOperationStreamUtil.SerialStatus.Writing;

                // Prepares the image before slicing it; if GetAllInfor returns false, the write
                // stops with Fail 1/1.
                InitFactoryData();
                if (GetAllInfor())
                {
                    // Only the first 52470 of Allbytes' 65466 bytes are sent.
                    byte[] writebytes = new byte[52470];
                    Array.Copy(Allbytes, 0, writebytes, 0, 52470);

                    //一个通讯包读取或写入的字节数量
                    int packageSize = 1024;
                    //一个整个程序所需发送的所有包数
                    serial.totalpackage = (int)Math.Ceiling(Convert.ToDouble(writebytes.Length) / packageSize);
                    // With 52470 bytes at 1024 per packet, totalpackage is ceil(52470 / 1024) =
                    // 52: packets 0 to 50 carry 1024 bytes each and packet 51 carries the
                    // remaining 246.
                    do
                    {
                        // packageIndex selects the slice, so packet n covers bytes n*1024 up to
                        // n*1024+1023, or fewer at the end.
                        byte[] sendBytes = writebytes.Skip(serial.packageIndex * packageSize).Take(packageSize).ToArray();
                        string head = DataConvertUtil.ASCIItoHEX("RDTP");
                        // The body is the length (data bytes + 6, so 1024 gives 1030, written
                        // "0604"), a fixed "0100", then the packet index and the packet total as
                        // little-endian 16-bit hex, followed by the data as hex without spaces.
                        string thisDataBody = GetPackageNum(sendBytes.Length + 6, 2)
                            + "0100" + GetPackageNum(serial.packageIndex, 2)
                            + GetPackageNum(serial.totalpackage, 2) +
                            DataConvertUtil.ByteToHexStr(sendBytes).Replace(" ", "");
                        string thisData = head + "0100000000000000" + thisDataBody;
                        string data;
                        // Unlike Read, the CRC length comes from the actual hex string, because
                        // the last slice is shorter.
                        data = thisData + CRCUtil.CalculateCRC16(thisData, Convert.ToInt16(thisData.Length / 2), 2) + "FF";
                        serial.DataSend(data);
                        // In Write, progress is reported before the acknowledgement arrives.
                        UpdateProgress?.Invoke("Progress", serial.packageIndex, serial.totalpackage);

                        int isFinishCount = 0;
                        while (!serial.IsFinish)
                        {
                            if (isFinishCount > 20)
                            {
                                UpdateProgress?.Invoke("Fail", 0, 0);
                                ClosePort();
                                return;
                            }
                            Task.Delay(50).Wait();
                            isFinishCount++;
                        }
                        serial.IsFinish = false;
                    } while (serial.serialStatus != SerialOperationStreamUtil.SerialStatus.成功);
                    // Reached once the helper's status is 成功.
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
                string? json;
                // Serializes the shared static table, so it saves whatever the last Open or
                // receive step left there.
                json = JsonUtil.ToJson(TD186_Table, false);
                File.WriteAllText(filePath, json);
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
                var table = TD186Reader.ReadJsonFile_TD186Cps(filePath);

                if (table == null)
                {
                    return Task.FromResult(false);
                }
                // Replaces the static table for every instance; on a null result the old table is
                // kept.
                TD186_Table = table;
                return Task.FromResult(true);
            }
            catch (Exception ex)
            {
                LogsUtil.Info(ex.ToString());
                return Task.FromResult(false);
            }
        }

        /// <summary>
        /// 生成CMP文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool GenerateBinFile(string filePath)
        {
            try
            {
                if (CreateBinFile())
                {
                    // FileMode.Create truncates an existing file, and all 65466 bytes of Allbytes
                    // are written, not only the 52470 that Write sends.
                    using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                    {
                        fs.Write(Allbytes, 0, Allbytes.Length);
                        fs.Close();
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
                // Empties the table shared by all instances.
                TD186_Table.Clear();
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
                // Runs InitFactoryData, GetAllInfor and GetCommissioningData in that order; a
                // false from either of the last two stops file generation.
                InitFactoryData();
                if (GetAllInfor())
                {
                    return GetCommissioningData();
                }
                else
                {
                    return false;
                }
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

        /// <summary>
        /// 统一参数起始
        /// </summary>
        /// <returns></returns>
        public TD186_Channel GetValueIndex(TD186_Channel channel)
        {
            return channel;
        }

        /// <summary>
        /// 参数起始转化为实际下发值
        /// </summary>
        /// <returns></returns>
        public TD186_Channel SetValueIndex(TD186_Channel channel)
        {
            return channel;
        }

        public int GetSkCode(int num)
        {
            // Maps raw code values to positions 1 to 12, and SetSkCode is its inverse; near the
            // end, 32 maps to 11 and 31 to 12, and any other value gives 0.
            switch (num)
            {
                case 1:
                    return 1;
                case 2:
                    return 2;
                case 3:
                    return 3;
                case 5:
                    return 4;
                case 15:
                    return 5;
                case 20:
                    return 6;
                case 21:
                    return 7;
                case 28:
                    return 8;
                case 29:
                    return 9;
                case 30:
                    return 10;
                case 32:
                    return 11;
                case 31:
                    return 12;
                default:
                    return 0;
            }
        }

        public int SetSkCode(int num)
        {
            // Inverse of GetSkCode: 4 gives 5, 5 gives 15 and 12 gives 31, while anything outside
            // 1 to 12 gives 0, which GetSkCode also maps back to 0.
            switch (num)
            {
                case 1:
                    return 1;
                case 2:
                    return 2;
                case 3:
                    return 3;
                case 4:
                    return 5;
                case 5:
                    return 15;
                case 6:
                    return 20;
                case 7:
                    return 21;
                case 8:
                    return 28;
                case 9:
                    return 29;
                case 10:
                    return 30;
                case 11:
                    return 32;
                case 12:
                    return 31;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// 处理接收回调函数
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private async Task HandleReciverFeedbackEvent(byte[] e)
        {
            try
            {
                byte[] buffer = e.ToArray();
                // Inputs shorter than 10 bytes, the size of one heartbeat frame, are ignored.
                if (buffer.Length >= 10)
                {
                    byte[] temp = buffer;
                    List<byte[]> bytes = new List<byte[]>();

                    // Splits the buffer into frames. Leading bytes are dropped until the FE 9A
                    // header, and a frame ends at the first 0x69 at or after index temp[2] + 4;
                    // with a length byte of 5 that is index 9, giving a 10-byte frame. Setting i
                    // to -1 restarts the scan on the rest of the buffer.
                    for (int i = 0; i < temp.Length; i++)
                    {
                        while (temp.Length > 2 && (temp[0] != 0xFE || temp[1] != 0x9A))
                        {
                            temp = temp.Remove(temp[0]);
                        }
                        //结束符须在长度字节给出的包尾或之后
                        if (temp.Length > 2 && temp[i] == 0x69 && i >= temp[2] + 4)
                        {
                            bytes.Add(temp.Take(i + 1).ToArray());
                            temp = temp.Skip(i + 1).ToArray();
                            i = -1;
                        }
                    }

                    foreach (var item in bytes)
                    {
                        LogsUtil.Info("心跳包数据回传结果" + DataConvertUtil.ByteToHexStr(item));
                        // Only 10-byte frames with length byte 05 are acted on; bytes 5 to 7
                        // repeat one marker value that picks the frame type.
                        if (item[0] == 0xFE && item[1] == 0x9A && item[2] == 05 && item[9] == 0x69)
                        {
                            // Either 55 55 55 or F2 F2 F2 marks a heartbeat.
                            if (item[5] == 0x55 && item[6] == 0x55 && item[7] == 0x55 || item[5] == 0xF2 && item[6] == 0xF2 && item[7] == 0xF2)
                            {
                                isConnect = true;
                                HeartbeatBagNum++;
                                string idHigh = item[3].ToString("X2");
                                string idLow = item[4].ToString("X2");
                                // Bytes 3 and 4 form a big-endian id: 0x01 and 0x2C give "012C",
                                // stored as "300".
                                TD186_sysyemId = Convert.ToInt32(idHigh + idLow, 16).ToString();
                            }
                            // AA AA AA reports a successful call and EE EE EE a failed one; 105 is
                            // 0x69, the end byte.
                            if (item[5] == 0xAA && item[6] == 0xAA && item[7] == 0xAA && item[9] == 105)
                            {
                                CallResult = true;
                                LogsUtil.Info("=============================================");
                                LogsUtil.Info("正确回传：" + DateTime.Now.ToString("HH:mm:ss fff"));
                                LogsUtil.Info("=============================================");
                            }
                            if (item[5] == 0xEE && item[6] == 0xEE && item[7] == 0xEE && item[9] == 105)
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
            await Task.CompletedTask;
        }

        /// <summary>
        /// 获取全部参数
        /// </summary>
        /// <returns></returns>
        public bool GetAllInfor()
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

        /// <summary>
        /// 开启下载串口
        /// </summary>
        public void InitSerialDownloadStream()
        {
            // Same one-time creation as InitSerialOperationStream, but with the download receive
            // handler; whichever Init runs first decides the handler.
            if (serial == null)
            {
                serial = new SerialOperationStreamUtil();
                serial.BaudRate = 9600;
                serial.ConnectFunc = HandleConnectEvent;
                serial.ReciverFeedbackFunc = HandleReciverReadyDownloadEvent;
            }
        }

        public void GotoDownload(string com, Func<Task> deviceIsReady, Func<string, Task> deviceFeedback)
        {
            try
            {
                // Download state is set up only when the port opens; the callbacks are stored on
                // the helper and read back by HandleReciverReadyDownloadEvent.
                if (serial.SerialOpen(com))
                {
                    serial.packageIndex = 0;
                    serial.serialStatus = SerialOperationStreamUtil.SerialStatus.Writing;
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
                byte[] buffer = e.ToArray();
                // Download-mode receiver: the bytes are decoded to text and every chunk is passed
                // to the DeviceFeedback callback stored by GotoDownload.
                string txt = DataConvertUtil.BytesToStr(buffer, 0, buffer.Length);
                if (txt.Contains("4========================================================"))
                {
                    // Blocks for 500 ms before forwarding when the text contains this marker line.
                    Task.Delay(500).Wait();
                }

                serial.DeviceFeedback?.Invoke(txt);
            }
            catch (Exception ex)
            {
                LogsUtil.Info(ex.ToString());
            }
            await Task.CompletedTask;
        }

        public void SendData(string text)
        {
            try
            {
                //清除上次的回传结果，发送失败或设备未回传时 CallBack 为 false
                CallResult = false;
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
                // Sends through the helper's SendText, not DataSend.
                serial.SendText(text);
            }
            catch (Exception ex)
            {
                LogsUtil.Info(ex.ToString());
            }
        }

        /// <summary>
        /// Meant to be polled on a timer. A poll that finds HeartbeatBagNum unchanged counts as a
        /// miss, and on the sixth miss in a row isConnect becomes false and the count restarts.
        /// isConnect then stays false until the next heartbeat frame sets it true.
        /// </summary>
        public (bool, string) HeartbeatBag()
        {
            //先判断心跳包是否已经更新
            if (lastHeartbeatBagNum != HeartbeatBagNum)
            {
                lastHeartbeatBagNum = HeartbeatBagNum;
                missedHeartbeats = 0;
            }
            else
            {
                missedHeartbeats++;
            }

            int count = 5;
            if (missedHeartbeats > count)
            {
                isConnect = false;
                missedHeartbeats = 0;
            }

            LogsUtil.Info($"心跳包{DateTime.Now}：{isConnect}/{TD186_sysyemId}");
            return (isConnect, TD186_sysyemId);
        }

        public async Task<bool> CallBack()
        {
            // Waits one second after SendData for an AA or EE reply, then returns the latest
            // CallResult, which is still false if no reply arrived.
            await Task.Delay(1000);
            return CallResult;
        }
    }
}
