namespace ObbeTo.ResponseModels
{
    /// <summary>
    /// Outcome of a call. Like ApiResponse, a new result starts as Failure with an empty error
    /// list, so a reply that was never filled in does not read as success.
    /// </summary>
    public class ApiResult
    {
        public ApiResult()
        {
            Status = ResultStatus.Failure;
            Errors = new string[] { };
        }

        public ResultStatus Status { get; set; }
        public string[] Errors { get; set; }
    }
}
