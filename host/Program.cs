// The host: the console program that plays Unity's part. `services [options]` runs the service
// libraries' example; anything else goes to the scene host (a scene name, or `list`).
using System;
using System.Linq;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "services")
                return ServicesExample.Run(args.Skip(1).ToArray());
            return SceneHost.Run(args);
        }
    }
}
