/*
 * A generic result envelope: IsSuccess and Message describe the outcome, and Result is untyped, so
 * readers must cast it.
 */
using Xamarin.Forms;

namespace ObreLia.Models
{
    public class Response
    {
        public bool IsSuccess { get; set; }

        public string Message { get; set; }

        public object Result { get; set; }

        public int HabeasData { get; set; }

        public bool Evlano { get; set; }

        public bool TakePhoto { get; set; }

        public int Code { get; set; }
    }
}
