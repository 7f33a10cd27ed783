#!/usr/bin/env bash
# Builds the whole solution and runs all tests with xunit's console runner under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build TechnicianClient.sln -nologo -v q
log=$(mktemp)
status=0
xvfb-run -a -s "-screen 0 1280x1024x24" mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe \
  tests/TechnicianClient.Tests/bin/Debug/net48/TechnicianClient.Tests.dll | tee "$log" || status=$?
# The runner's summary as a plain closing line.
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$log" | tail -1 |
  while read -r total errors failed skipped; do echo "$((total - errors - failed - skipped)) passed, $((errors + failed)) failed, $skipped skipped"; done
rm -f "$log"
exit $status
