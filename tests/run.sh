#!/usr/bin/env bash
# Builds everything and runs the tests under Mono with a virtual display (the README's test command).
set -eu
cd "$(dirname "$0")/.."
dotnet build rbDisaster.sln -c Release -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
cd tests/rbDisaster.Tests/bin/Release/net48
xvfb-run -a mono "$runner" rbDisaster.Tests.dll -noshadow -parallel none "$@"
