#!/usr/bin/env bash
# Builds the whole solution and runs all tests with xunit's console runner under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build TechnicianClient.sln -nologo -v q
xvfb-run -a -s "-screen 0 1280x1024x24" mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe \
  tests/TechnicianClient.Tests/bin/Debug/net48/TechnicianClient.Tests.dll
