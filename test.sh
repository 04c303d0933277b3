#!/bin/sh
# Builds KeyCab, its stand-ins and the tests, then runs the tests under Mono in a virtual display.
set -e
cd "$(dirname "$0")"
dotnet build tests/KeyCab.Tests.csproj
out="$PWD/tests/bin/Debug/net48"
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
rm -f "$out/results.xml"
# In the runner's own AppDomain: Mono can hang aborting the timer thread when it unloads a separate one.
# As Mono exits it can still abort that thread mid-sort and fail the run after all results are written:
# then the results decide.
# -noreset: Xvfb resets when its last client leaves, and a client that connects meanwhile is refused.
xvfb-run -a -s "-screen 0 1280x1024x24 -noreset" env LD_PRELOAD="$out/libptyfix.so" mono "$runner" "$out/KeyCab.Tests.dll" -parallel none -noshadow -appdomains denied -xml "$out/results.xml" ||
	grep -q '<assembly .* failed="0" .* errors="0">' "$out/results.xml"
