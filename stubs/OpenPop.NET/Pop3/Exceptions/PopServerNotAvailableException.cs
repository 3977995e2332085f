// Stand-in for OpenPop.Pop3.Exceptions.PopServerNotAvailableException of the OpenPop.NET package:
// the server could not be reached or did not greet with +OK.
using System;

namespace OpenPop.Pop3.Exceptions
{
    public class PopServerNotAvailableException : PopClientException
    {
        public PopServerNotAvailableException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
