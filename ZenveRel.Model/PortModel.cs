/*
 * Carries the name of a serial port, such as a COM port.
 */
namespace ZenveRel.Model
{
    public class PortModel
    {
        /// <summary>
        /// COM,
        /// </summary>
        public string Name { get; set; }

    }
}
