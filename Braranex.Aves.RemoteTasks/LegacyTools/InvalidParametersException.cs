/*
 * Plain exception type, with an optional message, for rejecting invalid parameters in legacy
 * tools.
 */
using System;

namespace Braranex.Aves.RemoteTasks.LegacyTools
{
    public class InvalidParametersException : Exception
    {
        public InvalidParametersException() : base() { }

        public InvalidParametersException(string message) : base(message) { }

    }
}
