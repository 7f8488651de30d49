// Stand-in for Internet Explorer, which the IDE starts for Run of an ASP.NET project and for
// Help > Check for updates. It shows no page: it appends the address it is given (its arguments,
// one line a start) to addresses.txt beside itself. setup.sh installs it as
// "/Internet Explorer/iexplore.exe", where the IDE looks for it under Mono.
using System;
using System.IO;

class InternetExplorer
{
	static void Main(string[] Args)
	{
		File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "addresses.txt"), string.Join(" ", Args) + Environment.NewLine);
	}
}
