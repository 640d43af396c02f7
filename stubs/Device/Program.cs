// Stand-in for the Android device: the console program that plays Android's part. Its argument,
// if any, is a link that opens the app; then it reads the user's touches from standard input.
using System;
using System.Threading;

namespace Fenriro.Device
{
    public static class Program
    {
        private const string Help = "Commands: a number taps it, back, scan TEXT, an empty line redraws, quit";

        public static void Main(string[] args)
        {
            var phone = Phone.Launch(args.Length > 0 ? args[0] : null);
            Console.WriteLine(Help);
            while (true)
            {
                // Lets what the last touch started settle before the screen is drawn.
                Thread.Sleep(700);
                Console.WriteLine(phone.Render());
                Console.Write("> ");
                var command = Console.ReadLine()?.Trim();
                if (command == null || command == "quit")
                    return;
                if (command == "back")
                    phone.Back();
                else if (command.StartsWith("scan "))
                {
                    if (!phone.Scan(command.Substring(5)))
                        Console.WriteLine("No scanner is open");
                }
                else if (int.TryParse(command, out var number))
                {
                    if (!phone.Tap(number))
                        Console.WriteLine("Nothing has that number");
                }
                else if (command.Length > 0)
                    Console.WriteLine(Help);
            }
        }
    }
}
