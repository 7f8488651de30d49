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
