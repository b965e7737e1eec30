/*
 * Holds one point reading for MainProg's callback: a text tag for the point kind, the loop number,
 * and its value.
 */
using Crestron.SimplSharp;                          // For Basic SIMPL# Classes

namespace RenviTra
{
    public class SingleLoopArg
    {
        public string PacketType;
        public ushort Loop;
        public ushort Value;

        public SingleLoopArg()
        {
        }

        public SingleLoopArg(string packetType, ushort loop, ushort value)
        {
            PacketType = packetType;
            Loop = loop;
            Value = value;
        }
    }
}
