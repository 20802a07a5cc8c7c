/*
 * Pairs a text X with a numeric double Y.
 */
namespace ObreLia.Models
{
    public class XYModel
    {
        public string X
        {
            get;
            set;
        }
        public double Y
        {
            get;
            set;
        }
    }
}
