#!/bin/bash
# Builds both programs and runs every test assembly under Mono on a virtual display,
# each with a data folder of its own. Ends with "N passed, N failed".
set -e
cd "$(dirname "$0")/.."
dotnet build MailStaff.sln -v q -nologo
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
export MONO_IOMAP=all
passed=0; failed=0; status=0
for dll in tests/*/bin/Debug/net48/*.Tests.dll; do
    export XDG_CONFIG_HOME=$(mktemp -d)
    out=$(mktemp)
    xvfb-run -a mono "$runner" "$dll" -noshadow 2>&1 | tee "$out" || status=1
    total=$(grep -o 'Total: [0-9]*' "$out" | tail -1 | grep -o '[0-9]*' || echo 0)
    bad=$(grep -o 'Failed: [0-9]*' "$out" | tail -1 | grep -o '[0-9]*' || echo 0)
    errs=$(grep -o 'Errors: [0-9]*' "$out" | tail -1 | grep -o '[0-9]*' || echo 0)
    passed=$((passed + total - bad)); failed=$((failed + bad + errs))
    [ "$total" -gt 0 ] || status=1
done
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ] && exit $status || exit 1
