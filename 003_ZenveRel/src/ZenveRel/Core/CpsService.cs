using System.Collections.Concurrent;
using CpsHelper.Abstract;
using CpsHelper.Spec;

namespace ZenveRel.Core
{
    /// <summary>
    /// 按机型名称找到该机型的 ICps：握手时建立并保留
    /// </summary>
    public static class CpsService
    {
        private static readonly ConcurrentDictionary<string, ICps> CpsList = new();

        private static ICps Create(string spec) => spec switch
        {
            "TD157" => new TD157Cps(),
            "TD186" => new TD186Cps(),
            "TD037" => new TD037Cps(),
            _ => null,
        };

        /// <summary>
        /// 打开串口连接设备：串口流只有一个，先关闭之前连接的设备
        /// </summary>
        public static bool HandShake(string com, string spec, string pwd)
        {
            foreach (var old in CpsList.Values)
            {
                old.ClosePort();
            }
            CpsList.Clear();
            var cps = Create(spec);
            if (cps == null)
            {
                return false;
            }
            cps.InitSerialOperationStream();
            CpsList[spec] = cps;
            return cps.Handshake(com, pwd);
        }

        /// <summary>
        /// 心跳包：是否仍连接，以及设备的系统ID
        /// </summary>
        public static (bool success, string systemId) HeartbeatBag(string spec)
        {
            return spec != null && CpsList.TryGetValue(spec, out var cps) ? cps.HeartbeatBag() : (false, string.Empty);
        }

        public static void ClosePort(string spec)
        {
            if (spec != null && CpsList.TryGetValue(spec, out var cps))
            {
                cps.ClosePort();
            }
        }

        public static void SendData(string data, string spec)
        {
            if (spec != null && CpsList.TryGetValue(spec, out var cps))
            {
                cps.SendData(data);
            }
        }

        /// <summary>
        /// 等待设备的回传结果
        /// </summary>
        public static Task<bool> CallBack(string spec)
        {
            return spec != null && CpsList.TryGetValue(spec, out var cps) ? cps.CallBack() : Task.FromResult(false);
        }
    }
}
