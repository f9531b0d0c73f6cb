/*
 * Wraps one static RJCP SerialPortStream shared by every instance. The constructor creates it when
 * it is missing or closed, SerialOpen configures it and attaches the event handlers, and DataSend,
 * SendText, SendHex and SendBytes write to it. Sp_DataReceived reads each incoming chunk and
 * routes it by the caller-set serialStatus to ConnectFunc or ReciverFeedbackFunc. Callers set
 * serialStatus before sending so that the reply is routed to the right callback.
 */
using RJCP.IO.Ports;
using ZenveRel.Utils;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;


namespace ZenveRel.Utils
{
    public class SerialOperationStreamUtil
    {
        public Func<System.Threading.Tasks.Task> DeviceIsReadyUpdate { get; set; }
        public Func<string,Task> DeviceFeedback { get; set; }
        /// <summary>
        /// Invoked with true when Sp_DataReceived accepts a handshake reply.
        /// </summary>
        public Func<bool, Task> ConnectFunc;
        /// <summary>
        /// Receives every chunk read while the status is None, SynInfoDone, Reading, Writing,
        /// ReadDone or WriteDone.
        /// </summary>
        public Func<byte[] , Task> ReciverFeedbackFunc;
        /// <summary>
        /// 波特率
        /// </summary>
        public int BaudRate { get; set; } = 9600;

        public string PortName { get; set; } = "";

        /// <summary>
        /// Static, so SerialCheck, SendHex and SendBytes depend on an instance having been
        /// constructed first; before that, stream is null.
        /// </summary>
        public static RJCP.IO.Ports.SerialPortStream stream;
        public enum SerialFeedbackStatus
        {
            Normal,
            NoResponse, Wrong,
            Init, WaitingForResults, 等待设备上传
        }

        public enum SerialStatus
        {
            ReadDone,
            WriteDone,
            HandShakeDone,//握手成功
            Reading,
            Writing,
            HandShake,
            None,
            SynInfo,SynInfoDone,
            Init, Close, Done, Already, 成功,
            UpReadTranstionMode, Upping, DownloadMode, DownloadDone
        }

        /// <summary>
        /// A staging queue that is emptied at the end of every data event, so no bytes carry over
        /// from one event to the next.
        /// </summary>
        public Queue<byte> resultBytes { get; set; } = new Queue<byte>();

        /// <summary>
        /// Receives a copy of the latest chunk, up to 0x1000 bytes.
        /// </summary>
        private byte[] Buff = new byte[0x1000];

        public bool IsFinish = false;

        public bool IsSingleFinish = false;
        
        /// <summary>
        /// 总包数
        /// </summary>
        public int totalpackage = 2;

        public int packageSingleIndex = 0, packageIndex = 0;

        /// <summary>
        /// Selects where Sp_DataReceived sends incoming data.
        /// </summary>
        public SerialStatus serialStatus = SerialStatus.None;
        public SerialFeedbackStatus serialFeedbackStatus = SerialFeedbackStatus.Normal;
        public SerialOperationStreamUtil()
        {
            // An open stream is kept, so creating a new instance does not disturb a port that is
            // already connected.
            if (stream == null || !stream.IsOpen) stream = new SerialPortStream();
        }

        /// <summary>
        /// 获取新增的串口
        /// </summary>
        /// <returns></returns>
        public static List<string> SerialCheck()
        {
            List<string> strings = new List<string>();
            strings.AddRange(stream.GetPortNames());
            return strings;
        }

        /// <summary>
        /// 串口打开
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        public bool SerialOpen(string port)
        {
            if (stream != null)
            {
                if (stream.IsOpen == true)
                {
                    // An already open port returns true without applying the new port name or
                    // BaudRate.
                    return true;
                }
                try
                {
                    stream.Close();
                }
                catch { }
                stream.PortName = port;
                stream.BaudRate = BaudRate;
                stream.StopBits = StopBits.One;

                stream.DataBits = 8;

                stream.Parity = Parity.None;
                // Reads time out after 200 ms.
                stream.ReadTimeout = 200;
                stream.Handshake = Handshake.None;
                stream.Encoding = Encoding.GetEncoding("utf-8");
                //同一个串口流再次打开时先移除之前加上的事件，避免重复处理
                stream.ErrorReceived -= Sp_ErrorReceived;
                // Removing before adding keeps a reopened stream from calling the handlers twice
                // for each event.
                stream.DataReceived -= Sp_DataReceived;
                stream.PinChanged -= Sp_PortChanged;
                stream.ErrorReceived += new EventHandler<RJCP.IO.Ports.SerialErrorReceivedEventArgs>(Sp_ErrorReceived);
                stream.DataReceived += new EventHandler<RJCP.IO.Ports.SerialDataReceivedEventArgs>(Sp_DataReceived);
                stream.PinChanged += new EventHandler<SerialPinChangedEventArgs>(Sp_PortChanged);
                try
                {
                    // The handlers are attached before Open, so the first received bytes already
                    // have a handler.
                    stream.Open();
                    // RTS is raised only after the port has opened.
                    stream.RtsEnable = true;
                    LogsUtil.Info("打开串口" + PortName);
                    return true;
                }
                catch
                {
                    //打开串口失败后，相应标志位取消
                    LogsUtil.Info("串口" + PortName + "打开失败,串口处于关闭状态");
                    // Any exception from Open is logged and reported as false.
                    return false;
                }
            }
            else
            {
                LogsUtil.Info("串口" + PortName + "打开失败,串口不存在");
                return false;
            }

        }

        /// <summary>
        /// 串口错误接受事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Sp_ErrorReceived(object sender, RJCP.IO.Ports.SerialErrorReceivedEventArgs e)
        {

        }
        /// <summary>
        /// 串口关闭
        /// </summary>
        public void SerialClose()
        {
            if (stream != null && stream.IsOpen)
            {
                stream.Close();
                LogsUtil.Info("关闭串口" + PortName);
            }
            else
            {
                LogsUtil.Info("串口" + PortName + "关闭失败,串口处于关闭状态");
            }
        }
        /// <summary>
        /// 串口数据接受事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Sp_DataReceived(object sender, RJCP.IO.Ports.SerialDataReceivedEventArgs e)
        {
            byte[] bytes = new byte[stream.ReadBufferSize];
            // Read returns only the bytes available now, up to ReadBufferSize. A frame that
            // arrives over several events is handed on as separate chunks.
            int ret = stream.Read(bytes, 0, bytes.Length);
            for (int i = 0; i < ret; i++)
            {
                resultBytes.Enqueue(bytes[i]);
            }
            // curt holds exactly the ret bytes read, taken back out of the queue.
            var curt = new byte[ret];
            for (int j = 0; j < curt.Length; j++)
            {
                curt[j] = resultBytes.Dequeue();
                if (j < Buff.Length)
                    Buff[j] = curt[j];
            }
            resultBytes.Clear();
            
            LogsUtil.Info("接收数据" + curt.ByteToHexStr());
            // Statuses without a case, such as Init or Close, drop the chunk after it has been
            // logged.
            switch (serialStatus)
            {
                case SerialStatus.None:
                case SerialStatus.SynInfoDone:
                    ReciverFeedbackFunc?.Invoke(curt);
                    break;
                case SerialStatus.HandShake:
                    // A handshake reply is accepted only when the chunk has at least 24 bytes,
                    // bytes 14 and 15 are 0x00 0x01, and byte 20 is not 0x01. Otherwise nothing is
                    // signalled.
                    if (curt.Length >= 24)
                    {
                        if (curt[14] == 0x00 && curt[15] == 0x01)
                        {
                            if (curt[20] != 0x01)
                            {
                                ConnectFunc?.Invoke(true);
                            }
                        }
                    }
                    break;
                case SerialStatus.HandShakeDone:
                    // In HandShakeDone, any received data reports the connection as made.
                    ConnectFunc?.Invoke(true);
                    break;
                case SerialStatus.Reading:
                    ReciverFeedbackFunc?.Invoke(curt);
                    LogsUtil.Info(curt.ByteToHexStr());
                    break;
                case SerialStatus.Writing:
                    ReciverFeedbackFunc?.Invoke(curt);
                    LogsUtil.Info(curt.ByteToHexStr());
                    break;
                case SerialStatus.ReadDone:
                    ReciverFeedbackFunc?.Invoke(curt);
                    LogsUtil.Info(curt.ByteToHexStr());
                    break;
                case SerialStatus.WriteDone:
                    ReciverFeedbackFunc?.Invoke(curt);
                    LogsUtil.Info(curt.ByteToHexStr());
                    break;
            }
        }


        /// <summary>
        /// 串口端口改变时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Sp_PortChanged(object sender, RJCP.IO.Ports.SerialPinChangedEventArgs e)
        {
            
        }

        /// <summary>
        ///发送数据
        /// </summary>
        /// <param name="data"></param>
        public bool DataSend(string data)
        {
            try
            {
                if (stream != null && stream.IsOpen == true)
                {
                    // Exceptions from SendHex, such as a FormatException for bad hex text or a
                    // write error, are caught below and returned as false.
                    SendHex(data);
                    LogsUtil.Info("发送数据成功,数据:" + data);
                    return true;
                }
                else
                {
                    LogsUtil.Info("发送数据失败,串口处于关闭状态,数据:" + data);
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogsUtil.Info("发送数据失败,数据:" + data + "\r\n 报错内容:" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 发送文本
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool SendText(string data)
        {

            try
            {
                // The port is not checked for being open here; any exception is returned as false.
                byte[] bytes = Encoding.GetEncoding("UTF-8").GetBytes(data);
                stream.Write(bytes, 0, bytes.Length);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 发送指令
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static void SendHex(string data)
        {
            // "AB CD" is sent as {0xAB, 0xCD}. Exceptions go to the caller, since nothing is
            // caught here.
            byte[] bytes = DataConvertUtil.HexStrToBytes(data);
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// 发送byte[]
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static async Task SendBytes(byte[] byts)
        {
            // The write is synchronous, and the returned task is already complete.
            stream.Write(byts, 0, byts.Length);
            await Task.CompletedTask;
        }
    }
}
