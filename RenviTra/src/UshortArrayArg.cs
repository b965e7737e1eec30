/*
 * Carries a ushort array and its length to a callback; the data constructor copies the sequence
 * into a new array and stores its length in Count.
 */
using System.Collections.Generic;
using System.Linq;

using Crestron.SimplSharp;                          // For Basic SIMPL# Classes

namespace RenviTra
{
    public class UshortArrayArg
    {
        public ushort[] Data;

        public ushort Count;

        public UshortArrayArg()
        {
        }

        public UshortArrayArg(IEnumerable<ushort> data)
        {
            Data = data.ToArray();
            this.Count = (ushort)this.Data.Length;
        }
    }
}
