#!/bin/bash
# Sets up the machine and the database, builds the library and runs its tests under Mono.
set -e
cd "$(dirname "$0")"
bash setup.sh
dotnet build tests/Tests.csproj
cd tests/bin/Debug/net48
mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" Tests.dll
