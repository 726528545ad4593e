using Obvino.Proto;

namespace Obvino.Models.Http
{
    /// <summary>
    /// Response wrapper for any payload type, including non-BaseData ones.
    /// </summary>
    public class ResponseModel<T> : ResponseModelBase
    {
        public T Data { get; set; }
    }

    /// <summary>
    /// Response wrapper that carries only the status fields.
    /// </summary>
    public class ResponseModel : ResponseModelBase
    {
    }
}
