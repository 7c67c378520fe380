/*
 * Declares the Aio exception types. CodecException can carry a message, an inner exception or
 * both, while MarshalException carries neither.
 */
using System;

namespace Aio
{
    public sealed class MarshalException : System.Exception
    {
    }

    public sealed class CodecException : System.Exception
    {
        public CodecException(System.Exception e) : base(String.Empty, e)
        {
        }

        public CodecException(string message) : base(message)
        {
        }

        public CodecException(string message, Exception e) : base(message, e)
        {

        }
    }
}
