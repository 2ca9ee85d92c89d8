/*
 * Checks the arguments and builds one ControlSystem with processor id 1. It then reads standard
 * input line by line until it ends. Each recognized command becomes one ControlSystem call, and
 * any other line prints Usage.
 */
using System;
using System.Linq;

namespace Example
{
    // Starts the four modules on one JSON file and drives them with commands from standard input.
    public static class Program
    {
        private const string Usage = "commands: read | set N 0|1 | store | write | debug 0|1";

        public static int Main(string[] args)
        {
            // The arguments must be one JSON file plus one to ten paths, which matches the ten
            // token-name parameter slots. Any other count exits with code 2.
            if (args.Length < 2 || args.Length > 11)
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- <json file> <JSON path>... (one to ten paths)");
                return 2;
            }
            string[] paths = args.Skip(1).ToArray();
            var controlSystem = new ControlSystem(1, args[0], paths);
            Console.WriteLine(Usage);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Splits on spaces only and drops empty pieces, so repeated spaces are accepted.
                // An empty line gives the command "" and falls through to Usage.
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                uint index;
                ushort value;
                string command = words.Length > 0 ? words[0] : "";
                if (command == "read" && words.Length == 1)
                {
                    controlSystem.ReadFile();
                    // After pulsing the read input, prints one line per path, pairing paths[i - 1]
                    // with the 1-based Digital(i) and Analog(i).
                    for (uint i = 1; i <= paths.Length; i++)
                        Console.WriteLine("{0}: digital {1}, analog {2}", paths[i - 1], controlSystem.Digital(i), controlSystem.Analog(i));
                }
                else if (command == "set" && words.Length == 3 && uint.TryParse(words[1], out index) && index >= 1 && index <= 10 && ushort.TryParse(words[2], out value))
                    controlSystem.SetStoreInput(index, value);
                else if (command == "store" && words.Length == 1)
                    controlSystem.Store();
                else if (command == "write" && words.Length == 1)
                    controlSystem.WriteFile();
                else if (command == "debug" && words.Length == 2 && ushort.TryParse(words[1], out value))
                    controlSystem.SetDebug(value);
                else
                    Console.WriteLine(Usage);
            }
            // Reaching the end of standard input ends the loop with exit code 0.
            return 0;
        }
    }
}
