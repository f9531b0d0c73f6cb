/*
 * Language option made of a code and a display name.
 */
namespace ZenveRel.Model
{
    public class VMLang
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
