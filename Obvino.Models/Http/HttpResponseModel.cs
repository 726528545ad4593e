/*
 * Adds a typed payload, limited to BaseData subtypes, to the shared status fields.
 */
using Obvino.Proto;
namespace Obvino.Models.Http
{
    public class HttpResponseModel<T> : ResponseModelBase where T : BaseData
    { 
        public T Data { get; set; }
    }
}
