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
# The SQL Server stand-in on 127.0.0.1:1433, in front of the same PostgreSQL.
mono stubs/TdsServer/bin/Debug/net48/TdsServer.exe --port 1433 --postgres "Host=127.0.0.1;Port=54331;Username=postgres;Database=exceldb" > "$RUN/tds.log" 2>&1 &
TDS=$!
trap 'kill $TDS; pg_stop' EXIT
passed=0; failed=0
for dll in tests/*/bin/Debug/net48/*.Tests.dll; do
  # The runner sits beside the tests, with their config, so the tool finds CleanDB.sdf in its
  # start-up folder. Mono's WinForms and WCF can throw while the process shuts down, after the
  # results are written, so the results file decides, not the exit code.
  dir=$(dirname "$dll")
  cp "$(dirname "$RUNNER")"/* "$dir"/ && cp "$dll.config" "$dir/xunit.console.exe.config"
  rm -f "$dir/results.xml"
  (cd "$dir" && xvfb-run -a mono xunit.console.exe "$(basename "$dll")" -noshadow -noappdomain -parallel none -xml results.xml) || true
  counts=$(grep -o '<assembly [^>]*' "$dir/results.xml" 2>/dev/null | head -n 1)
  p=$(echo "$counts" | grep -o ' passed="[0-9]*"' | grep -o '[0-9]*'); p=${p:-0}
  t=$(echo "$counts" | grep -o ' total="[0-9]*"' | grep -o '[0-9]*'); t=${t:-1}
  passed=$((passed + p)); failed=$((failed + t - p))
done
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
