/*
 * Holds one product entry. Every value, including Price and Cuantity, is kept as text, so callers
 * parse any numbers themselves.
 */
using System;

namespace ObreLia.Models
{
    public class ProductsModel
    {
        public string ProductId { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public string Price { get; set; }

        public string Cuantity { get; set; }

        public string Key { get; set; }

        public string ProductPersonId { get; set; }
    }
}
