#!/bin/bash
# Builds and runs the example, on a checkout set up by build.sh (or setup.sh).
set -e
cd "$(dirname "$0")"
dotnet build example/Ejemplo.csproj -v quiet -nologo -clp:ErrorsOnly
cd example/bin/Debug/net48
mono Ejemplo.exe
