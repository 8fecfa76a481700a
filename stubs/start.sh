#!/usr/bin/env bash
# Starts DeskNotes under Mono with the printer stand-in up. Arguments go to the program
# (/debug, /logfile, /console). Build first: dotnet build src/DeskNotes.csproj
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)

"$here/printer.sh"
# The program's own folder, where the help page DeskNotes.html lies
cd "$here/../src/bin/Debug/net48"
MONO_IOMAP=all exec mono DeskNotes.exe "$@"
