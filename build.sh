#!/usr/bin/env bash
# Builds the Shell32 stand-in, the library, the stand-in service, the example and the tests, then
# runs the tests under Mono with the environment every run needs.
set -euo pipefail
cd "$(dirname "$0")"
mkdir -p out
gcc -shared -fPIC -Wall -o out/libShell32.so stubs/Shell32/Shell32.c
dotnet build tests/TriPlusII.Common.Tests -v q -nologo
dotnet build examples/Example -v q -nologo
export MONO_IOMAP=all LD_LIBRARY_PATH="$PWD/out${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
export COMMON_DOCUMENTS="${COMMON_DOCUMENTS:-$PWD/out/CommonDocuments}"
# The tests read back what LogUtility.EventLog writes, which Mono keeps in files only when told.
export MONO_EVENTLOG_TYPE="local:$PWD/out/EventLog"
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
# Mono's Windows Forms needs an X display for a Control; Xvfb gives one where there is none.
display=()
[ -n "${DISPLAY:-}" ] || display=(xvfb-run -a)
"${display[@]}" mono "$runner" tests/TriPlusII.Common.Tests/bin/Debug/net48/TriPlusII.Common.Tests.dll "$@"
