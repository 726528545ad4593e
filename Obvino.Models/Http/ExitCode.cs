namespace Obvino.Models.Http
{
    /// <summary>
    /// Exit codes of the command line programs.
    /// </summary>
    public enum ExitCode
    {
        Success = 0,
        Error = 1,
        NotFound = 2
    }
}
