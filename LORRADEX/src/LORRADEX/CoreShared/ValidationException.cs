/*
 * An exception type with an optional message and no other data.
 */
using System;

namespace LORRADEX.CoreShared
{
    public class ValidationException : Exception
    {
        public ValidationException() : base() { }
        public ValidationException(string message) : base(message) { }
    }
}
