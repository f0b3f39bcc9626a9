// Stand-in for the .NET Framework's ngen.exe, which FormOption runs from the runtime folder
// (RuntimeEnvironment.GetRuntimeDirectory(), /usr/lib/mono/4.5/ under Mono) to put ComicBrowser into
// the native image cache. Mono has no such cache: "/delete name" reports the removal, and
// "/nologo path" opens the assembly and reports it installed under its own name.
using System;
using System.Reflection;

class Ngen
{
	static int Main(string[] args)
	{
		string target = null;
		bool delete = false;
		foreach (string arg in args)
		{
			if (arg == "/delete") delete = true;
			else if (arg != "/nologo") target = arg;
		}
		if (target == null)
		{
			Console.WriteLine("Error: no assembly given");
			return 1;
		}
		if (delete)
		{
			Console.WriteLine("Uninstalling assembly " + target);
			return 0;
		}
		try
		{
			Console.WriteLine("Installing assembly " + AssemblyName.GetAssemblyName(target).FullName);
			return 0;
		}
		catch (Exception e)
		{
			Console.WriteLine("Error: " + target + ": " + e.GetType().Name + " " + e.Message);
			return 1;
		}
	}
}
