#!/usr/bin/env bash
# Installs what is missing, builds every part and runs the tests under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")"

packages="mono-devel libgdiplus xvfb xauth libmediainfo0v5 gcc"
missing=$(for p in $packages; do dpkg -s "$p" >/dev/null 2>&1 || echo "$p"; done)
if [ -n "$missing" ]; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q $missing
fi

dotnet build QuickCut.slnx -nologo -v q -clp:ErrorsOnly
packages=$(dotnet nuget locals global-packages --list | sed "s/^global-packages: //")
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"

# The program reads its profiles by Windows relative paths from its own folder.
cd build
export MONO_IOMAP=all
export HOME="$(mktemp -d)"
unset XDG_CONFIG_HOME XDG_DATA_HOME
set +e
xvfb-run -a mono "$runner" QuickCut.Tests.dll -noshadow -parallel none 2>&1 | tee "$HOME/xunit.log"
set -e

summary=$(grep -E 'Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+' "$HOME/xunit.log" | tail -n 1 || true)
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<< "$summary")
errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<< "$summary")
failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<< "$summary")
skipped=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<< "$summary")
if [ -z "$summary" ]; then
    echo "0 passed, 1 failed"
    exit 1
fi
failed=$((failed + errors))
echo "$((total - failed - skipped)) passed, $failed failed"
[ "$failed" -eq 0 ] && [ "$total" -gt 0 ]
