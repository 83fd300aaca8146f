/*
 * Seedable xorshift random generator: four 32-bit words of state advanced one step per Next call.
 * GetRand reduces each output to a single decimal digit of that output before taking it modulo
 * max, so the same seed always yields the same sequence.
 */
using System;

//汎用的に使える乱数エンジン
namespace Dralavel
{
    public class Xorshift
    {
        private uint x;
        private uint y;
        private uint z;
        private uint w;
        
        /// <summary>
        /// Seeds from the current tick count, cut to 32 bits.
        /// </summary>
        public Xorshift() : this((uint)DateTime.Now.Ticks)
        {
        }

        //seedを共有できればプレイヤーが送ったseed値でランダムを再生できる
        public Xorshift(uint seed)
        {
            x = 123456789;
            y = 362436069;
            z = 521288629;
            w = seed;
        }

        /// <summary>
        /// One xorshift128 step with shifts 11, 8 and 19: the state words slide down by one and the
        /// new w is returned.
        /// </summary>
        public uint Next()
        {
            var t = x ^ (x << 11);
            x = y;
            y = z;
            z = w;
            w = (w ^ (w >> 19)) ^ (t ^ (t >> 8));
            return w;
        }

        /// <summary>
        /// randomId chooses which decimal digit of the output is used: 1 and 2 both give the tens
        /// digit, 3 the hundreds, and so on. For example, 12345 with randomId 3 gives 3, then 3 %
        /// max. The result is therefore never above 9, whatever max is.
        /// </summary>
        public int GetRand(int max, int randomId = 1)
        {
            var id = randomId - 1;
            if(id < 0)
            {
                id = 0;
            }
            var num = Next();
            var needDigit = GetDigit(num, id);
            return needDigit % max;
        }

        /// <summary>
        /// Each call drops one digit and then counts down; when the count reaches 0 or less, the
        /// last digit left is returned.
        /// </summary>
        private int GetDigit(uint num, int digitNum)
        {
            var digit = num / 10;
            digitNum--;
            if(digitNum <= 0)
            {
                return (int)(digit % 10);
            }
            return GetDigit(digit, digitNum);
        }
    }
}
