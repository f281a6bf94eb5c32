#!/bin/bash
# Restores and builds every project; "./build.sh test" also runs the tests under Mono and Xvfb.
set -e
cd "$(dirname "$0")"
cc -shared -fPIC -o stubs/ptyshim/ptyshim.so stubs/ptyshim/ptyshim.c -ldl
cc -shared -fPIC -o stubs/STDFUFiles/libSTDFUFiles.so stubs/STDFUFiles/stdfufiles.c
dotnet build Tools.slnx -nologo -v q -clp:ErrorsOnly
if [ "$1" = "test" ]; then
  packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
  export MONO_IOMAP=all
  # The pty shim: a test opens a serial port on a socat pty pair; no shadow copies: CommManager reads its
  # configuration from beside its assemblies.
  xvfb-run -a env LD_PRELOAD="$PWD/stubs/ptyshim/ptyshim.so" mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Tests.dll -parallel none -noshadow
fi
