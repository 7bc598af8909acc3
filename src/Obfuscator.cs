/*
 * Keeps a pool of ten masking keys drawn from one System.Random and hands them out round-robin,
 * rebuilding the pool on the first GetInstance call made five or more seconds of unscaled Unity
 * time after the last rebuild. Mask XORs a value with the key truncated to its width, so the same
 * call both hides and restores a number.
 */
using System;
using UnityEngine;
using Random = System.Random;

namespace Torvorio.Support.Obfuscation
{
    /// <summary>
    /// Obfuscator for primitive types, that are char, sbyte, byte, short, ushort, int, uint, long, and ulong.
    /// </summary>
    public class Obfuscator
    {
        private const float UPDATE_PER_SECONDS = 5F;
        private const int NUMBER_OF_INSTANCE = 10;

        private static float lastUpdated;
        private static uint currentIndex;
        private static Obfuscator[] instances;

        private readonly long SEED = 0;

        static Obfuscator()
        {
            lastUpdated = 0;
            currentIndex = 0;
            instances = new Obfuscator[NUMBER_OF_INSTANCE];
            Update();
        }

        private Obfuscator(Random rand)
        {
            // Two Next results, each from 0 to int.MaxValue, fill the high and low 32 bits.
            SEED = ((long) rand.Next() << 32) | rand.Next();
        }

        public static Obfuscator GetInstance()
        {
            // Maximum lifetime of instance is UPDATE_PER_SECONDS
            if (Time.unscaledTime - lastUpdated >= UPDATE_PER_SECONDS)
            {
                Update();
            }

            // currentIndex keeps growing across rebuilds, so an index of 23 picks slot 3.
            return instances[currentIndex++ % NUMBER_OF_INSTANCE];
        }

        private static void Update()
        {
            var rnd = new Random();
            // Fresh instances replace the old ones while SEED stays readonly, so structs still
            // holding an old instance keep decoding correctly.
            for (var i = 0; i < NUMBER_OF_INSTANCE; i++) instances[i] = new Obfuscator(rnd);
            lastUpdated = Time.unscaledTime;
        }

        public char Mask(char v) => (char) (v ^ (ushort) SEED);
        public sbyte Mask(sbyte v) => (sbyte) (v ^ (sbyte) SEED);
        public byte Mask(byte v) => (byte) (v ^ (byte) SEED);
        public short Mask(short v) => (short) (v ^ (short) SEED);
        public ushort Mask(ushort v) => (ushort) (v ^ (ushort) SEED);
        public int Mask(int v) => v ^ (int) SEED;
        public uint Mask(uint v) => v ^ (uint) SEED;
        public long Mask(long v) => v ^ SEED;
        public ulong Mask(ulong v) => v ^ (ulong) SEED;
    }
}
