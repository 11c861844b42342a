/*
 * Plain holder for red, green and blue integers, with no range checks.
 */
namespace Mirilix.IFC.Data
{
    public class IFCColor
    {
        public int Red { get; set; }
        public int Green { get; set; }
        public int Blue { get; set; }

        public IFCColor()
        {

        }
    }
}
