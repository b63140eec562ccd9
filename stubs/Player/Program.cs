// Stand-in for the Unity player's executable: starts the Launch scene (or the scene named first) and reads commands from standard input or a file.
using System;
using System.IO;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string scene = "Launch";
            TextReader input = Console.In;
            foreach (string arg in args)
            {
                if (Array.IndexOf(Host.SceneNames, arg) >= 0)
                {
                    scene = arg;
                }
                else
                {
                    input = File.OpenText(arg);
                }
            }
            Host.Start(scene);
            Host.Run(input);
            return 0;
        }
    }
}
