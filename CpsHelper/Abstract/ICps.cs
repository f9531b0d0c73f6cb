using ZenveRel.Utils;

namespace CpsHelper.Abstract
{
    /// <summary>
    /// Members with bodies are default interface implementations. They are reachable only through
    /// an ICps reference unless the implementing class declares its own version.
    /// </summary>
    public interface ICps
    {
        /// <summary>
        /// 读取设备数据
        /// </summary>
        void Read(string com);

        /// <summary>
        /// 把指定参数写到某串口
        /// </summary>
        void Write(string com);

        bool Handshake(string com, string pwd);

        /// <summary>
        /// 打开端口
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        bool OpenPort(string port);

        /// <summary>
        /// 关闭端口
        /// </summary>
        void ClosePort();

        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        bool Save(string filePath);

        /// <summary>
        /// 读取文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        Task<bool> Open(string filePath);

        /// <summary>
        /// 生成指定文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        bool GenerateBinFile(string filePath);

        /// <summary>
        /// 读取json文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        bool ReadJsonFile(string filePath);

        /// <summary>
        /// 开启下载串口
        /// </summary>
        public void InitSerialDownloadStream()
        {

        }

        /// <summary>
        /// 开启操作串口
        /// </summary>
        void InitSerialOperationStream();

        /// <summary>
        /// Ymodem标志位
        /// </summary>
        /// <returns></returns>
        public byte GetYmodemSTX()
        {
            // 0x01 is the YMODEM header byte for a 128-byte block, which matches
            // GetYmodemDataSize. An implementation that changes one must change the other.
            return 0x01;
        }

        /// <summary>
        /// Ymodem的一个包数据长度
        /// </summary>
        /// <returns></returns>
        public int GetYmodemDataSize()
        {
            return 128;
        }

        /// <summary>
        /// 得到下载波特率
        /// </summary>
        /// <returns></returns>
        public int GetBaudRate()
        {
            // Download rate used when an implementation does not override it.
            return 9600;
        }

        /// <summary>
        /// 进入烧录模式
        /// </summary>
        /// <param name="com">串口号</param>
        /// <param name="readyToUpdate">准备开始发送数据时给出反馈</param>
        /// <param name="deviceFeedback">接收下载过程中返回的数据</param>
        void GotoDownload(string com, Func<Task> readyToUpdate, Func<string, Task> deviceFeedback)
        {

        }

        /// <summary>
        /// 发送反馈信号
        /// </summary>
        /// <param name="text"></param>
        void SendData(string text)
        {

        }

        /// <summary>
        /// 当前发送的数据包数量
        /// </summary>
        /// <returns></returns>
        Action<string, int, int>? UpdateProgress
        {
            // The delegate type is nullable, so null-check it before invoking.
            get; set;
        }


        /// <summary>
        /// 心跳包功能
        /// </summary>
        /// <returns></returns>
        (bool, string) HeartbeatBag();

        /// <summary>
        /// 连接电台
        /// </summary>
        /// <returns></returns>
        Task<bool> CallBack();
    }
}
