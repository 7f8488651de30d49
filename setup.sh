#!/usr/bin/env bash
# Installs what a new machine lacks to build, run and test both programs. Safe to run again.
set -e
missing=""
for package in mono-devel libgdiplus xvfb xauth xdotool cups printer-driver-cups-pdf poppler-utils; do
	dpkg -s "$package" >/dev/null 2>&1 || missing="$missing $package"
done
if [ -n "$missing" ]; then
	apt-get update -qq
	DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing
fi

# Compile and Run: the real csc.exe of the NuGet package Microsoft.Net.Compilers.Toolset
# 4.14.0 (tasks/net472) into Mono's runtime directory, where the IDE looks for it, keeping every
# file already there; and the stand-in browser where the IDE looks for Internet Explorer.
runtime=/usr/lib/mono/4.5
if [ ! -e "$runtime/csc.exe" ]; then
	fetch=$(mktemp -d)
	printf '%s' '<Project Sdk="Microsoft.NET.Sdk"><PropertyGroup><TargetFramework>net48</TargetFramework></PropertyGroup><ItemGroup><PackageDownload Include="Microsoft.Net.Compilers.Toolset" Version="[4.14.0]" /></ItemGroup></Project>' > "$fetch/fetch.csproj"
	dotnet restore "$fetch/fetch.csproj" -p:RestorePackagesPath="$fetch/packages" --verbosity quiet
	cp -rn "$fetch/packages/microsoft.net.compilers.toolset/4.14.0/tasks/net472/." "$runtime/"
	rm -rf "$fetch"
fi
mkdir -p "/Internet Explorer"
mcs -nologo -out:"/Internet Explorer/iexplore.exe" "$(dirname "$0")/stubs/iexplore.cs"

# File > Print: Debian's CUPS with the cups-pdf virtual printer "PDF" as the default printer, so
# a print lands as a PDF in ~/PDF of the printing user; pdftotext (poppler-utils) reads it back.
if lpstat -r 2>/dev/null | grep -q "not running"; then
	cupsd
	for wait in 1 2 3 4 5 6 7 8 9 10; do
		lpstat -r 2>/dev/null | grep -q "not running" || break
		sleep 1
	done
fi
lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -v cups-pdf:/ -E -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd
lpoptions -d PDF >/dev/null
