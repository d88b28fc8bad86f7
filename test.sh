#!/bin/sh
# Builds every assembly into bin/ (restoring NuGet packages) and runs all tests under Xvfb.
# The console runner is run from bin/, so that the program's Application.StartupPath is bin/.
set -e
cd "$(dirname "$0")"
dotnet build -c Release CprManager.slnx
cp "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/"* bin/
cd bin
# The Open/Close test opens a socat pty: the modem lines stand-in answers its modem line requests.
MONO_IOMAP=all xvfb-run -a env LD_PRELOAD="$PWD/libModemLines.so" mono xunit.console.exe Tests.dll -parallel none -noshadow
