// Stand-in for OpenPop.Pop3.Exceptions.PopServerException of the OpenPop.NET package: the server
// answered a command with -ERR.
namespace OpenPop.Pop3.Exceptions
{
    public class PopServerException : PopClientException
    {
        public PopServerException(string message)
            : base(message)
        {
        }
    }
}
