/*
 * Describes a point of sale by id and description, with StateId and CityId. The explicit backing
 * fields pass values through unchanged.
 */
namespace ObreLia.Models
{
    public class PointOfSaleModel
    {
        private int _pointOfSaleId;
        private string _description;


        public int PointOfSaleId
        {
            get
            {
                return _pointOfSaleId;
            }
            set
            {
                _pointOfSaleId = value;
            }
        }



        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }

        /// <summary>
        /// Both ids default to 0 when unset.
        /// </summary>
        public int StateId { get; set; }

        public int CityId { get; set; }
    }
}
