/*
 * Base for items that write themselves to a binary stream and report the number of bytes they
 * occupy.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF
{
    internal abstract class BinaryWritable
    {
        [MethodImpl( MethodImplOptions.NoInlining )]
        protected BinaryWritable()
        {
        }

        public abstract void Write(BinaryWriter bw);
        public abstract int Size { get; }
    }
}
