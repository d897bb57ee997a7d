#!/usr/bin/env bash
# Installs what is missing, starts the sample database and the PDF printer, builds and
# starts the program (under Xvfb when there is no display).
set -euo pipefail
cd "$(dirname "$0")"
bash stubs/setup.sh
dotnet build src/DeveloperAssistant.csproj -nologo -v q
export MONO_IOMAP=all
if [ -n "${DISPLAY:-}" ]; then
    exec mono src/bin/Debug/net48/DeveloperAssistant.exe
else
    exec xvfb-run -a -s "-screen 0 1280x1024x24" mono src/bin/Debug/net48/DeveloperAssistant.exe
fi
