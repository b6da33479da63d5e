// Device stand-in: a plain stand-in for the Android device running the app, which can't be had here.
// It starts the app and is its screen (standard output) and touch (commands on standard input, one a
// line). The app's files live in the folder MEALPREORDER_DEVICE_DATA names.
using System;

namespace MealPreOrder.Device
{
    public static class Program
    {
        private static readonly object _screen = new object();

        public static void Main()
        {
            var phone = new Phone(Write);
            Write(phone.Start());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim().ToLowerInvariant() != "quit")
            {
                Write("> " + line);
                Write(phone.Do(line));
            }
        }

        private static void Write(string text)
        {
            lock (_screen)
            {
                Console.WriteLine(text);
                Console.Out.Flush();
            }
        }
    }
}
