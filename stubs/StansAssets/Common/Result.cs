// Stand-ins for Stan's Assets' SA.Common.Models.Result and Error: the outcome of a native call,
// failed when it holds an error.
namespace SA.Common.Models
{
    public class Result
    {
        public Error Error { get; private set; }

        public bool IsSucceeded
        {
            get { return Error == null; }
        }

        public Result()
        {
        }

        public Result(Error error)
        {
            Error = error;
        }
    }

    public class Error
    {
    }
}
