#!/usr/bin/env bash
# Installs what is missing, builds, and runs the tests under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
bash stubs/setup.sh
dotnet build tests/Tests.csproj -nologo -v q
export MONO_IOMAP=all
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
set +e
xvfb-run -a mono "$runner" tests/bin/Debug/net48/DeveloperAssistant.Tests.dll -noshadow | tee /tmp/xunit.out
status=${PIPESTATUS[0]}
set -e
summary=$(grep -o 'Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*, Skipped: [0-9]*' /tmp/xunit.out | tail -n 1)
read -r total errors failed skipped <<<"$(echo "$summary" | tr -dc '0-9 ' | tr -s ' ')"
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed, $skipped skipped"
exit "$status"
