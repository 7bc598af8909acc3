using System;

namespace Torvorio.Support.Obfuscation.Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            ObfuscatedUInt score = 0u;
            foreach (var arg in args)
            {
                // uint.Parse throws on any negative or non-numeric argument, ending the run.
                score += uint.Parse(arg);
                Console.WriteLine($"score {score} (stored as {score.GetObfuscatedValue()})");
            }
        }
    }
}
