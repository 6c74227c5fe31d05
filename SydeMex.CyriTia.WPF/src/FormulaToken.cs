/*
 * Base for one token of a parsed formula, holding its token code, its byte size and its token
 * type. Subclasses override Read to parse operands from the RPN bytes, ConvertToBytes to
 * serialise, DelayInitialize to take data supplied later, and ToString for display text. The base
 * versions do nothing, return an empty string, or write only the code byte.
 */
using System;
using System.Runtime.CompilerServices;

namespace SydeMex.CyriTia.WPF
{
    internal abstract class FormulaToken
    {
        private int size;
        private FormulaTokenCode token;
        private FormulaTokenTypeEx type;

        [MethodImpl( MethodImplOptions.NoInlining )]
        public FormulaToken(FormulaTokenCode code, int size)
            : this(code, size, FormulaTokenType.Empty)
        {
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public FormulaToken(FormulaTokenCode code, int size, FormulaTokenType type)
        {
            token = code;
            this.size = size;
            this.type = new FormulaTokenTypeEx(type);
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public virtual byte[] ConvertToBytes()
        {
            // The buffer is Size bytes long, but only the first byte is set to the token code and
            // the rest stay zero; a Size of 0 makes the index below throw.
            byte[] buffer = new byte[Size];
            buffer[0] = (byte) Token;
            return buffer;
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public virtual void DelayInitialize(object[] data)
        {
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public virtual void Read(byte[] rpnBytes, int startIndex)
        {
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public override string ToString()
        {
            return string.Empty;
        }

        public byte Code
        {
            // The token code narrowed to a byte, the same value ConvertToBytes writes first.
            [MethodImpl( MethodImplOptions.NoInlining )] get { return (byte) Token; }
        }

        public virtual int Size
        {
            [MethodImpl( MethodImplOptions.NoInlining )] get { return this.size; }
        }

        protected FormulaTokenCode Token
        {
            [MethodImpl( MethodImplOptions.NoInlining )] get { return this.token; }
        }

        public FormulaTokenTypeEx Type
        {
            [MethodImpl( MethodImplOptions.NoInlining )] get { return this.type; }
        }
    }
}
