using System;

namespace GoonCam
{
    /// <summary>
    /// A file of a recording is in use or protected, so it can not be replaced.
    /// </summary>
    public class FileCanNotBeDeletedException : Exception
    {
        public FileCanNotBeDeletedException(string message) : base(message)
        {
        }
    }
}
