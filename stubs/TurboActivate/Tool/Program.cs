// Stand-in for the licence library's activation tool: it activates nothing and exits.
namespace TurboActivateNS.Tool
{
    using System;

    static class Program
    {
        /// <summary>
        /// The plug-in starts this with the path of its language file, if any, and checks the
        /// licence again when it exits. Nothing is written, so that check still finds no activation.
        /// </summary>
        static int Main(string[] args)
        {
            Console.Error.WriteLine("TurboActivate stand-in: no activation is possible here; the product stays unactivated.");
            return 1;
        }
    }
}
