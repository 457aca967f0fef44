#!/usr/bin/env bash
# Builds every part and starts Quick-Cut from its output folder (under Xvfb when there is no display).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build QuickCut.slnx -nologo -v q -clp:ErrorsOnly
cd build
# The plug-ins read their profiles by Windows relative paths (PluginMPEG\...).
export MONO_IOMAP=all
if [ -z "${DISPLAY:-}" ]; then
    exec xvfb-run -a -s "-screen 0 1280x800x24" mono Elnenor.QuickCut.exe "$@"
fi
exec mono Elnenor.QuickCut.exe "$@"
