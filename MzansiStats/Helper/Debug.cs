using System;

namespace MzansiStats.Helper
{
    public static class Debug
    {
        /// <summary>
        /// Writes the value as one line on the console.
        /// </summary>
        public static void Print(object value)
        {
            Console.WriteLine(value);
        }
    }
}
