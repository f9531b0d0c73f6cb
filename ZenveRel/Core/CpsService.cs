/*
 * Keeps one connected device driver at a time. HandShake creates the ICps for a model name and
 * connects it, and every other method forwards to that driver only when the caller names the same
 * model. Calls with any other name, or null, do nothing: HeartbeatBag returns (false, empty) and
 * CallBack completes with false.
 */
using CpsHelper.Abstract;
using CpsHelper.Spec;

namespace ZenveRel.Core
{
    /// <summary>
    /// 按机型名称找到该机型的 ICps：握手时建立并保留；串口流只有一个，所以只保留最后连接的设备
    /// </summary>
    public static class CpsService
    {
        private static string connectedSpec;
        private static ICps connectedCps;

        private static ICps Create(string spec) => spec switch
        {
            "TD157" => new TD157Cps(),
            "TD186" => new TD186Cps(),
            "TD037" => new TD037Cps(),
            _ => null,
        };

        private static ICps Find(string spec) => spec != null && spec == connectedSpec ? connectedCps : null;

        /// <summary>
        /// 打开串口连接设备：先关闭之前连接的设备
        /// </summary>
        public static bool HandShake(string com, string spec, string pwd)
        {
            connectedCps?.ClosePort();
            // The name is stored even when Create returns null. Later calls with that name then
            // find a null driver and fall through to the defaults.
            connectedSpec = spec;
            connectedCps = Create(spec);
            if (connectedCps == null)
            {
                return false;
            }
            // InitSerialOperationStream runs before Handshake, which receives the port name and
            // the password.
            connectedCps.InitSerialOperationStream();
            return connectedCps.Handshake(com, pwd);
        }

        /// <summary>
        /// 心跳包：是否仍连接，以及设备的系统ID
        /// </summary>
        public static (bool success, string systemId) HeartbeatBag(string spec)
        {
            return Find(spec)?.HeartbeatBag() ?? (false, string.Empty);
        }

        public static void ClosePort(string spec)
        {
            Find(spec)?.ClosePort();
        }

        public static void SendData(string data, string spec)
        {
            Find(spec)?.SendData(data);
        }

        /// <summary>
        /// 等待设备的回传结果
        /// </summary>
        public static Task<bool> CallBack(string spec)
        {
            return Find(spec)?.CallBack() ?? Task.FromResult(false);
        }
    }
}
