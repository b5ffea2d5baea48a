/*
 * Exceptions for shared resources that another holder keeps: SharedResourceBusyException when a
 * SharedResourceLock lease cannot be had in time (the program ends with exit code 4 when one reaches
 * Main), and OutputDestinationInUseException when a report's output path is being written elsewhere.
 */
using System;

namespace TorroTec
{
    /// <summary>
    /// A shared file, folder or destination stayed held by another holder past the wait allowed.
    /// </summary>
    public class SharedResourceBusyException : Exception
    {
        /// <summary>
        /// Creates the exception with a message that names the resource.
        /// </summary>
        public SharedResourceBusyException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The output path of a publication is being written by another holder, so nothing was written.
    /// </summary>
    public class OutputDestinationInUseException : SharedResourceBusyException
    {
        /// <summary>
        /// Creates the exception for the busy output path.
        /// </summary>
        public OutputDestinationInUseException(string outputPath)
            : base(string.Format("The output file is being written by another process: {0}", outputPath))
        {
        }
    }
}
