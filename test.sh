#!/bin/sh
# Builds KeyCab, its stand-ins and the tests, then runs the tests under Mono in a virtual display.
set -e
cd "$(dirname "$0")"
dotnet build tests/KeyCab.Tests.csproj
out="$PWD/tests/bin/Debug/net48"
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
# In the runner's own AppDomain: Mono can hang aborting the timer thread when it unloads a separate one.
xvfb-run -a env LD_PRELOAD="$out/libptyfix.so" mono "$runner" "$out/KeyCab.Tests.dll" -parallel none -noshadow -appdomains denied
