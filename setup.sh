#!/usr/bin/env bash
# Installs what a new machine lacks to build, run and test both programs. Safe to run again.
set -e
missing=""
for package in mono-devel libgdiplus xvfb xauth; do
	dpkg -s "$package" >/dev/null 2>&1 || missing="$missing $package"
done
if [ -n "$missing" ]; then
	apt-get update -qq
	DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing
fi

# File > Print: Debian's CUPS with the cups-pdf virtual printer "PDF" as the default printer, so
# a print lands as a PDF in ~/PDF of the printing user; pdftotext (poppler-utils) reads it back.
printing=""
for package in cups printer-driver-cups-pdf poppler-utils; do
	dpkg -s "$package" >/dev/null 2>&1 || printing="$printing $package"
done
if [ -n "$printing" ]; then
	apt-get update -qq
	DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $printing
fi
if lpstat -r 2>/dev/null | grep -q "not running"; then
	cupsd
	for wait in 1 2 3 4 5 6 7 8 9 10; do
		lpstat -r 2>/dev/null | grep -q "not running" || break
		sleep 1
	done
fi
lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -v cups-pdf:/ -E -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd
lpoptions -d PDF >/dev/null
