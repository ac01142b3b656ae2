/*
 * Internal pair of integers, from and to, in the I2.Loc namespace.
 */
using UnityEngine;
using I2.Loc;

namespace I2.Loc
{   
    internal class ArabicMapping
    {
        public int from;
        public int to;
    }
}
