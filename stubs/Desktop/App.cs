// Stand-in for the ixmenix desktop, the host program that loads this plug-in: only what the actions use.
using System;
using System.Collections;
using System.Reflection;

namespace gov.ixmenix.desktop.iface
{
    public interface IPlugin { }
    public interface IAction { object doAction(object sender, string param1, object param2); }
}

namespace gov.ixmenix.desktop
{
    public static class App
    {
        public static Hashtable Connect = new Hashtable();

        // Desktop PLUGIN.dll CLASS PARAM1 PARAM2
        static void Main(string[] args)
        {
            Connect["Business"] = Environment.GetEnvironmentVariable("BUSINESS_DB");
            Type type = Assembly.LoadFrom(args[0]).GetType(args[1], true);
            iface.IAction action = (iface.IAction)Activator.CreateInstance(type);
            Console.WriteLine(action.doAction(null, args[2], args[3]));
        }
    }
}
