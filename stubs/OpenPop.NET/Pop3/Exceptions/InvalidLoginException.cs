// Stand-in for OpenPop.Pop3.Exceptions.InvalidLoginException of the OpenPop.NET package: the
// server refused the user name or the password.
namespace OpenPop.Pop3.Exceptions
{
    public class InvalidLoginException : PopClientException
    {
        public InvalidLoginException(PopServerException innerException)
            : base("Server did not accept user credentials", innerException)
        {
        }
    }
}
