using System;

namespace GoonCam
{
    /// <summary>
    /// A recording's .xml can not be read as a recording.
    /// </summary>
    public class IncorrectMetadataFormatException : Exception
    {
        public IncorrectMetadataFormatException(string message) : base(message)
        {
        }
    }
}
