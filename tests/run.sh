#!/usr/bin/env bash
# Builds everything and runs the tests under Mono, each run with its own HOME (settings database
# and registry live there) and its own PostgreSQL cluster (examples/datasource/postgres.sh).
set -eu
cd "$(dirname "$0")/.."
dotnet build ExcelDBTools.slnx -nologo -v q
RUNNER=$(ls "$HOME"/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
RUN=$(mktemp -d /tmp/exceldbtools-tests.XXXXXX) && chmod 755 "$RUN"
export HOME="$RUN/home" MONO_IOMAP=all
mkdir -p "$HOME"
source examples/datasource/postgres.sh "$RUN/pg" 54331
trap pg_stop EXIT
status=0
for dll in tests/*/bin/Debug/net48/*.Tests.dll; do
  # The runner sits beside the tests, so the tool finds CleanDB.sdf in its start-up folder.
  cp "$(dirname "$RUNNER")"/* "$(dirname "$dll")"/
  (cd "$(dirname "$dll")" && xvfb-run -a mono xunit.console.exe "$(basename "$dll")" -noshadow -parallel none) || status=1
done
exit $status
