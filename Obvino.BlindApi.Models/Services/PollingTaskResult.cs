namespace Obvino.BlindApi.Models.Services
{
    public class PollingTaskResult
    {
        public string Message { get; set; }
        public int MessageNumber { get; set; }
        public string Error { get; set; }

        /// <summary>
        /// Outcome handed to a poller; IsError is true only when Error is non-empty.
        /// </summary>
        public bool IsError => !string.IsNullOrEmpty(Error);
    }
}
