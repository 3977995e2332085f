// Stand-in for OpenPop.Pop3.Exceptions.PopClientException of the OpenPop.NET package: the base of
// every error the POP3 client raises.
using System;

namespace OpenPop.Pop3.Exceptions
{
    public abstract class PopClientException : Exception
    {
        protected PopClientException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
