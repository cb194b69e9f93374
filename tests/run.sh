#!/usr/bin/env bash
# Builds the tests and runs them under mono in Xvfb; the xunit results go to tests/results.xml.
set -e
cd "$(dirname "$0")"
dotnet build Tests.csproj -c Release -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
export MONO_IOMAP=all
xvfb-run -a -s "-screen 0 1024x768x24" mono --debug "$runner" bin/Release/net48/Braranex.Tests.exe -noshadow -parallel none -xml results.xml "$@"
