#!/usr/bin/env bash
# Builds every project of TedsBasic.sln and runs the tests under Mono with the xunit console runner.
set -uo pipefail
cd "$(dirname "$0")"
dotnet build TedsBasic.sln || exit 1
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
out=$(mktemp)
mono "$runner" tests/bin/Debug/net48/TedsBasic.Tests.dll -noappdomain | tee "$out"
status=${PIPESTATUS[0]}
total=$(sed -n 's/.*Total: \([0-9]*\).*/\1/p' "$out" | tail -1)
failed=$(sed -n 's/.*Failed: \([0-9]*\).*/\1/p' "$out" | tail -1)
errors=$(sed -n 's/.*Errors: \([0-9]*\).*/\1/p' "$out" | tail -1)
rm -f "$out"
echo "$(( ${total:-0} - ${failed:-0} )) passed, $(( ${failed:-0} + ${errors:-0} )) failed"
[ "${total:-0}" -gt 0 ] || exit 1
exit "$status"
