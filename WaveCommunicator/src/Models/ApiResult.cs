namespace Wave_API_Communicator.Models
{
    /// <summary>
    /// The outcome of one REST call: the body on success, else the reason and the HTTP status.
    /// </summary>
    public class ApiResult
    {
        public bool Success { get; set; }
        public string Content { get; set; } = string.Empty;
        public string ErrorMessage { get; set; } = string.Empty;
        public int? StatusCode { get; set; }
        public string? ServerAddress { get; set; }
    }
}
