/*
 * Exception type without a message, signalling a missing legacy tool input file.
 */
using System;

namespace Braranex.Aves.RemoteTasks.LegacyTools
{
    public class LegacyToolInputFileNotFoundException : Exception
    {
        public LegacyToolInputFileNotFoundException() : base() { }
    }
}
