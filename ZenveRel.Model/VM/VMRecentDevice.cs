/*
 * Recent-device entry: a key plus a pair holding a port name and a model.
 */
namespace ZenveRel.Model.VM
{
    public class VMRecentDevice
    {
        public string? Key { get; set; }
        public (string? Com, string? Spec) ComAndSpec { get; set; }
    }
}
