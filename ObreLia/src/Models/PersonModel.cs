/*
 * Carries a person's record and turns the base64 Photo text into a displayable ImageSource.
 * Setting Photo is what fills Image, so Image stays null until Photo is assigned. A null or empty
 * Photo falls back to Helper.Constant.PersonPhotoEmpty. CompleteNames and Nit are computed views
 * over other members.
 */
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace ObreLia.Models
{
    public class PersonModel
    {
        public int PersonId { get; set; }

        public string Names { get; set; }

        public string Surnames { get; set; }

        public string DocumentType { get; set; }

        public string Identification { get; set; }

        public string PersonalEmail { get; set; }

        public string Job { get; set; }

        public string PersonalAddress { get; set; }
        
        public string Phone { get; set; }

        
        public string Company { get; set; }
  
        public string Password { get; set; }
        /// <summary>
        /// Decoding is deferred: each lambda runs only when the image source opens its stream and
        /// reads _photo at that time, so invalid base64 fails at load rather than here.
        /// </summary>
        public string Photo { get {
                return _photo;
            } set {
 
                _photo = value;


                if (!string.IsNullOrEmpty(_photo))
                {
                   Image = ImageSource.FromStream(() =>
                   {
                   return new System.IO.MemoryStream(Convert.FromBase64String(_photo));
                   });
                }
                else
                {
                    Image = ImageSource.FromStream(() =>
                    {
                        return new System.IO.MemoryStream(Convert.FromBase64String(Helper.Constant.PersonPhotoEmpty));
                    });
                }
            } }

        public bool PrintedStatus { get; set; }
        
        public string CountryDescription { get; set; }

        public string CityDescription { get; set; }

        public string EventId { get; set; }

        public string PersonTypeDescription { get; set; }

        public byte[] Signature { get; set; }

        public byte[] PhotoID { get; set; }

        public string  Field1 { get; set; }

        public string Field2 { get; set; }

        public string Field3 { get; set; }

        public string Field4 { get; set; }

       public string Field5 { get; set; }
        
        public ImageSource Image { get; set; }
        /// <summary>
        /// Built by string.Format, which prints null as empty: Names "A" with Surnames "B" gives "A
        /// B", and null Names gives " B".
        /// </summary>
        public string CompleteNames   {
                                           get
                                           {
                                               return string.Format("{0} {1}", Names, Surnames);
                                           } set
                                            {

                                             }
        }
        private string _nit;
        /// <summary>
        /// Never null: a null or empty backing value reads as string.Empty.
        /// </summary>
        public string Nit
        {
            get
            {
                return !string.IsNullOrEmpty(_nit) ? _nit: string.Empty;
            }
        set {
                _nit = value;
            }
        }
        /// <summary>
        /// The hash comes from PersonId alone, so records with the same id land in the same hash
        /// bucket.
        /// </summary>
        public  override int GetHashCode() { return PersonId; }
        private string _photo;

       
       
    }
}
