/*
 * Message passed between views: a required MsgType set by the constructor, plus optional data,
 * port and model strings.
 */
namespace ZenveRel.Model.VM
{
    public class VMMsgData
    {
        public VMMsgData(MsgType mt) {
            this.MsgType = mt;
        }
        public string? Data { get; set; }
        public string? Com { get; set; }
        public string? Spec { get; set; }
        public MsgType MsgType { get; set; }

    }
    public enum MsgType
    {
        ConnectSuccess,
        RefreshProjectLeftMenu, RefreshPage,
        ConnectDevice, DisconnectDevice,
        SelectSpec
    }
}
