/*
 * Wraps a single Name string with no other state.
 */
namespace ObreLia.Models
{
    public class PuntoDeVentaModel
    {
        public string Name { get; set; }
    }
}
