/*
 * Drives a serial device through one shared SerialOperationStreamUtil channel. Reads and writes
 * send hex frames built from the hex of "RDTP", a fixed header, a content field, a CRC16 and "FF".
 * Each frame waits on the channel's IsFinish flag before the next one goes out. Received bytes go
 * to HandleReciverFeedbackEvent or HandleReciverReadyDownloadEvent, whichever Init method built
 * the channel; these update the static system id and CallResult and the heartbeat counter that
 * HeartbeatBag and CallBack poll. The static TD157_Table is saved and loaded as JSON, and Allbytes
 * is the byte image sent to the device or written to a bin file. An Init method must run before
 * OpenPort, Read or Write, because they use serial without a null check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BlazorComponent;
using CpsHelper.Abstract;
using ZenveRel.Model;
using static ZenveRel.Utils.SerialOperationStreamUtil;
using ZenveRel.Model.Spec;
using ZenveRel.Utils;
using static ZenveRel.Utils.CRCUtil;
using static ZenveRel.Utils.DataConvertUtil;
using CpsHelper.Spec.TD157;

namespace CpsHelper.Spec;
/// <summary>
/// The table, Allbytes, system id and CallResult are static, so every TD157Cps instance shares one
/// model and one call result.
/// </summary>
public class TD157Cps : ICps
{
    //创建TD157哈希表对象
    public static Hashtable TD157_Table = new Hashtable();
    //用于存储写频文件的
    public static byte[] Allbytes = new byte[65466];
    //记录系统Id
    public static string TD157_sysyemId { get; set; } = string.Empty;
    //是否进度条更新
    public Action<string, int, int> UpdateProgress { get; set; }
    //存储设备接收到的回传结果
    public static bool CallResult { get; set; } = false;

    //串口指令通道对象
    public SerialOperationStreamUtil serial;
    //心跳包观察值
    public bool isConnect { get; set; } = true;
    //次数观察值
    public int missedHeartbeats;
    //全局记录心跳包的个数
    public int HeartbeatBagNum;
    //临时记录心跳包的个数
    private int lastHeartbeatBagNum;
    //起始字符
    public string orderTitle = "RDTP";
    //传入Ymodem协议起始数据域的标识
    public byte YmodemSTX { get; set; } = 0x02;
    //数据域长度
    public int YmodemDataSize { get; set; } = 1024;

    //初始化串口指令通道对象
    public void InitSerialOperationStream()
    {
        // The channel is built only once, so whichever Init method runs first fixes the receive
        // handler; a later call to InitSerialDownloadStream leaves HandleReciverFeedbackEvent
        // installed.
        if (serial == null)
        {
            serial = new SerialOperationStreamUtil();
            serial.BaudRate = 9600;
            serial.ConnectFunc = HandleConnectEvent;
            serial.ReciverFeedbackFunc = HandleReciverFeedbackEvent;
        }
    }

    //处理设备连接回传成功的回调
    private async Task HandleConnectEvent(bool Isconnect)
    {
        //判断是否已经连接
        if (Isconnect)
        {
            //清除之前的设备反馈状态标记
            serial.serialFeedbackStatus = SerialFeedbackStatus.Init;
        }
        // Resetting the feedback status to Init is the condition that TD157_HandShakeDone waits
        // for.
        await Task.CompletedTask;
    }
    //获取数据包序列号
    private string GetPackageNum(int index, int resultLength)
    {
        // The index becomes four hex digits and its two bytes are swapped, giving little-endian
        // order: 5 gives "0005" and then "0500", and 300 gives "012C" and then "2C01". For values
        // above 0xFFFF, only the first four of the longer hex string are kept.
        string data = index.ToString("X").PadLeft(4, '0');
        data = data.Substring(2, 2) + data.Substring(0, 2);
        return data;
    }
    //打开串口
    public bool OpenPort(string port)
    {
        if (serial.SerialOpen(port))
        {
            return true;
        }
        return false;
    }
    //关闭串口
    public void ClosePort()
    {
        // The null check lets ClosePort run from the catch in Handshake or from failure paths even
        // when no channel exists.
        if (serial != null)
        {
            //仅关闭指令通道的串口
            serial.serialStatus = SerialStatus.Close;
            serial.SerialClose();
        }
    }
    //握手
    public bool Handshake(string com, string pwd = "00")
    {
        // Success here only means the port opened; no frame is exchanged. An exception is logged,
        // the port is closed and false is returned.
        try
        {
            //打开串口
            if (serial.SerialOpen(com))
            {
                return true;
            }
            return false;
        }
        catch (Exception e)
        {
            LogsUtil.Info("握手异常:" + e.ToString());
            ClosePort();
            return false;
        }
    }
    //判断读取握手是否成功 
    private bool TD157_HandShakeDone()
    {
        // Polls every 100 ms until the status returns to Init. waitCount starts at 1, so the check
        // fails once it reaches 11, after ten sleeps or about one second.
        int waitCount = 1;
        while (serial.serialFeedbackStatus != SerialFeedbackStatus.Init)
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
    //读取设备
    public void Read(string com)
    {
        //打开串口
        if (serial.SerialOpen(com))
        {
            //初始化包序号
            serial.packageIndex = 0;
            //进入读取阶段
            serial.serialStatus = SerialStatus.Reading;
            // Each pass sends one read request for the current packageIndex. This loop never
            // advances the index or the status; the channel's receive side must change them, or
            // the loop keeps resending the same request.
            do
            {
                //待下发数据帧
                string title = DataConvertUtil.ASCIItoHEX("RDTP");
                string content = "08" + "00" + "01" + "02" + "00" + "00" + "01" + "00" + GetPackageNum(serial.packageIndex, 2);
                // The frame is 4 title bytes, 8 fixed header bytes and 10 content bytes (eight
                // fixed bytes plus the two-byte index), so 22 bytes. That is why the fixed length
                // 22 is passed to CalculateCRC16.
                string order = title + "0100000000000000" + content;
                //待下发数据帧转换，下发16进制
                serial.DataSend(order + CRCUtil.CalculateCRC16(order, 22, 2) + "FF");
                // FinshNum counts 50 ms sleeps and the wait gives up when it passes 20, so after
                // 21 sleeps, about 1050 ms. It then reports Fail and closes the port, and no
                // further request is sent.
                int FinshNum = 0;
                //下发指令后等待 IsFinish 为true表示这包指令通道帧下发完成 退出等待
                while (!serial.IsFinish)
                {
                    //超时设置1秒
                    if (FinshNum > 20)
                    {
                        //超出时限，发送失败
                        UpdateProgress?.Invoke("Fail", 0, 0);
                        ClosePort();
                        return;
                    }
                    Task.Delay(50).Wait();
                    FinshNum++;
                }
                //更新进度到界面
                UpdateProgress?.Invoke("Progress", serial.packageIndex, serial.totalpackage);
                //回传反馈清除状态
                serial.IsFinish = false;
            //退出条件： serial.serialStatus == SerialStatus.Init 直到设备回传读取状态跳转到初始
            } while (serial.serialStatus != SerialStatus.Init);
            //等待进度条刷新读取完成
            UpdateProgress?.Invoke("Analyzing", 1, 1);
            //所有数据帧下发完成；关闭串口
            ClosePort();
        }
        else
        {
            UpdateProgress?.Invoke("Fail", 0, 0);
            //打开串口失败；关闭串口
            ClosePort();
        }
    }
    //写频设备
    public void Write(string com)
    {
        //打开串口
        if (serial.SerialOpen(com))
        {
            //初始化包序号
            serial.packageIndex = 0;
            //进入写阶段
            serial.serialStatus = SerialStatus.Writing;
            //初始化用于生成写频文件的值
            InitFactoryData();

            //转换成设备通信需要的数据帧
            if (GetAllInfor())
            {
                //初始化待下发的字节流
                byte[] allByteData = new byte[52470];
                //将写频容器中的码值和参数值转储到allByteData
                Array.Copy(Allbytes, 0, allByteData, 0, 52470);
                //包长度配置，左侧不要随意修改
                int packageSize = 1024;
                //总包数向上取整赋给 serial.totalpackage
                serial.totalpackage = (int)Math.Ceiling(Convert.ToDouble(allByteData.Length) / packageSize);
                // allByteData holds 52470 bytes and packageSize is 1024, so totalpackage is
                // ceil(51.24) = 52. Slices 0 to 50 are full and slice 51 holds 246 bytes. The loop
                // ends only when the channel sets the status to Already.
                do
                {
                    //正常情况取allByteData的中1024字节
                    byte[] resultBytes = allByteData.Skip(serial.packageIndex * packageSize).Take(packageSize).ToArray();

                    // The length field counts the slice plus 6 bytes, little-endian. A full slice
                    // gives 1030 = 0x0406, sent as "0604", and the last slice gives 252 = 0x00FC,
                    // sent as "FC00". An index past the data yields an empty slice and a length of
                    // 6.
                    string packageLength = GetPackageNum(resultBytes.Length + 6, 2);

                    //帧头
                    string packageMark = DataConvertUtil.ASCIItoHEX("RDTP");
                    // The content is the length, "0100", the packet index, the packet total and
                    // the slice bytes as hex with spaces removed.
                    string content = packageLength
                    + "0100" + GetPackageNum(serial.packageIndex, 2)
                    + GetPackageNum(serial.totalpackage, 2) + DataConvertUtil.ByteToHexStr(resultBytes).Replace(" ", "");

                    // Write frames vary in size, so the CRC length is taken from the hex string:
                    // order.Length / 2 is its byte count. A full packet gives 4 + 8 + 2 + 2 + 2 +
                    // 2 + 1024 = 1044 bytes.
                    string order = packageMark + "0100000000000000" + content;
                    //待下发数据帧转换，下发16进制
                    serial.DataSend(order + CRCUtil.CalculateCRC16(order, (short)(order.Length / 2), 2) + "FF");
                   
                    //进度更新
                    UpdateProgress?.Invoke("Progress", serial.packageIndex, serial.totalpackage);//更新进度到界面
                    // This is the same wait budget as in Read, about 1050 ms per frame. A timeout
                    // aborts the remaining packets.
                    int FinshNum = 0;
                    //下发指令后等待 IsFinish 为true表示这包指令通道帧下方完成 退出等待
                    while (!serial.IsFinish)
                    {
                        if (FinshNum > 20)
                        {
                            //超时也不下发后续帧
                            UpdateProgress?.Invoke("Fail", 0, 0);
                            ClosePort();
                            return;
                        }
                        Task.Delay(50).Wait();
                        FinshNum++;
                    }
                    //回传反馈清除状态
                    serial.IsFinish = false;
                    //退出条件： serial.serialStatus == SerialStatus.Already 直到设备回传写结束反馈指令帧上这个状态值
                } while (serial.serialStatus != SerialStatus.Already);
                //所有数据帧下发完成；关闭串口
                UpdateProgress?.Invoke("Success", 1, 1);//更新进度到界面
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
            UpdateProgress?.Invoke("Fail", 0, 0);//回传进度到界面
        }
    }
    //保存TD-157_A定制机的文件
    public bool Save(string filePath)
    {
        try
        {
            // The whole static table is serialized. Any IO or serialization error is logged, and
            // false is returned instead of being thrown.
            File.WriteAllText(filePath, JsonUtil.ToJson(TD157_Table,false));
            return true;
        }
        catch (Exception e)
        {
            LogsUtil.Info(e.ToString());
            return false;
        }
    }
    //打开TD-157_A定制机的文件
    public Task<bool> Open(string filePath)
    {
        try
        {
            // The current model is replaced only when the reader returns a table, so a null result
            // or an exception leaves TD157_Table as it was. The Task is already complete on
            // return.
            var table = TD157Reader.ReadJsonFile_TD157Cps(filePath);
            if (table == null) 
            {
                return Task.FromResult(false);
            }
            TD157_Table = table;
            return Task.FromResult(true);
        }
        catch (Exception e)
        {
            LogsUtil.Info(e.ToString());
            return Task.FromResult(false);
        }
    }
    //转换bin文件
    public bool GenerateBinFile(string filePath)
    {
        // The file is written only if CreateBinFile succeeds. FileMode.Create truncates any
        // existing file at the path.
        try
        {
            //生成需要写入bin文件的Bytes，写入文件内容
            if (CreateBinFile())
            {
                //写入文件
                using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                {
                    // The whole 65466-byte Allbytes buffer is written, including bytes the
                    // preparation steps never filled.
                    fs.Write(Allbytes, 0, Allbytes.Length);
                    fs.Close();
                }
                return true;
            }
            return false;
        }
        catch (Exception e)
        {
            LogsUtil.Info(e.ToString());
            return false;
        }
    }
    //读取json文件
    public bool ReadJsonFile(string filePath)
    {
        try
        {
            return true;
        }
        catch (Exception e)
        {
            LogsUtil.Info(e.ToString());
            return false;
        }
    }
    //读取设备时清空当前的模型	
    public void HandleReciverEvent()
    {
        // Clearing the static table empties the model for every instance before a device read
        // fills it again.
        try
        {
            //清空当前数据
            TD157_Table.Clear();
        }
        catch (Exception e)
        {
            LogsUtil.Info(e.ToString());
        }
    }
    //处理写入设备的数据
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
    //得到所有缓存数据
    private bool CreateBinFile()
    {
        // The steps run in order: InitFactoryData, then GetAllInfor, then GetCommissioningData. A
        // false result or an exception at any step makes the method return false, and no file is
        // written.
        try
        {
            //生成初始结果
            InitFactoryData();
            if (GetAllInfor())
            {
                return GetCommissioningData();
            }
            return false;
        }
        catch (Exception e)
        {
            LogsUtil.Info(e.ToString());
            return false;
        }
    }
    //初始化写入设备的数据帧
    private void InitFactoryData()
    {

    }

    //	码值索引值（2进制）
    public TD157_Channel GetValueIndex(TD157_Channel channel)
    {
        return channel;
    }
    //	设备参数值
    public TD157_Channel SetValueIndex(TD157_Channel channel)
    {
        return channel;
    }
    //	静噪解码
    public int GetSkCode(int num)
    {
        // Maps a raw code to its position 1 to 12; codes 0x1F and 0x20 map to 12 and 11, out of
        // order. Any other code gives 0. For example, 0x05 gives 4, and SetSkCode(4) gives 0x05
        // again.
        switch (num)
        {
            case 0x01:
                return 1;
            case 0x02:
                return 2;
            case 0x03:
                return 3;
            case 0x05:
                return 4;
            case 0x0f:
                return 5;
            case 0x14:
                return 6;
            case 0x15:
                return 7;
            case 0x1C://28			
                return 8;
            case 0x1D://29
                return 9;
            case 0x1E://30
                return 10;
            case 0x1F://31
                return 12;
            case 0x20://32
                return 11;
            default:
                return 0;
        }
    }
    //	静噪编码
    public int SetSkCode(int num)
    {
        // This is the exact inverse of GetSkCode for positions 1 to 12, including the swapped pair
        // 11 → 0x20 and 12 → 0x1F. Any other value, including 0, gives 0.
        switch (num)
        {
            case 1:
                return 0x01;
            case 2:
                return 0x02;
            case 3:
                return 0x03;
            case 4:
                return 0x05;
            case 5:
                return 0x0f;
            case 6:
                return 0x14;
            case 7:
                return 0x15;
            case 8:
                return 0x1C;
            case 9:
                return 0x1D;
            case 10:
                return 0x1E;
            case 11:
                return 0x20;
            case 12:
                return 0x1F;
            default:
                return 0;
        }
    }
    //串口回传处理函数
    private async Task HandleReciverFeedbackEvent(byte[] datas)
    {
        try
        {
            //转储回传数据
            byte[] res = datas.ToArray();

            // Buffers shorter than 10 bytes are ignored, since a frame is read up to index 9.
            if (res.Length >= 10)
            {

                byte[] b = res;
                //创建装载各种心跳包的数据列表
                List<byte[]> result = new List<byte[]>();
                // The loop splits the buffer into frames. Each frame starts with fe 9a, and its
                // 0x69 terminator must sit at or past the length byte plus 4. With length byte 5,
                // a 0x69 at index 9 qualifies and yields a 10-byte frame.
                for (var i = 0; i < b.Length; i++)
                {
                    //检查首字符开头的数组
                    while (b.Length > 2 && (b[0] != 0xfe || b[1] != 0x9a))
                    {
                        // b.Remove(b[0]) is repeated until the buffer starts with fe 9a or holds
                        // two bytes or fewer.
                        b = b.Remove(b[0]);
                    }
                    //结束符须在长度字节给出的包尾或之后
                    if (b.Length > 2 && b[i] == 0x69 && i >= b[2] + 4)
                    {
                        result.Add(b.Take(i + 1).ToArray());
                        b = b.Skip(i + 1).ToArray();
                        // Setting i to -1 makes the next increment restart the scan at index 0 of
                        // the remaining buffer. Trailing bytes with no qualifying terminator are
                        // not added as a frame.
                        i = -1;
                    }
                }
                foreach(var item in result)
                {
                    LogsUtil.Info("心跳包数据回传结果"+DataConvertUtil.ByteToHexStr(item));
                    // Only frames with length byte 5 and a terminator at index 9 are read. Bytes 5
                    // to 7 carry a tripled marker: 55 or F2 for a heartbeat, AA for success, EE
                    // for error. Byte 8 is not checked.
                    if (item[0] == 0xfe && item[1] == 0x9a && item[2] == 0x05 && item[9] == 0x69)
                    {
                        // && binds tighter than ||, so either three 0x55 bytes or three 0xF2 bytes
                        // count as a heartbeat.
                        if (item[5] == 0x55 && item[6] == 0x55 && item[7] == 0x55||item[5]==0xf2&&item[6]==0xf2&&item[7]==0xf2)
                        {
                            isConnect = true;
                            HeartbeatBagNum++;
                            // Bytes 3 and 4 form a big-endian 16-bit id that is stored as decimal
                            // text. For example, 0x01 and 0x2C give "012C", which is stored as
                            // "300".
                            string idHigh = item[3].ToString("X2");
                            string idLow = item[4].ToString("X2");
                            TD157_sysyemId = Convert.ToInt32(idHigh + idLow, 16).ToString();
                        }
                        if (item[5] == 0xAA && item[6] == 0xAA && item[7] == 0xAA && item[9] == 0x69)
                        {
                            // CallBack returns this flag after its fixed wait.
                            CallResult = true;
                            //正确回传
                            LogsUtil.Info("=============================================");
                            LogsUtil.Info("正确回传：" + DateTime.Now.ToString("HH:mm:ss fff"));
                            LogsUtil.Info("=============================================");
                        }
                        if (item[5] == 0xEE && item[6] == 0xEE && item[7] == 0xEE && item[9] == 0x69)
                        {
                            CallResult = false;
                            //错误回传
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
        // All work above is synchronous, and the returned Task is already complete.
        await Task.CompletedTask;
    }

    public bool GetAllInfor()
    {
        return true;
    }
    //初始化升级下载串口
    public void InitSerialDownloadStream()
    {
        // This does nothing if InitSerialOperationStream already built the channel, so download
        // frames would then go to HandleReciverFeedbackEvent instead.
        if (serial == null)
        {
            serial = new SerialOperationStreamUtil();
            serial.BaudRate = 9600;
            serial.ConnectFunc = HandleConnectEvent;
            //初始化获取需要的数据值，
            serial.ReciverFeedbackFunc = HandleReciverReadyDownloadEvent;
        }
    }
    //进入升级
    public void GotoDownload(string com, Func<Task> deviceIsReady, Func<string, Task> deviceFeedback)
    {
        // Only opens the port and stores the two callbacks; no frame is sent. A failed open is not
        // reported, and exceptions are only logged.
        try
        {
            //打开串口
            if (serial.SerialOpen(com))
            {
                //初始化包序号
                serial.packageIndex = 0;
                //进入写阶段
                serial.serialStatus = SerialStatus.Writing;
                // Both callbacks are kept on the channel, so the receive handler reaches
                // deviceFeedback through serial.DeviceFeedback.
                serial.DeviceIsReadyUpdate = deviceIsReady; //准备下载的握手判断
                serial.DeviceFeedback = deviceFeedback; //下载OK后的反馈处理函数
            }
        }
        catch (Exception e)
        {
            LogsUtil.Info(e.ToString());
        }
    }
    //处理设备在升级或者读写函数
    private async Task HandleReciverReadyDownloadEvent(byte[] datas)
    {
        try
        {
            //datas是下位机回传过来的值
            byte[] res = datas.ToArray();
            // The received bytes are turned into a string. If it contains the marker text, the
            // handler blocks its thread for 500 ms before passing the string on.
            var result = DataConvertUtil.BytesToStr(res, 0, res.Length);
            //标志读取的结果是否成功
            if (result.Contains("4========================================================"))
            {
                Task.Delay(500).Wait();
            }
            //添加一个回传处理函数
            serial.DeviceFeedback?.Invoke(result);

        }
        catch (Exception e)
        {
            LogsUtil.Info(e.ToString());
        }
        await Task.CompletedTask;
    }
    public void SendData(string text)
    {
        //发送数据
        try
        {
            //清除上次的回传结果，发送失败或设备未回传时 CallBack 为 false
            CallResult = false;
            // CallResult is cleared first, so a later CallBack returns true only if an AA frame
            // arrived after this send.
            serial.DataSend(text);
        }
        catch (Exception e)
        {
            LogsUtil.Info(e.ToString());
        }
    }
    //发送文本数据
    public void SendText(string text)
    {
        try
        {
            // Exceptions are logged. Unlike SendData, CallResult is not reset here.
            serial.SendText(text);
        }
        catch (Exception e)
        {
            LogsUtil.Info(e.ToString());
        }
    }
    //心跳包判断功能
    public (bool, string) HeartbeatBag()
    {
        // Meant to be polled at intervals: a changed heartbeat count resets the miss counter, and
        // an unchanged count adds one miss.
        if(lastHeartbeatBagNum!=HeartbeatBagNum)
        {
            lastHeartbeatBagNum = HeartbeatBagNum;
            missedHeartbeats = 0;
        }
        else
        {
            missedHeartbeats++;
        }
        var count = 5;
        // After six polls in a row with no new heartbeat, missedHeartbeats reaches 6, which is
        // above 5, so isConnect turns false and the counter restarts. It becomes true again only
        // when a heartbeat frame arrives.
        if(missedHeartbeats>count)
        {
            isConnect = false;
            missedHeartbeats = 0;
        }
        LogsUtil.Info($"心跳包{DateTime.Now}：{isConnect}/{TD157_sysyemId}");
        return (isConnect, TD157_sysyemId);
    }
    //等待设备在规定时间内返回对应的设备指令
    public async Task<bool> CallBack()
    {
        // Always waits the full second, even if a reply comes sooner, and then returns whatever
        // CallResult holds.
        await Task.Delay(1000);
        return CallResult;
    }
}
