using System;

namespace SydeMex.CyriTia.WPF.Desktop
{
    /// <summary>
    /// Customized Olap Cube Exception
    /// </summary>
    public class OlapCubeException : System.ApplicationException
    {
        /// <summary>
        /// Cube Exception constructor
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public OlapCubeException()
            : base()
        {
        }

        /// <summary>
        /// Cube Exception constructor which accepts custom error messages.
        /// </summary>
        /// <param name="message">Custom errror message</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public OlapCubeException(string message)
            : base(message)
        {
        }
    }
}
