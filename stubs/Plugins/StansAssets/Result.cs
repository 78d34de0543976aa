// Stand-in for SA.Common.Models.Result and SA.Common.Models.Error (Stan's Assets native plug-ins):
// the outcome of a native call, and when it failed, its Error code and message.
namespace SA.Common.Models
{
    public class Error
    {
        public Error(int code, string message)
        {
            Code = code;
            Message = message;
        }

        public int Code { get; private set; }

        public string Message { get; private set; }
    }

    public class Result
    {
        public Result()
        {
        }

        public Result(Error error)
        {
            Error = error;
        }

        public Error Error { get; private set; }

        public bool IsSucceeded
        {
            get { return Error == null; }
        }
    }
}
